/*
 * PlayMaker action that stops every sound through AudioController as soon as its state is entered,
 * then finishes at once.
 */
using UnityEngine;
using Beldero.Utils;

namespace Assets.Scripts.Lornetra
{
    [HutongGames.PlayMaker.ActionCategory("Lornetra_Sound")]
    public class BelderoDestroySound : HutongGames.PlayMaker.FsmStateAction
    {
        public override void OnEnter()
        {
            AudioController.StopAll();
            this.Finish();
        }
    }
}
