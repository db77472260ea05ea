/*
 * Stores the app's current language code, falling back to "en" for any code other than ru, en, tr,
 * de, es, pt, fr and it.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Monster_String")]
	public class GetCurrentLanguage : FsmStateAction
	{
		public FsmString storeLanguage;

		public override void OnEnter ()
		{
			//Getting current language
			var currentLang = GlobalSingletonBehaviour<AppState>.instance.currentLangStr;
			//Checking aval keys
			if (currentLang != "ru" && currentLang != "en" && currentLang != "tr" && currentLang != "de" &&
			    currentLang != "es" && currentLang != "pt" && currentLang != "fr" && currentLang != "it")
				currentLang = "en";
			storeLanguage.Value = currentLang;
			Finish();
		}
	}
}
