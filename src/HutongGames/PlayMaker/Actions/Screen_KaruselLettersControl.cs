/*
 * Runs a four-slot carousel of letter characters, with a nameplate under each one. OnEnter fills
 * the item list through PromoInitialize, works out how many items are free, and fills the slots
 * with consecutive items around needNum. Each OnUpdate turns the change in PosBobruisk into whole
 * item steps. For each step, every character and nameplate shifts one slot, the one pushed off the
 * end is destroyed, and the next item is created at the empty end. Item numbers are 1-based
 * positions in _lettersList and wrap around its ends; names with the promo suffix get a promo icon
 * and no nameplate.
 */
using Assets.Scripts.Lornetra;
using Beldero.Utils;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("SCREEN")]
	public class Screen_KaruselLettersControl : FsmStateAction
	{

		public FsmOwnerDefault gameObject;
		public FsmGameObject tablichkiParent;
        public FsmFloat SizeItem;
        public FsmFloat PosBobruisk;
        public FsmBool isItFullVer;
		public FsmInt needNum;
		public FsmInt maxOpenNumForLite;
		public FsmString neededLetter;
		public FsmInt AlphabetLength;

		private GameObject _currentGo;
		/// <summary>
		/// Index 0 is taken from PODSTAVKA_4 and indexes 1 to 3 from PODSTAVKA_1 to PODSTAVKA_3;
		/// _nameplateControls uses the same numbering.
		/// </summary>
		private GameObject[] _characterControls = new GameObject[4];
		private GameObject[] _nameplateControls = new GameObject[4];
		/// <summary>
		/// _oldpos is the position seen on the previous update, so OnUpdate can count how many item
		/// boundaries were crossed since then.
		/// </summary>
		private float _pos = 0f, _oldpos = 0f;
		private Alphabets _alp;
		private SortedDictionary<int, string> characterIndexes;
		private List<string> _lettersList = new List<string>();
		/// <summary>
		/// In the lite version, this is turned into the number of list items that come before the
		/// first locked letter.
		/// </summary>
		private int _countOfFreeContent;
		private const string promoName = "_Promo";


		public override void OnEnter()
		{
            // Order matters: the slots and _alp must be set and the list filled before the free
            // count and the characters are worked out.
            InitializeLevelParamsOnStart();
            PromoInitialize.PromoInit(_lettersList);
            SetFreeContentValues();
            GenerateFirstCharacters();
        }

        private void SetFreeContentValues()
        {
            _countOfFreeContent = Alphabets.instance.MaxFreeLetterNum();
            if (isItFullVer.Value)
            {
                maxOpenNumForLite.Value = _lettersList.Count;
            }
            else
            {
                maxOpenNumForLite.Value = _countOfFreeContent != 0 ? _countOfFreeContent : 12;
                // The free count becomes a list position: the index of the letter that getLetter
                // returns for free count + 1, so promo items placed before it count as free too.
                var lastNeededLetter = Alphabets.instance.getLetter(_countOfFreeContent + 1);
                // No letter past the free ones (every letter free): the whole list is free.
                var index = _lettersList.FindIndex(x => x == lastNeededLetter);
                _countOfFreeContent = index != -1 ? index : _lettersList.Count;
            }
        }

        private void GenerateFirstCharacters()
		{
			if (!string.IsNullOrEmpty(neededLetter.Value))
			{
				// In the lite version, the letter at MaxFreeLetterNum keeps needNum as stored.
				if (neededLetter.Value != _alp.getLetter(_alp.MaxFreeLetterNum()) || isItFullVer.Value )
				{
					var number = needNum.Value;
					// needNum becomes the letter's 1-based number plus one, which puts the letter
					// in slot 1: for list A,B,C,D,E and letter B it is 3, giving slots A,B,C,D.
					number = _lettersList.FindIndex(x => x == neededLetter.Value.Replace("(Clone)", string.Empty)) + 2;
					// If the item after the letter is a promo, needNum steps once more; the bound
					// check skips this when the letter is last.
					if (number - 1 <= _lettersList.Count - 1 && _lettersList[number - 1].Contains(promoName))
					{
						number++;
					}
					// Past the end it wraps once: letter E of five gives 6, then 1, and the slots
					// become D,E,A,B.
					if (number - _lettersList.Count > 0)
					{
						number -= _lettersList.Count;
					}
					needNum.Value = number;
				}
			}
			// The slots get needNum-2 to needNum+1, so needNum itself lands in slot 2; the value
			// is restored afterwards.
			needNum.Value -= 2;
			for (int i = 0; i < 4; i++)
			{
				int chrNum = needNum.Value + i;
				// Wrapping is by one list length: with 5 items and needNum 1, the slots get 4, 5,
				// 1, 2.
				if (chrNum > _lettersList.Count)
				{
					chrNum -= _lettersList.Count;
				}
				if (chrNum < 1)
				{
					chrNum += _lettersList.Count;
				}
				InstantiateCharacter(chrNum, i);
			}
			needNum.Value += 2;
		}

		private void InitializeLevelParamsOnStart()
		{
			_alp = Alphabets.instance;
			characterIndexes = _alp.GetCharactersByCurrentLanguage();
			_currentGo = Fsm.GetOwnerDefaultTarget(gameObject);
			_pos = PosBobruisk.Value;
			_oldpos = PosBobruisk.Value;

			_characterControls[0] = _currentGo.FindChild("PODSTAVKA_4").FindChild("LetterControl");
			_nameplateControls[0] = _currentGo.FindChild("PODVESKA_4_CONTROL").FindChild("TABLICHKA_CONTROL");

			AlphabetLength.Value = _alp.AlphabetLength;
			for (int i = 1; i < 4; i++)
			{
				_characterControls[i] = _currentGo.FindChild("PODSTAVKA_" + i).FindChild("LetterControl");
				_nameplateControls[i] = _currentGo.FindChild("PODVESKA_" + i + "_CONTROL").FindChild("TABLICHKA_CONTROL");
			}
		}

		public override void OnUpdate()
		{
			_pos = PosBobruisk.Value;
			var oldItem = GetOffset(_oldpos, SizeItem.Value);
			var newItem = GetOffset(_pos, SizeItem.Value);
			// steps is the new item index minus the old one: a position that rises by two items
			// calls LeftAdd twice, and a fall calls RightAdd.
			int steps = oldItem - newItem;
			steps = -steps;
			while (steps > 0)
			{
				LeftAdd();
				steps--;
			}
			while (steps < 0)
			{
				RightAdd();
				steps++;
			}
			_oldpos = _pos;
		}

		//выше = влево
		private void LeftAdd()
		{
			int i;
			// Slot 0 moves to 1, then 1 to 2, then 2 to 3. Reparenting appends the child, so
			// GetChild(0) in each slot is still its old occupant when its turn comes, and slot 3
			// is left holding two characters.
			for (i = 0; i < 3; i++)
			{
				MoveLetters(i, true);
			}
			// This removes slot 3's old character (child 0) and any surplus nameplate.
			DestroyGameObject(3);
			// The character now in slot 1 gives the position: its 0-based index equals the 1-based
			// number of the item before it. Index 0 or not found wraps to the last item, e.g. 5
			// with five items.
			var num = _lettersList.FindIndex(x => x == _characterControls[1].transform.GetChild(0).name.Replace("(Clone)", string.Empty));
			if (num <= 0)
			{
				num = 0;
				num += _lettersList.Count;
			}
			// needNum follows the shift, wrapping from 0 to Count.
			needNum.Value -= 1;
			if (needNum.Value == 0)
			{
				needNum.Value = _lettersList.Count;
			}
			InstantiateCharacter(num, 0);
		}

		//ниже = вправо
		private void RightAdd()
		{
			int i;
			// This mirrors LeftAdd: slots 1, 2 and 3 move down to 0, 1 and 2, and slot 0's old
			// character is removed.
			for (i = 1; i < 4; i++)
			{
				MoveLetters(i, false);
			}
			DestroyGameObject(0);
			var num = _lettersList.FindIndex(x => x == _characterControls[2].transform.GetChild(0).name.Replace("(Clone)", string.Empty));
			// The 0-based index + 2 is the 1-based number of the item after the one now in slot 2;
			// with five items, E at index 4 gives 6, which wraps to 1 (A).
			var index = num + 2;
			if (index >= _lettersList.Count + 1)
			{
				index = _lettersList.Count + 1;
				index -= _lettersList.Count;
			}
			needNum.Value += 1;
			if (needNum.Value == _lettersList.Count + 1)
			{
				needNum.Value = 1;
			}
			InstantiateCharacter(index, 3);
		}

		private void MoveLetters(int index, bool isAdd = true)
		{
			// With isAdd the slot's character moves up one slot, otherwise down one.
			int neededIndex = isAdd? index + 1 : index - 1;
			var letterControl = _characterControls[index].transform.GetChild(0);
			letterControl.parent = _characterControls[neededIndex].transform;

            SetTransformParams(letterControl.gameObject);

            if (!letterControl.name.Contains(promoName))
			{
				//если содержит _promo, то нет таблички
				Transform nameplate = _nameplateControls[index].transform.GetChild(0);
				nameplate.parent = _nameplateControls[neededIndex].transform;
				// A mirrored nameplate stays mirrored, and its placement is reset to that of a new
				// nameplate.
				nameplate.localScale = nameplate.localScale.x < 0 ? new Vector3(-1f, 1f, 1f) : Vector3.one;
				nameplate.localPosition = new Vector3(6, -205, 0);
				nameplate.transform.rotation = nameplate.transform.parent.rotation;
			}
			// After each move, the two end slots are tidied; see CheckNameplatesCount.
			CheckNameplatesCount(neededIndex, 3, letterControl.gameObject);
			CheckNameplatesCount(neededIndex, 0, letterControl.gameObject);
        }

		private void CheckNameplatesCount(int neededIndex, int indexOfTabl, GameObject letterControl)
		{
			// The count is read once, before either removal.
			var currentCount = _nameplateControls[indexOfTabl].transform.childCount;
			// A promo item that lands in this end slot has no nameplate of its own, so the one
			// sitting there is removed.
			if (neededIndex == indexOfTabl && currentCount > 0 && letterControl.name.Contains(promoName))
			{
				var gObj = _nameplateControls[indexOfTabl].transform.GetChild(0).gameObject;
				// Detaching first makes childCount and GetChild(0) drop the object at once, since
				// Object.Destroy only takes effect at the end of the frame.
				gObj.transform.parent = null;
				Object.Destroy(gObj);
			}

			// With two nameplates present, child 0 is removed: it was there before the move
			// appended the other one.
			if (currentCount > 1)
			{
				var gObj = _nameplateControls[indexOfTabl].transform.GetChild(0).gameObject;
				gObj.transform.parent = null;
				Object.Destroy(gObj);
			}
		}

		private void DestroyGameObject(int neededIndex)
		{

			GameObject gObj = _characterControls[neededIndex].transform.GetChild(0).gameObject;
			gObj.transform.parent = null;
			Object.Destroy(gObj);
			// A nameplate is removed only when the slot holds two, the older one being child 0; a
			// promo leaving the slot has none to remove.
			if (_nameplateControls[neededIndex].transform.childCount > 1)
			{
				gObj = _nameplateControls[neededIndex].transform.GetChild(0).gameObject;
				gObj.transform.parent = null;
				Object.Destroy(gObj);
			}
		}
		
		private void InstantiateCharacter(int letterNumber, int neededTablichkaIndex)
		{
			// letterNumber is 1-based, so 1 reads the first list entry.
			var characterName = _lettersList[letterNumber - 1];
			GameObject characterClone;
			
			if (characterName.Contains(promoName))
			{
				characterClone = CreatePromoCharacter(characterName);
			}
			else
			{
				characterClone = CreatePlayebleCharacter(characterName, neededTablichkaIndex, letterNumber);
			}

			characterClone.transform.parent = _characterControls[neededTablichkaIndex].transform;
			SetTransformParams(characterClone);
		}

		private GameObject CreatePlayebleCharacter(string characterName, int nameplateIndex, int neededLetterIndex)
		{
			GameObject shadowClone = Object.Instantiate(Resources.Load("PREFABS/LettersCharacters/" + characterName)) as GameObject;

			// The carousel copy has the state machine and collider on its first child switched
			// off.
			shadowClone.transform.GetChild(0).GetComponent<PlayMakerFSM>().enabled = false;
			shadowClone.transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;

			InstantiateNameplate(nameplateIndex, characterName.Replace("(Clone)", string.Empty));
			shadowClone.AddComponent<IsLetterDrawed>();
			// The lock check uses the item's list number, not the slot index.
			CreateLock(neededLetterIndex, shadowClone.transform);

			return shadowClone;
		}

		private GameObject CreatePromoCharacter(string characterName)
		{
			GameObject clone = Object.Instantiate(Resources.Load("PREFABS/StartScreen/Promo/Icon/" + "Promo_Icon")) as GameObject;
			Transform parent = clone.transform.GetChild(1).GetChild(0).GetChild(0);

			GameObject promoClone = Object.Instantiate(Resources.Load("PREFABS/StartScreen/Promo/Icon/" + characterName)) as GameObject;
			promoClone.transform.SetParent(parent);
			PromoInitialize.SetTransformParams(promoClone.name.Replace("(Clone)", string.Empty), promoClone);

			// The wrapper takes the promo clone's name, so later checks for the promo suffix treat
			// it as a promo item.
			clone.name = promoClone.name;
			return clone;
		}

		private void SetTransformParams(GameObject neededObject)
		{
			if (neededObject.name.Contains(promoName))
			{
                neededObject.transform.localPosition = new Vector3(0f, 455f, -4500f);
                neededObject.transform.localScale = new Vector3(2.17f, 2.15f, 1f);
			}
			else
			{
				neededObject.transform.localPosition = Vector3.zero;
                neededObject.transform.localScale = Vector3.one;
            }
		}

		private void InstantiateNameplate(int nameplateIndex, string name)
		{
			var nameplate = GameObject.Instantiate(tablichkiParent.Value);
			nameplate.transform.parent = _nameplateControls[nameplateIndex].transform;
			nameplate.transform.localScale = Vector3.one;
			nameplate.transform.localPosition = new Vector3(6, -205, 0);
			nameplate.transform.rotation = nameplate.transform.parent.rotation;

			// The card prefab name comes from the letter's number in the alphabet, looked up among
			// the current language's characters.
			var neededName = _alp.GetRightNameOfCharacter(characterIndexes[_alp.getNum(name)]);
			var card = Object.Instantiate(Resources.Load("PREFABS/StartScreen/Cards/" + neededName)) as GameObject;
			// World scale is read before parenting and then applied as the local scale under the
			// nameplate.
			var lossyScale = card.transform.lossyScale;
			card.transform.parent = nameplate.transform;
			card.transform.localPosition = new Vector3(0, -25f, 0f);
			card.transform.localScale = lossyScale;
			card.transform.localEulerAngles = Vector3.zero;
			// The nameplate is named after its card.
			nameplate.name = nameplate.name.Replace("(Clone)", string.Empty) + '_' + neededName;
		}

		private void CreateLock(int letterNumber, Transform letterGameObj)
		{
			// In the lite version, items numbered past the free count get a lock in the current language.
			if (!isItFullVer.Value && letterNumber > _countOfFreeContent)
			{
				// The lock prefab is chosen by the current language string and placed on the
				// letter's body.
				var path = "PREFABS/StartScreen/Locks/" + "LockContent_" + AppState.instance.currentLangStr;
				Object _lock = Resources.Load(path);
				GameObject lockClone = Object.Instantiate(_lock) as GameObject;

				lockClone.transform.parent = letterGameObj.Find("LETTER/BODY_CONTROL/BODY/TELO_CONTROL/TELO");
				lockClone.transform.localPosition = new Vector3(0, -50, -300);
				lockClone.transform.localScale = Vector3.one * 2;
            }
		}

		/// <summary>
		/// Returns floor(f / size). It shifts f up to at least size, in steps of ten and then one,
		/// counting each step as -1, and then adds the truncated quotient. For whole-number values
		/// with size 100: 250 gives 2, 50 gives 0, -30 gives -1 and -1250 gives -13.
		/// </summary>
		private int GetOffset(float f, float size)
		{
			int n = 0;
			while (f < (-10 * size))
			{
				f += (size * 10);
				n -= 10;
			}
			while (f < size)
			{
				f += size;
				n -= 1;
			}
			n += (int)f / (int)size;
			return n;
		}
	}
}
