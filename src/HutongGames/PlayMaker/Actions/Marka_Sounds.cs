/*
 * Plays a box's letter and syllable sounds in turn, timeForLetter apart, bouncing the matching
 * body each time. OnEnter builds the sound list from object names and sylName, based on
 * OneCharMode and onlySyl. Unless only the syllable is wanted, OnEnter also moves the letters
 * under a new holder. OnUpdate starts the next sound once its time has passed and finishes after
 * the last.
 */
using HutongGames.PlayMaker;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Boxes")]
	public class Marka_Sounds : FsmStateAction
	{
		public FsmOwnerDefault owner;
		public FsmString sylName;
		public FsmFloat timeForLetter;
		private List<string> sounds;
		private float elapsed, dt;
		private int soundIndex;
		public FsmBool onlySyl = false;
		private Transform go;
		public FsmFloat volume;
		bool oneCharMode;
		
		public override void OnEnter()
		{
			sounds = new List<string>();
			go = Fsm.GetOwnerDefaultTarget(owner).transform;
			oneCharMode = PlayerPrefs.GetInt("OneCharMode") == 1;

			if (go.name == "-")
			{
				Finish();
				return;
			}
			
			if (oneCharMode)
			{
				if (!onlySyl.Value)
				{
					Finish();
					return;
				}
				else
				{
					// The sound name is the object name after its first seven characters.
					sounds.Add(go.name.Substring(7));
				}
			}
			else
			{
				if (!onlySyl.Value)
				{
					// With several children, each letter's sound comes from its first child's
					// name; the syllable is always added last.
					if (go.childCount != 1)
					{
						for (int i = 0; i < go.childCount; i++)
						{
							sounds.Add(go.GetChild(i).GetChild(0).name.Substring(7));
						}
					}
					sounds.Add(sylName.Value);
				}
				else
				{
					sounds.Add(sylName.Value);
				}
			}

			soundIndex = 0;
			elapsed = 0;
			if (!onlySyl.Value)
			{
				// The holder becomes the last child, and the loop moves every original child into
				// it, leaving the holder alone under go. go is then switched to the holder, so
				// GetChild(soundIndex) reaches the letters.
				var lettersHolder = new GameObject();
				lettersHolder.transform.position = go.position;
				lettersHolder.transform.parent = go;
				lettersHolder.transform.localScale = Vector3.one;
				while (go.childCount > 1)
				{
					go.GetChild(0).parent = lettersHolder.transform;
				}
				lettersHolder.AddComponent<Animation>();
			}
			
			if (!oneCharMode)
			{
				go = go.GetChild(0);
			}
		}

		public override void OnUpdate()
		{
			dt = Time.deltaTime;
			elapsed += dt;
			// For example, with timeForLetter 0.5, sound 0 plays on the first update, sound 1
			// after 0.5 s and sound 2 after 1 s.
			if (elapsed > timeForLetter.Value * soundIndex)
			{
				// Letters and one-character mode use Letters/; the final syllable, or the only
				// sound in syllable-only mode, uses Syllables/.
				var folder = (oneCharMode || (soundIndex != sounds.Count-1 && !onlySyl.Value))  ? "Letters/" :  "Syllables/";
				if (AppState.instance.currentLangStr == "ru")
				{
					// In Russian, the first sound is taken from Letters/ when the box holds one
					// child or its name contains "LETTER_".
					if (soundIndex == 0 && (go.childCount == 1 || go.name.Contains("LETTER_")))  folder = "Letters/";
				}
				PlaySound(folder, sounds[soundIndex]);
				var objSound = oneCharMode ? go.gameObject.FindChild("BODY_CONTROL") : ((soundIndex != go.childCount &&go.childCount != 1 && !onlySyl.Value) ? go.GetChild(soundIndex).gameObject.FindChild("BODY_CONTROL") : go.gameObject);
				if (objSound != null)
				{
					objSound.PlayWithSound("BOX_SCALE");
				}
				else
				{
					Debug.Log("Cant Play BOX_SCALE");
				}
				soundIndex++;
			}
			if (soundIndex >= sounds.Count || (soundIndex == sounds.Count && sounds.Count == 1)) Finish();
		}

		void PlaySound(string type, string name)
		{
			// For example, "Letters/" with language "ru" gives "Sounds/Letters/ru/" plus the name;
			// a clip that fails to load plays nothing.
			var path = "Sounds/" + type +  AppState.instance.currentLangStr + "/" + name;
			Debug.Log(path);
			var clip = Resources.Load(path) as AudioClip;
			if (clip != null)
			{
				ScenarioUtils.PlaySound(clip, volume.Value);
			}
		}
	}
}
