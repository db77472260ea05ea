/*
 * Stores into a Vector3 variable the aspect blend of pad to p4 for 1.3 to 1.5 and p4 to p5 for 1.5
 * to 1.77.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Caltavel_Uni")]
	public class Aspect_SetV3 : FsmStateAction
	{
		public FsmFloat aspect;

		public FsmVector3 pad;

		public FsmVector3 p4;

		public FsmVector3 p5;

		public FsmVector3 store;

		public override void OnEnter()
		{
			float value = aspect.Value;
			// Here the clamp comes before dividing by 0.2; Vector3.Lerp clamps its t itself, so
			// aspect 1.4 still gives 0.5.
			store.Value = ((!(value < 1.5f)) ? Vector3.Lerp(p4.Value, p5.Value, Mathf.Clamp01((value - 1.5f) / 0.27f)) : Vector3.Lerp(pad.Value, p4.Value, Mathf.Clamp01(value - 1.3f) / 0.2f));
			Finish();
		}
	}
}
