/*
 * Starts a named animation together with its sound through ScenarioUtils.PlayWithSound, looping
 * when LoopMode is set, then sends StartedEvent. In loop mode StartClip records an object under
 * the main camera for OnExit to destroy. When stopOnExit is set, OnExit also stops the clip on the
 * legacy Animation component.
 */
using UnityEngine;
using Beldero;
using Beldero.Utils;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Plays an animation on the GameObject's animation component.
    /// </summary>
    [Tooltip("Not Work With -1 Speed!!!")]
    [ActionCategory("Monster_Animation")]
    public class PlayAnimatorAnimCasual : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public FsmString animName;
        public FsmFloat Speed = 1f;
        public FsmEvent StartedEvent;
        public FsmBool LoopMode;

        public bool stopOnExit;

        private GameObject go;
        private GameObject audioSourceGO;

        void StartClip(GameObject target, string clipName, float speed, WrapMode wrapMode)
        {
            ScenarioUtils.PlayWithSound(target, clipName, speed, false, wrapMode, 1f);

            if (LoopMode.Value)
            {   
                // The camera is checked only in loop mode. When the main camera has a child
                // matching "Audio:" plus the clip name, the camera's last child is recorded as the
                // object OnExit destroys.
                if (Camera.main.gameObject.FindChild("Audio:" + animName.Value))
                    audioSourceGO = Camera.main.transform.GetChild(Camera.main.transform.childCount - 1).gameObject;
            }            
        }

        public override void OnEnter()
        {
            DoPlayAnimation();
        }

        void DoPlayAnimation()
        {
            go = Fsm.GetOwnerDefaultTarget(gameObject);
            
            if (string.IsNullOrEmpty(animName.Value))
            {
                LogWarning("Missing animName!");
                Finish();
                return;
            }
            var wrapmod = LoopMode.Value ? WrapMode.Loop : WrapMode.Once;
            StartClip(go, animName.Value, Speed.Value, wrapmod);
            Fsm.Event(StartedEvent);
            // Without a StartedEvent the action finishes right away. With one it stays unfinished
            // until the state exits, since it has no OnUpdate.
            if (StartedEvent == null)
                Finish();

        }

        public override void OnExit()
        {
            if (stopOnExit)
            {
                StopAnimation();
            }
            if(LoopMode.Value && audioSourceGO)
            {
                Object.Destroy(audioSourceGO);
            }
        }
        void StopAnimation()
        {
            if (go != null && go.GetComponent<Animation>() != null)
            {
                go.GetComponent<Animation>().Stop(animName.Value);
            }

        }
    }
}
