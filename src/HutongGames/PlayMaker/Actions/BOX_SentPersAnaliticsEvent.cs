/*
 * Sends a Unity Analytics custom event named EventName plus the current language string. The event
 * carries the selected character's name and the game mode, which is Letters when the OneCharMode
 * preference is 1 and Syllables otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOXES")]
	public class BOX_SentPersAnaliticsEvent : FsmStateAction
	{
		public FsmInt LetterNum;
		public FsmInt PersNum;
		public FsmString EventName = "ZZZ_PersClick_";
		public override void OnEnter()
		{
			var alp = Alphabets.instance;
			var name = EventName.Value + AppState.instance.currentLangStr;
			var dictPlace = new Dictionary<string, object>();
			dictPlace.Add("Pers", alp.Perses[alp.getPerses(LetterNum.Value)[PersNum.Value - 1]]);
			dictPlace.Add("GameMode", PlayerPrefs.GetInt("OneCharMode", 0) != 1 ? "Syllables" : "Letters");
			Analytics.CustomEvent(name, dictPlace);
			Finish();
		}
	}
}
