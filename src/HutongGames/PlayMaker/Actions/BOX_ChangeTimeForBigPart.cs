/*
 * Multiplies a time variable by timeMuliply when the larger of the owner's BoxCollider x and y
 * sizes exceeds maxSize; the collider size is read without the transform's scale.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Monster_Float")]
	public class BOX_ChangeTimeForBigPart : FsmStateAction
	{
		public FsmFloat time;

		public FsmFloat maxSize;

		public FsmFloat timeMuliply;

		public FsmOwnerDefault owner;

		public override void OnEnter()
		{
			GameObject ownerDefaultTarget = Fsm.GetOwnerDefaultTarget(owner);
			BoxCollider component = ownerDefaultTarget.GetComponent<BoxCollider>();
			float longestSide;
			if (component.size.x > component.size.y)
			{
				longestSide = component.size.x;
			}
			else
			{
				longestSide = component.size.y;
			}
			if (longestSide > maxSize.Value)
			{
				// The variable is changed in place, so entering the state again multiplies it
				// again.
				time.Value *= timeMuliply.Value;
			}
			Finish();
		}
	}
}
