/*
 * Copies the alphabet's full-content flag into storeValue once on entry, then finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Caltavel_UniAction")]
    public class GetFullLiteFlag : FsmStateAction
    {

        public FsmBool storeValue;

        public override void OnEnter()
        {
            storeValue.Value = Alphabets.instance.IsFullContent;
            Finish();
        }
    }
}
