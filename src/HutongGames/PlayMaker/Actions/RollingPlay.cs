/*
 * Drives the owner's AudioSource from the x motion of bobruysk. While x changes between frames,
 * the sound is started if idle and its volume rises by speedUp per second toward maxVol. While x
 * stays still, the volume falls by speedDown per second. The action never finishes and runs until
 * the state exits.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Monster_Audio")]
    public class RollingPlay : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public FsmGameObject bobruysk;
        public FsmFloat maxVol;
        public FsmFloat speedUp;
        public FsmFloat speedDown;

        private GameObject go;

        private float pos;
        private float lastPos;

        public override void OnEnter()
        {
            go = Fsm.GetOwnerDefaultTarget(gameObject);
            lastPos = bobruysk.Value.transform.position.x;
        }

        public override void OnUpdate()
        {
            pos = bobruysk.Value.transform.position.x;
            if (pos != lastPos)
            {
                var isPlaying = go.GetComponent<AudioSource>().isPlaying;
                if(!isPlaying)
                    go.GetComponent<AudioSource>().Play();
                // The limit is checked before each step, so the volume can pass maxVol by one
                // frame's step.
                if(go.GetComponent<AudioSource>().volume < maxVol.Value)
                    go.GetComponent<AudioSource>().volume += Time.deltaTime * speedUp.Value;
            }
            else if(go.GetComponent<AudioSource>().volume > 0)
                go.GetComponent<AudioSource>().volume -= Time.deltaTime * speedDown.Value;

            lastPos = pos;
        }
    }
}
