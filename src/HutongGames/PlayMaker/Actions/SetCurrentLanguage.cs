/*
 * Stores language as the app's current language string, which lock prefabs are chosen by, then
 * finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory("Monster_String")]

	public class SetCurrentLanguage : FsmStateAction
	{
		public FsmString language;

		public override void OnEnter()
		{
			AppState.instance.currentLangStr = language.Value;
			Finish();
		}
	}
}
