/*
 * Spawns one to three randomly chosen characters other than the correct one, for the current
 * language, under neededParent. OnEnter sizes the array from GetMaxCharactersCount.
 * GenerateIncorrectCharacter fills it by drawing random indexes and rejecting unwanted ones, and
 * SetParamsForParentGO wraps each spawned prefab in a named holder object. Afterwards every holder
 * is parked far away at (10000, 10000, 0).
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts.Lornetra;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Pryatki_GameObject")]
	public class CreateIncorrectCharacters : FsmStateAction
	{
		public FsmGameObject neededParent;
		public FsmInt correctCharacterIndex;

		private SortedDictionary<int, string> characterIndexes;
		private GameObject[] incorrectCharacters;

	    public override void OnEnter ()
		{
			characterIndexes = Alphabets.instance.GetCharactersByCurrentLanguage();
			// The array must exist before generation, because IsRejectedCandidate reads the names
			// of the holders already stored in it.
			incorrectCharacters = new GameObject[GetMaxCharactersCount()];
			GenerateIncorrectCharacter();
			foreach(var item in incorrectCharacters)
			{
				item.transform.SetParent(neededParent.Value.transform);
				item.transform.position = new Vector3(10000, 10000, 0);
			}

		    Finish ();
	    }

	    private void GenerateIncorrectCharacter()
		{
		    int maxCharactersCount = GetMaxCharactersCount();
		    int createdCount = 0;
		    while (createdCount < maxCharactersCount)
		    {
			    // Random.Range with ints excludes its upper bound. With correct index 15 the
			    // candidates run from 1 to 14; with any index of 10 or less they run from 1 to 9.
			    var candidateIndex = correctCharacterIndex.Value > 10
		            ? UnityEngine.Random.Range(1, correctCharacterIndex.Value)
			        : UnityEngine.Random.Range(1, 10);
				// A rejected draw does not advance createdCount, so the loop simply draws again.
				if (IsRejectedCandidate(candidateIndex, createdCount))
					continue;

			    var neededName = Alphabets.instance.GetRightNameOfCharacter(characterIndexes[candidateIndex]);
			    var neededGo = Resources.Load("PREFABS/MiniGames/Characters/" + neededName) as GameObject;
			    var neededAnimPref = Alphabets.instance.GetAnimTag(neededName);
				neededGo.transform.localScale = Assets.Scripts.Lornetra.ChangeCharacterScale.SetNeededScale(neededName);
			    SetParamsForParentGO(neededGo, createdCount, neededAnimPref);
		        createdCount ++;
		    }
		}

		private bool IsAllowedCharacter(int index)
		{
			var neededNamgAnimRoot = Alphabets.instance.GetRightNameOfCharacter(characterIndexes[index]);
			switch (neededNamgAnimRoot)
			{
			    case "IRON":
					return false;
				case "XYLOPHONE":
					return false;
				case "APPLE":
					return false;
				case "CHEESE":
					return false;
				case "NEST":
					return false;
				case "WAGON":
					return false;
			}
			return true;
		}

		private bool IsRejectedCandidate(int index, int currentCount)
		{
			if (index == correctCharacterIndex.Value)
				return true;

			if (!IsAllowedCharacter(index))
				return true;

			if (currentCount > 0)
			{
				bool isSame = false;
				// Spawned names look like NAME_1_tag, so the name followed by '_' is compared.
				for (int i = 0; i < currentCount; i++)
				   if (incorrectCharacters[i].name.StartsWith(Alphabets.instance.GetRightNameOfCharacter(characterIndexes[index]) + "_"))
					   isSame = true;
				if (isSame)
					return true;
			}
			return false;
		}

	    private int GetMaxCharactersCount()
	    {
	        int maxCharactersCount = 1;
	        // Index 4 or less gives one character, 5 to 11 gives two, and 12 and above gives
	        // three; for example, index 7 yields 2.
	        if (correctCharacterIndex.Value > 4)
	        {
	            maxCharactersCount = correctCharacterIndex.Value < 12 ? 2 : 3;
	        }

	        return maxCharactersCount;
	    }

	    private void SetParamsForParentGO(GameObject neededGo, int i, string neededPref)
		{
            GameObject characterGO = GameObject.Instantiate(neededGo);
		    GameObject parentGO = new GameObject
		    {
		        name = characterGO.name.Replace("(Clone)", string.Empty) + "_" + (i + 1) + "_" + neededPref,
		    };
		    // The holder takes the scale that ChangeCharacterScale set on the prefab, and the
		    // clone is reset to unit scale under it, so that scale is applied only once.
		    parentGO.transform.localScale = characterGO.transform.localScale;
		    parentGO.transform.SetParent(neededParent.Value.transform);

			characterGO.transform.SetParent(parentGO.transform);
			characterGO.transform.localPosition = Vector3.zero;
			characterGO.transform.localScale = Vector3.one;

			incorrectCharacters[i] = parentGO;
		}
	}
}
