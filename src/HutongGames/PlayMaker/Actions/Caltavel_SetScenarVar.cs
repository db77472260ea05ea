/*
 * Writes a name/value string pair into ScenarioPlayer.global_vars, adding the key when it is
 * absent and otherwise going through SafeSet, once on entry or every frame when everyFrame is set.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Caltavel_Uni")]
	public class Caltavel_SetScenarVar : FsmStateAction
	{
		public FsmString varName;

		public FsmString varValue;

		public FsmBool everyFrame;

		public override void OnEnter()
		{
			SetGlobalValue();
			if (!everyFrame.Value)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			SetGlobalValue();
		}

		private void SetGlobalValue()
		{
			if (!ScenarioPlayer.global_vars.ContainsKey(varName.Value))
			{
				ScenarioPlayer.global_vars.Add(varName.Value, varValue.Value);
			}
			else
			{
				ScenarioPlayer.global_vars.SafeSet(varName.Value, varValue.Value);
			}
		}
	}
}
