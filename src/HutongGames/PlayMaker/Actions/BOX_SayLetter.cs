/*
 * Plays a voiced clip loaded from Resources at Path + current language + "/" + name, and stores
 * the clip's length when it is found.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOX_Audio")]
	public class BOX_SayLetter : FsmStateAction
	{
		public FsmString Letter;

		public FsmString Path = "Sounds/Letters/";

		public FsmFloat volume = 1f;

		public FsmFloat storeLength;

		public FsmBool isCharacter = false;

		public override void OnEnter()
		{
			string text = Letter.Value;
			if (text.Contains("_") && !isCharacter.Value)
			{
				// Unless isCharacter is set, only the text after the last underscore is kept, so
				// "x_y_b" becomes "b".
				int lastUnderscore = 0;
				for (int i = 0; i < text.Length; i++)
				{
					if (text[i] == '_')
					{
						lastUnderscore = i;
					}
				}
				text = text.Substring(lastUnderscore + 1);
			}
			string path = Path.Value + AppState.instance.currentLangStr + "/" + text;
			AudioClip audioClip = Resources.Load(path) as AudioClip;
			// A missing clip plays nothing and leaves storeLength untouched.
			if (audioClip != null)
			{
				ScenarioUtils.PlaySound(audioClip, volume.Value);
				if (storeLength != null)
				{
					storeLength.Value = audioClip.length;
				}
			}
			Finish();
		}
	}
}
