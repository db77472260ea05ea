/*
 * Sets the target's scale from the same aspect-ratio blend of pad, p4 and p5 as the position
 * action, then finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Caltavel_Uni")]
	public class Aspect_SetScale : FsmStateAction
	{
		public FsmOwnerDefault own;

		public FsmFloat aspect;

		public FsmVector3 pad;

		public FsmVector3 p4;

		public FsmVector3 p5;

		public Space space;

		public override void OnEnter()
		{
			Transform transform = Fsm.GetOwnerDefaultTarget(own).transform;
			float value = aspect.Value;
			Vector3 vector = ((!(value < 1.5f)) ? Vector3.Lerp(p4.Value, p5.Value, Mathf.Clamp01((value - 1.5f) / 0.27f)) : Vector3.Lerp(pad.Value, p4.Value, Mathf.Clamp01((value - 1.3f) / 0.2f)));
			if (space == Space.Self || transform.parent == null)
			{
				transform.localScale = vector;
			}
			else
			{
				// World mode divides by the parent's lossyScale so the resulting world scale
				// matches the blend; a parent scale of 2 with a wanted 1 gives a local 0.5.
				vector.x /= transform.parent.lossyScale.x;
				vector.y /= transform.parent.lossyScale.y;
				vector.z /= transform.parent.lossyScale.z;
				transform.localScale = vector;
			}
			Finish();
		}
	}
}
