/*
 * Picks a random point on the edge of the main camera's view for a character to appear at, and
 * stores it with the animation suffix for that edge. The character's first-child box collider,
 * scaled by the parent's y scale, insets the usable range. The character's own size or the home
 * button's size is also cut from the range ends it would overlap. When a range comes out empty,
 * the loop draws again. Positions are worked out for a right-facing character and mirrored about
 * the camera for a left-facing one.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory("Monster_Vector3")]
	public class StartPosForPryatkiForPers : FsmStateAction
	{

		public FsmOwnerDefault parent;
		public FsmFloat camSizeX;
		public FsmFloat camSizeY;
		public FsmFloat zPos;
		public FsmFloat XSizePers;
		public FsmFloat YSizePers;
		public FsmFloat sizeHomeButton;

		public FsmVector3 StoreVector;

		public FsmString TypeOfPersAnim;
		public FsmString storeAnimSuff;

		public override void OnEnter()
		{
			bool generated = false;

			while (generated == false)
			{

				var parentPers = Fsm.GetOwnerDefaultTarget(parent);

				var box = parentPers.transform.GetChild(0).GetComponent<BoxCollider>();

				Vector2 size = new Vector2(Mathf.Abs(box.size.x), Mathf.Abs(box.size.y)) * parentPers.transform.localScale.y; //учитываем скейл
				Vector2 center = new Vector2(box.center.x, box.center.y) * parentPers.transform.localScale.y;
				float colrad = 1;


				Vector3 camPos = Camera.main.transform.position;


				float pick = Random.value;
				// Ranges are the camera view centred on the camera, inset by half the collider's
				// diagonal and shifted by its centre: with width 20 and a 3 by 4 box centred at 0,
				// x runs from -7.5 to 7.5.
				float minx = -camSizeX.Value * 0.5f * colrad - center.x + size.magnitude / 2f + camPos.x;
				float maxx = camSizeX.Value * 0.5f * colrad - center.x - size.magnitude / 2f + camPos.x;
				float miny = -camSizeY.Value * 0.5f * colrad - center.y + size.magnitude / 2f + camPos.y;
				float maxy = camSizeY.Value * 0.5f * colrad - center.y - size.magnitude / 2f + camPos.y;

				float fx = 0;
				float fy = 0;


				bool IsRightVec = parentPers.transform.localScale.x > 0;
				var SecondAnimSuff = TypeOfPersAnim.Value;

				// For a left-facing character L and R swap, so after the final mirror the point
				// lands on the edge named by TypeOfPersAnim while the stored suffix is the swapped
				// one.
				if (!IsRightVec)
				{
					if (TypeOfPersAnim.Value == "R")
					{
						SecondAnimSuff = "L";
					}
					if (TypeOfPersAnim.Value == "L")
					{
						SecondAnimSuff = "R";
					}
				}

				// Quarters of pick: bottom, top, then the side; for "F" the upper half is split
				// between left and right.
				if (pick < 0.25f)
				{
					fy = -camSizeY.Value / 2f + camPos.y;
					// On the bottom edge the character's width is cut from the low end when facing
					// right and from the high end otherwise.
					if (IsRightVec)
					{
						minx = minx + XSizePers.Value;
						if (maxx < minx)
						{
							// An empty range restarts the loop with a new pick.
							continue;
						}
					}
					else
					{
						maxx = maxx - XSizePers.Value;
						if (maxx < minx)
						{
							continue;
						}
					}
					// pick*4 maps 0..0.25 onto 0..1 along the edge.
					fx = minx + (maxx - minx) * pick * 4;
					SecondAnimSuff = "D" + SecondAnimSuff;
				}
				else if (pick < 0.5f)
				{
					fy = camSizeY.Value / 2f + camPos.y;
					if (IsRightVec)
					{
						minx = minx + sizeHomeButton.Value;
						if (maxx < minx)
						{
							continue;
						}
					}
					else
					{
						maxx = maxx - sizeHomeButton.Value;
						if (maxx < minx)
						{
							continue;
						}
					}

					// (pick - 0.25) × 4 maps the second quarter onto the top edge's range.
					fx = minx + (maxx - minx) * (pick - 0.25f) * 4;
					SecondAnimSuff = "U" + SecondAnimSuff;
				}
				else if (SecondAnimSuff == "R")
				{
					// R and L cut the character's height from the bottom and the home button's
					// size from the top only when the suffix points against the facing.
					if (!IsRightVec)
					{
						miny = miny + YSizePers.Value;
						maxy = maxy - sizeHomeButton.Value;
						if (maxy < miny)
						{
							continue;
						}
					}
					// (pick - 0.5) × 2 maps the upper half onto 0..1 up the side.
					fy = miny + (maxy - miny) * (pick - 0.5f) * 2;
					fx = camSizeX.Value / 2f + camPos.x;
				}
				else if (SecondAnimSuff == "L")
				{
					if (IsRightVec)
					{
						miny = miny + YSizePers.Value;
						maxy = maxy - sizeHomeButton.Value;
						if (maxy < miny)
						{
							continue;
						}
					}
					fy = miny + (maxy - miny) * (pick - 0.5f) * 2;
					fx = -camSizeX.Value / 2f + camPos.x;
				}
				else if (SecondAnimSuff == "F")
				{
					// F splits the upper half: 0.5 to 0.75 goes to the left edge and the rest to
					// the right, each mapped with × 4 and stored as L or R.
					if (pick < 0.75f)
					{
						if (IsRightVec)
						{
							miny = miny + YSizePers.Value;
							maxy = maxy - sizeHomeButton.Value;
							if (maxy < miny)
							{
								continue;
							}
						}
						fx = -camSizeX.Value / 2f + camPos.x;
						fy = miny + (maxy - miny) * (pick - 0.5f) * 4;
						SecondAnimSuff = "L";
					}
					else
					{
						if (!IsRightVec)
						{
							miny = miny + YSizePers.Value;
							maxy = maxy - sizeHomeButton.Value;
							if (maxy < miny)
							{
								continue;
							}
						}
						fx = camSizeX.Value / 2f + camPos.x;
						fy = miny + (maxy - miny) * (pick - 0.75f) * 4;
						SecondAnimSuff = "R";
					}
				}


				// Any other suffix in the upper half leaves fx and fy at 0 here.
				storeAnimSuff.Value = SecondAnimSuff;
				// Mirrors x about the camera: with the camera at x 0, 7 becomes -7.
				if (!IsRightVec)
					fx = -fx + 2f * camPos.x;
				StoreVector.Value = new Vector3(fx, fy, zPos.Value);
				generated = true;
			}
			Finish();
		}

	}
}
