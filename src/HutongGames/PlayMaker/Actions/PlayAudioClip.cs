using UnityEngine;
using Beldero;
using Beldero.Utils;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Plays an audio clip loaded from the Sounds resources folder.
    /// </summary>
    [ActionCategory("Monster_Audio")]
    public class PlayAudioClip : FsmStateAction
    {
        /// <summary>
        /// clipName is relative to the Resources "Sounds/" folder.
        /// </summary>
        public FsmString clipName;
        public FsmFloat volume = 1f;
        public FsmFloat speed = 1f;

        public FsmEvent startEvent;
        public FsmEvent finishEvent;

        float length;
        float time;

        public override void OnEnter()
        {
            var res = Resources.Load("Sounds/" + clipName.Value) as AudioClip;
            // A missing clip finishes the action with no events at all.
            if (res == null)
            {
                Finish();
                return;
            }
            // speed is the pitch, so the sound lasts the clip length over the speed.
            length = res.length / Mathf.Abs(speed.Value);
            time = 0;

            ScenarioUtils.PlaySound(res, volume.Value, speed.Value);

            Fsm.Event(startEvent);

            // Without a finishEvent there is no reason to wait for the clip, so the action ends
            // right away.
            if (finishEvent == null)
                Finish();
        }

        public override void OnUpdate()
        {
            time += Time.deltaTime;
            if (time > length)
            {
                Fsm.Event(finishEvent);
                Finish();
            }
        }
    }
}
