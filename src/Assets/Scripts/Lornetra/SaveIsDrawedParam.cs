using UnityEngine;
using HutongGames.PlayMaker;

namespace Assets.Scripts.Lornetra
{
    /// <summary>
    /// Marks the letter, named without "(Clone)" and "Letter_", as drawn for the current language,
    /// e.g. key "A_en" set to 1.
    /// </summary>
    [ActionCategory("Lornetra_Misc")]
    public class SaveIsDrawedParam : FsmStateAction
    {
        public FsmGameObject letterGo;

        public override void OnEnter()
        {
            SaveToPlayerPrefs();
            this.Finish();
        }

        private void SaveToPlayerPrefs()
        {
            var currentLang = GlobalSingletonBehaviour<AppState>.instance.currentLangStr;
            var prefsTitle = letterGo.Value.name.Replace("(Clone)", string.Empty).Replace("Letter_", string.Empty) + "_" + currentLang;

            // An existing key is left as it is.
            if (!PlayerPrefs.HasKey(prefsTitle))
            {
                PlayerPrefs.SetInt(prefsTitle, 1);
            }
        }
    }
}
