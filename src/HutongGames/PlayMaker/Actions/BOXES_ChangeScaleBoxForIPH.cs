/*
 * Multiplies a Vector3 scale and a float scale by mult4 when iph4 is true and by mult5 when iph5
 * is true; with both true, both factors apply in turn.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOXES")]
	public class BOXES_ChangeScaleBoxForIPH : FsmStateAction
	{
		public FsmBool iph4;

		public FsmBool iph5;

		public FsmFloat mult4;

		public FsmFloat mult5;

		public FsmVector3 scale;

		public FsmFloat floatScale;

		public override void OnEnter()
		{
			if (iph4.Value)
			{
				scale.Value *= mult4.Value;
				floatScale.Value *= mult4.Value;
				Finish();
			}
			if (iph5.Value)
			{
				scale.Value *= mult5.Value;
				floatScale.Value *= mult5.Value;
				Finish();
			}
			Finish();
		}
	}
}
