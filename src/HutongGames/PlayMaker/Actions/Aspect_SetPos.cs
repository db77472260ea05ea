/*
 * Places the target by screen aspect ratio: below 1.5 it blends pad toward p4 as aspect goes from
 * 1.3 to 1.5, and from 1.5 it blends p4 toward p5 up to 1.77.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Caltavel_Uni")]
	public class Aspect_SetPos : FsmStateAction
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
			// For example, aspect 1.6 gives t = 0.1 / 0.27 ≈ 0.37 between p4 and p5, while 1.2
			// clamps to pad.
			Vector3 vector = ((!(value < 1.5f)) ? Vector3.Lerp(p4.Value, p5.Value, Mathf.Clamp01((value - 1.5f) / 0.27f)) : Vector3.Lerp(pad.Value, p4.Value, Mathf.Clamp01((value - 1.3f) / 0.2f)));
			if (space == Space.Self || transform.parent == null)
			{
				transform.localPosition = vector;
			}
			else
			{
				transform.position = vector;
			}
			Finish();
		}
	}
}
