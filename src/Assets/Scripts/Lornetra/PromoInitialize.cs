/*
 * Builds the start-screen entry list: every alphabet letter, with promo entries inserted after
 * chosen letters. GetCorrectPromoList first removes the promos whose app is already installed. A
 * saved string of digits, one per letter position, then picks which remaining promo follows each
 * letter. SetTransformParams gives each promo object its fixed local position and scale.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Assets.Scripts.Lornetra
{
	public class PromoInitialize : MonoBehaviour 
	{
		static List<string> _crossCharacters;
		static char[] _crossArray;
		
		public static void PromoInit(List<string> _lettersList)
		{
			_lettersList.Clear();
			var alphabetsInstance = Alphabets.instance;
			var isFull = alphabetsInstance.IsFullContent;
			var letter = !isFull ? "Lite" : "Full";
			// Insertion happens only when the PlayerPrefs int "CrossAtAll" is 1. The digit string
			// is read from a key such as "FullCross_en" or "LiteCross_en".
			var isCross = PlayerPrefs.GetInt(StringConstants.crossAtAll) == 1;
			var cross = 
				!isCross
					? string.Empty
					: PlayerPrefs.GetString(letter + StringConstants.crossPart +
					                        GlobalSingletonBehaviour<AppState>.instance.currentLangStr);
			var correctPromoList = GetCorrectPromoList();
			_crossArray = cross.ToCharArray();

			for(int i = 0; i < alphabetsInstance.AlphabetLength; i++)
			{
				_lettersList.Add(alphabetsInstance.getLetter(i + 1));
				// The digit at position i belongs to letter i+1. '0', a missing position, or a
				// digit larger than the number of remaining promos inserts nothing; digit d
				// inserts promo d-1. Any other character must be a digit, or int.Parse throws. For
				// example, "0200" with six promos places the second promo after the second letter.
				if((isCross && (_crossArray.Length > i) && _crossArray[i] != '0') && int.Parse(_crossArray[i].ToString()) <= correctPromoList.Count)
				{
					_lettersList.Add(correctPromoList[int.Parse(_crossArray[i].ToString()) - 1]);
				}
			}
		}

		public static List<string> GetCorrectPromoList()
		{
			// This assigns the shared static list itself, not a copy. Removals therefore persist
			// in StringConstants.crossCharacters for later calls and shift which promo each digit
			// selects.
			_crossCharacters = StringConstants.crossCharacters;

			DeleteFromCollection(StringConstants.BOXES, StringConstants.BoxesAppKey);
			DeleteFromCollection(StringConstants.SUPERNUMBERS, StringConstants.SuperNumbersAppKey);
			DeleteFromCollection(StringConstants.MINI, StringConstants.BelderoMiniAppKey);
			DeleteFromCollection(StringConstants.FF2, StringConstants.FF2AppKey);
			DeleteFromCollection(StringConstants.DRAWABC, StringConstants.DrawingABCAppKey);
			DeleteFromCollection(StringConstants.DRAW123, StringConstants.Mini123AppKey);

			return _crossCharacters;
		}
		public static void SetTransformParams(string name, GameObject promoObj)
		{
			// A name that matches no case leaves the transform unchanged.
			switch(name)
			{
				case StringConstants.BOXES:
				{
					promoObj.transform.localPosition = new Vector3(0, -20f, -100f);
					promoObj.transform.localScale = new Vector3(1f, 0.9f, 0.1f);
					break;
				}
				case StringConstants.DRAWABC:
				{
					promoObj.transform.localPosition = new Vector3(0, -17f, -100f);
					promoObj.transform.localScale = new Vector3(1.2f, 1.1f, 0.1f);
					break;
				}
				case StringConstants.DRAW123:
				{
					promoObj.transform.localPosition = new Vector3(0f, -40f, -100f);
					promoObj.transform.localScale = new Vector3(1.2f, 1.2f, 0.1f);
					break;
				}
				case StringConstants.MINI:
				{
					promoObj.transform.localPosition = new Vector3(0f, 0f, -100f);
					promoObj.transform.localScale = new Vector3(0.9f, 0.9f, 0.1f);
					break;
				}
				case StringConstants.FF2:
				{
					promoObj.transform.localPosition = new Vector3(0f, -15f, -100f);
					promoObj.transform.localScale = new Vector3(1.13f, 1.2f, 0.1f);
					break;
				}
				case StringConstants.SUPERNUMBERS:
				{
					promoObj.transform.localPosition = new Vector3(170f, -20, -100f);
					promoObj.transform.localScale = new Vector3(1.2f, 1.2f, 0.1f);
					break;
				}
			}
		}

		static void DeleteFromCollection(string neededName, string appKey)
		{
			if(GlobalSingletonBehaviour<AppDomainController>.instance.AppIsInstalled(appKey, true))
			{
				// Only the first entry with that name is removed; FindIndex returns -1 when the
				// name is absent, and nothing changes.
				var promoIndex = _crossCharacters.FindIndex((x) =>
															{
																return x == neededName;
															});
				if(promoIndex != -1)
				{
					_crossCharacters.RemoveAt(promoIndex);
				}
			}
		}
	}
}
