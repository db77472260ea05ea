/*
 * Picks a random start point on the left side, bottom or right side of an x by y frame, pushed
 * outward by lx or ly, and stores it with depth z. Bottom and Right report which edge was chosen.
 * Each side gets y/(x+2y) of the chance.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory("Monster_Vector3")]
	public class StartPosForPryatki : FsmStateAction
	{

		[RequiredField]
		public FsmFloat x;
		[RequiredField]
		public FsmFloat y;
		[RequiredField]
		public FsmFloat lx;
		[RequiredField]
		public FsmFloat ly;
		[RequiredField]
		public FsmFloat z;

		[RequiredField]
		public FsmVector3 StoreVector;


		public FsmBool Bottom;
		public FsmBool Right;


		public override void OnEnter()
		{
			float pathLength = x.Value + y.Value * 2;
			float sideShare = y.Value / pathLength;
			float pick = Random.value;
			float fx, fy;
			if (pick < sideShare)
			{
				fx = -x.Value / 2f - lx.Value;
				// Height is squeezed: the left side runs from 0.15y down to -0.35y, and the right
				// side (factor 0.6) spans 0.2y to -0.4y.
				fy = (-pick / sideShare * y.Value + y.Value * 0.5f) * 0.5f - 0.1f * y.Value;
				Bottom.Value = false;
				Right.Value = false;
			}
			else if (pick >= sideShare && pick < 1 - sideShare)
			{
				fy = -y.Value / 2f - ly.Value;
				float alongBottom = (pick - sideShare) / (1 - 2 * sideShare);
				// The bottom uses 80% of the width, and Right marks its right half.
				fx = (-x.Value / 2f + alongBottom * x.Value) * 0.8f;
				Bottom.Value = true;
				if (alongBottom > 0.5f)
				{
					Right.Value = true;
				}
				else
				{
					Right.Value = false;
				}
			}
			else
			{
				fx = x.Value / 2f + lx.Value;
				pick = 1 - pick;
				fy = (-pick / sideShare * y.Value + y.Value * 0.5f) * 0.6f - 0.1f * y.Value;
				Bottom.Value = false;
				Right.Value = true;
			}
			StoreVector.Value = new Vector3(fx, fy, z.Value);
			Finish();
		}

	}
}
