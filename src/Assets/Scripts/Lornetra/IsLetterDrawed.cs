using UnityEngine;

namespace Assets.Scripts.Lornetra
{
	/// <summary>
	/// Runs once at Start. It shows either LETTER_CONTOUR or LETTER under the letter's body, based
	/// on a saved per-language flag, and then removes this component.
	/// </summary>
	public class IsLetterDrawed : MonoBehaviour 
	{

		void Start ()
		{
			IsDrawed (gameObject);
			Destroy (this);
		}

		bool IsDrawed(GameObject letterGo)
		{
			bool isDrawed = false;
			var goName = name.Replace("(Clone)", string.Empty);
			var currentLang = GlobalSingletonBehaviour<AppState>.instance.currentLangStr;
			// For example, "Letter_A(Clone)" with language "en" gives the key "A_en". A stored
			// value of 1 means drawn, and a missing key counts as not drawn.
			var prefsKey = goName.Replace("Letter_", string.Empty) + "_" + currentLang;

			if(PlayerPrefs.HasKey(prefsKey))
			{
				isDrawed = PlayerPrefs.GetInt(prefsKey, 0) == 1;
			}

			SetEnableNeededObject(isDrawed);
			
			return true;
		}

		void SetEnableNeededObject(bool isDrawed)
		{
			var teloControl = gameObject.FindChild("TELO_CONTROL");
			var telo = teloControl.transform.GetChild(0);

			var letterContour = telo.gameObject.FindChild("LETTER_CONTOUR");
			var letter = telo.gameObject.FindChild("LETTER");

			// Both objects are hidden first, so exactly one of them ends up active.
			letterContour.SetActive(false);
			letter.SetActive(false);

			if(isDrawed)
			{
				letterContour.SetActive(true);
				return;
			}

			letter.SetActive(true);

		}
	}
}
