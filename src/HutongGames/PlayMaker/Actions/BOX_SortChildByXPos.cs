/*
 * Reorders the owner's children in the hierarchy by world x, leftmost first, optionally grouped
 * into rows by y. Children are copied to an array and bubble-sorted, then detached to a temporary
 * object and re-attached in array order, since each re-attached child lands last among its
 * siblings.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Caltavel_UniAction")]
	public class BOX_SortChildByXPos : FsmStateAction
	{
		public FsmOwnerDefault owner;

		public FsmBool needToTestYPos = false;

		private int count;

		private Transform[] transforms;

		private GameObject go;

		private GameObject temp;

		public override void OnEnter()
		{
			go = Fsm.GetOwnerDefaultTarget(owner);
			count = go.transform.childCount;
			transforms = new Transform[count];
			for (int i = 0; i < count; i++)
			{
				transforms[i] = go.transform.GetChild(i);
			}
			Sort();
			Finish();
		}

		public void Sort()
		{
			for (int i = 0; i < count - 1; i++)
			{
				for (int j = 0; j < count - 1 - i; j++)
				{
					Vector3 position = transforms[j].position;
					// A swap happens only on strictly greater x, so children with equal x keep
					// their original order.
					if (position.x > transforms[j + 1].position.x)
					{
						Transform transform = transforms[j];
						transforms[j] = transforms[j + 1];
						transforms[j + 1] = transform;
					}
				}
			}
			if (needToTestYPos.Value)
			{
				// This runs after the x sort. For example, y 10 against 12 counts as one row,
				// while 10 against 14 moves 14 ahead.
				SortByYPos();
			}
			temp = new GameObject();
			for (int k = 0; k < count; k++)
			{
				transforms[k].parent = temp.transform;
			}
			for (int l = 0; l < count; l++)
			{
				transforms[l].parent = go.transform;
			}
			// Destroy is deferred to the end of the frame, and the children have already left the
			// temporary object by then.
			Object.Destroy(temp);
		}

		public void SortByYPos()
		{
			for (int i = 0; i < count - 1; i++)
			{
				// Bubbles rows more than 3 units apart so the higher y comes first; within a row the
				// earlier x order is kept.
				for (int j = 0; j < count - 1 - i; j++)
				{
					Vector3 position = transforms[j].position;
					float y = position.y;
					float y2 = transforms[j + 1].position.y;
					if (y < y2 && Mathf.Abs(y - y2) > 3f)
					{
						Transform transform = transforms[j];
						transforms[j] = transforms[j + 1];
						transforms[j + 1] = transform;
					}
				}
			}
		}
	}
}
