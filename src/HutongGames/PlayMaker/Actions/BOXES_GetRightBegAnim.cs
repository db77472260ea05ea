/*
 * Stores animR when posTo lies strictly to the right of the owner in world x, and animL otherwise,
 * including when the x values are equal.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOXES")]
	public class BOXES_GetRightBegAnim : FsmStateAction
	{
		public FsmOwnerDefault owner;

		public FsmVector3 posTo;

		public FsmString animR;

		public FsmString animL;

		public FsmString storeAnim;

		public override void OnEnter()
		{
			float offsetX = posTo.Value.x - Fsm.GetOwnerDefaultTarget(owner).transform.position.x;
			if (offsetX > 0f)
			{
				storeAnim.Value = animR.Value;
			}
			else
			{
				storeAnim.Value = animL.Value;
			}
			Finish();
		}
	}
}
