using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory("Monsters")]
	public class LoadRightPrefabAct :  FsmStateAction
	{
		public FsmString path;//path from directory "Resources"
		public FsmInt  num;//number in Alphabet
		public FsmBool letterEqTrue;//true: load by letter, false: load by the current language's character name
		public FsmGameObject storePrefab;//out var loaded prefab

		private SortedDictionary<int, string> characterIndexes;
		private string _neededName = String.Empty;

		public override void OnEnter()
		{
			if (letterEqTrue.Value)
			{
				_neededName = Alphabets.instance.getLetter(num.Value);	
				// The path must end with its separator, since the name is appended directly.
				storePrefab.Value = Resources.Load(path.Value + _neededName) as GameObject;
			}else
			{
				// The index is a key of the per-language table; a missing key throws.
				characterIndexes = Alphabets.instance.GetCharactersByCurrentLanguage();
				_neededName = Alphabets.instance.GetRightNameOfCharacter(characterIndexes[num.Value]);
				storePrefab.Value = Resources.Load(path.Value + _neededName) as GameObject;
			}
			Finish();
		}
	}
}
