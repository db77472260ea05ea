/*
 * PlayMaker action that syncs the app language with the "CurrentLang" PlayerPrefs entry on entry,
 * then finishes. On first run (no key), it saves the app's current language string. Otherwise, it
 * maps a stored code of ru, de, en, fr or es onto AppState.currentLang and writes currentLangStr
 * back to the key. An unrecognized code leaves the app language as it was.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace Assets.Scripts.Lornetra
{
    [ActionCategory("Lornetra_Misc")]
    public class SetLanguageFromPrefs : FsmStateAction
    {
        public override void OnEnter()
        {
            ChangeLang();
            Finish();
        }

        private void ChangeLang()
        {
            if (PlayerPrefs.HasKey("CurrentLang") == false)
            {
                // Seeds the key so that later entries take the restore branch.
                PlayerPrefs.SetString("CurrentLang", GlobalSingletonBehaviour<AppState>.instance.currentLangStr);
            }
            else
            {
                var currentLang = PlayerPrefs.GetString("CurrentLang");

                switch (currentLang)
                {
                    case "ru":
                        GlobalSingletonBehaviour<AppState>.instance.currentLang = CyreDorUILang.ru;
                        break;
                    case "de":
                        GlobalSingletonBehaviour<AppState>.instance.currentLang = CyreDorUILang.de;
                        break;
                    case "en":
                        GlobalSingletonBehaviour<AppState>.instance.currentLang = CyreDorUILang.en;
                        break;
                    case "fr":
                        GlobalSingletonBehaviour<AppState>.instance.currentLang = CyreDorUILang.fr;
                        break;
                    case "es":
                        GlobalSingletonBehaviour<AppState>.instance.currentLang = CyreDorUILang.es;
                        break;
                    // Unknown codes fall through without changing the app language.
                    default:
                        break;
                }

                // Stores whatever currentLangStr now returns, so the key is rewritten even when
                // the language was not changed.
                PlayerPrefs.SetString("CurrentLang", GlobalSingletonBehaviour<AppState>.instance.currentLangStr);
            }
        }
    }
}
