/*
 * PlayMaker action that opens a cross-promotion menu matching the promo now shown under a letter
 * control. GetCurrentGoForPromo reads the first child of letterControl and maps its name to a
 * Promo value by substring. OnEnter turns that value into a prefab path under
 * "PREFABS/StartScreen/Promo/Menu/", loads it from Resources, instantiates it and logs the path. A
 * name that matches no pattern gives Promo.Null: only a warning is logged and no menu is created.
 * The action finishes in the same frame either way.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace Assets.Scripts.Lornetra
{
    [ActionCategory("Lornetra_Promo")]
    public class CheckCrossPromo : FsmStateAction
    {
        /// <summary>
        /// Must hold a GameObject with at least one child, because only child 0 is inspected.
        /// </summary>
        public FsmGameObject letterControl;
        /// <summary>
        /// Null is the fallback for names that match no promo pattern.
        /// </summary>
        public enum Promo { Null, Boxes, BelderoMini, Draw123, DrawABC, FF2, SuperNumbers };
        /// <summary>
        /// Prefab names in the Resources menu folder; Promo values are mapped to these by the
        /// switch in OnEnter, not by enum order.
        /// </summary>
        private const string _SuperNumbers = "Numbers_Menu";
        private const string _Boxes = "Boxes_Menu";
        private const string _BelderoMini = "BelderoMini_Menu";
        private const string _Draw123 = "Draw123_Menu";
        private const string _DrawABC = "DrawABC_Menu";
        private const string _FF2 = "FF2_Menu";

        public override void OnEnter()
        {
            // If the prefab is missing, Resources.Load returns null and Instantiate throws, so the
            // path must match an asset under a Resources folder.
            switch (GetCurrentGoForPromo())
            {
                case Promo.Boxes:
                    GameObject.Instantiate(Resources.Load<GameObject>("PREFABS/StartScreen/Promo/Menu/" + CheckCrossPromo._Boxes));
                    Debug.Log("PREFABS/StartScreen/Promo/Menu/" + CheckCrossPromo._Boxes);
                    break;
                case Promo.BelderoMini:
                    GameObject.Instantiate(Resources.Load<GameObject>("PREFABS/StartScreen/Promo/Menu/" + CheckCrossPromo._BelderoMini));
                    Debug.Log("PREFABS/StartScreen/Promo/Menu/" + CheckCrossPromo._BelderoMini);
                    break;
                case Promo.Draw123:
                    GameObject.Instantiate(Resources.Load<GameObject>("PREFABS/StartScreen/Promo/Menu/" + CheckCrossPromo._Draw123));
                    Debug.Log("PREFABS/StartScreen/Promo/Menu/" + CheckCrossPromo._Draw123);
                    break;
                case Promo.DrawABC:
                    GameObject.Instantiate(Resources.Load<GameObject>("PREFABS/StartScreen/Promo/Menu/" + CheckCrossPromo._DrawABC));
                    Debug.Log("PREFABS/StartScreen/Promo/Menu/" + CheckCrossPromo._DrawABC);
                    break;
                case Promo.FF2:
                    GameObject.Instantiate(Resources.Load<GameObject>("PREFABS/StartScreen/Promo/Menu/" + CheckCrossPromo._FF2));
                    Debug.Log("PREFABS/StartScreen/Promo/Menu/" + CheckCrossPromo._FF2);
                    break;
                case Promo.SuperNumbers:
                    GameObject.Instantiate(Resources.Load<GameObject>("PREFABS/StartScreen/Promo/Menu/" + CheckCrossPromo._SuperNumbers));
                    Debug.Log("PREFABS/StartScreen/Promo/Menu/" + CheckCrossPromo._SuperNumbers);
                    break;
                // No prefab is spawned here, but Finish still runs below.
                case Promo.Null:
                    Debug.LogWarning("Something went wrong!");
                    break;
            }

            this.Finish();
        }

        /// <summary>
        /// Checks run in a fixed order and the first match wins. For example, a child named
        /// "FunnyFood2_Promo(Clone)" fails the first four tests and returns FF2.
        /// </summary>
        private Promo GetCurrentGoForPromo()
        {
            // GetChild(0) throws if the control has no children.
            var go = letterControl.Value.transform.GetChild(0);

            if (go.name.Contains("Boxes_Promo"))
            {
                return Promo.Boxes;
            }
            if (go.name.Contains("SuperNumbers_Promo"))
            {
                return Promo.SuperNumbers;
            }
            if (go.name.Contains("BelderoMini_Promo"))
            {
                return Promo.BelderoMini;
            }
            if (go.name.Contains("DrawABC_Promo"))
            {
                return Promo.DrawABC;
            }
            if (go.name.Contains("FunnyFood2_Promo"))
            {
                return Promo.FF2;
            }
            if (go.name.Contains("Draw123_Promo"))
            {
                return Promo.Draw123;
            }

            return Promo.Null;
        }
    }
}
