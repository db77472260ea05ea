/*
 * Stores a float blended by aspect ratio from pad to p4 over 1.3 to 1.5 and from p4 to p5 over 1.5
 * to 1.77, clamped at both ends.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Caltavel_Uni")]
	public class Aspect_setFloat : FsmStateAction
	{
		public FsmFloat aspect;

		public FsmFloat pad;

		public FsmFloat p4;

		public FsmFloat p5;

		public FsmFloat store;

		public override void OnEnter()
		{
			float value = aspect.Value;
			store.Value = ((!(value < 1.5f)) ? Mathf.Lerp(p4.Value, p5.Value, Mathf.Clamp01((value - 1.5f) / 0.27f)) : Mathf.Lerp(pad.Value, p4.Value, Mathf.Clamp01((value - 1.3f) / 0.2f)));
			Finish();
		}
	}
}
