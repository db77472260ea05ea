/*
 * PlayMaker action that passes isEnable to StampHide.EnabledStamp on entry and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace Assets.Scripts.Lornetra
{
    public class DisableStampAction : FsmStateAction
    {
        public FsmBool isEnable = true;

        public override void OnEnter()
        {
            StampHide.EnabledStamp(isEnable.Value);
            this.Finish();
        }
    }
}
