/*
 * Plays a named clip on the owner's legacy Animation component with its sound, and can add an
 * extra sound from a folder picked by the parent name of the letter object. OnEnter starts the
 * clip at once, unless NeedToWaitForEndPrevAnim is set and a clip is already playing; then
 * OnUpdate starts it when the component goes idle. After a started clip stops, OnUpdate sends
 * finishEvent each frame. OnExit restores the wait flag, can stop the clip, and fades the sound in
 * loop mode.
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
    public class PlayWithSound : FsmStateAction
    {
        public FsmOwnerDefault letter;
        public FsmOwnerDefault gameObject;
        [UIHint(UIHint.Animation)]
        public FsmString animName;
        public FsmFloat Speed = 1f;
        public FsmEvent finishEvent;
        public FsmEvent StartedEvent;
        public FsmFloat Volume = 1f;
        public FsmInt maxAudSource = 99;
        public FsmBool anotherSound = false;
        public FsmBool LoopMode;
        public FsmBool NeedToWaitForEndPrevAnim = false;

        public bool stopOnExit;
        private GameObject audioSourceGO;

        private GameObject go;
        private AnimationState anim;
        private bool animstarted;
        private bool storeNeedToWait;
        private float prevAnimtTime;
        private AudioController.Sound sound;

        /// <summary>
        /// letters and typeOfAnim are parallel tables of 58 entries each. The index of the matching
        /// letters entry selects the typeOfAnim entry used as the sound subfolder.
        /// </summary>
        private string[] letters =
        {
        //empty letter
        string.Empty,
        //rus letters
        "A", "B'", "B", "G'", "D'", "E", "YO", "ZH", "Z'", "I'", "J'", 
        "K", "L'", "M", "H", "O", "P'", "P", "C", "T", "U'", "F'", 
        "X", "C'", "CH", "SH", "SHH", "''", "Y'", "'", "E'", "YU", "YA",
        //eng letters
        "Q", "W", "R", "Y", "U", "I", "S", "D", "F", "G", "J", "L", "Z", "V",
        //extra letters
        "S..", "O..", "A..", "U..", "N~", "O'", "I''", "E''", "E.", "N"
        };

        private string[] typeOfAnim =
        {
            //empty letter
        string.Empty,
        //rus letters   
        "U", "N", "V", "U", "N", "S", "V", "S", "N", "U", "V",
        "S", "N", "V", "U", "S", "N", "V", "U", "N", "S", "U", 
        "V", "N", "U", "N", "V", "U", "V", "S", "V", "S", "N",
        //eng letters   
        "U", "N", "V", "U", "N", "S", "V", "S", "V", "U", "V", "S", "N", "V",
        //extra letters   
        "U", "S", "N", "V", "U", "N", "V", "S", "S", "V"
        };
        
        
        void StartClip(GameObject target, string clipName, float speed, WrapMode wrapMode)
        {
            Anim.PlayWithSound(out sound, target, clipName, speed, false, wrapMode, Volume.Value, null, true);

            if(anotherSound.Value)
            {
                // The parent name is reduced to a table key. "Letter_" is removed when present;
                // otherwise "(Clone)" is removed when the name contains "Clone". Only one of the
                // two is ever stripped.
                string AnimsGroup = Fsm.GetOwnerDefaultTarget(letter).transform.parent.name;
                var effectsNumber = 0;

                if(AnimsGroup.Contains("Letter_"))
                    AnimsGroup = AnimsGroup.Replace("Letter_", string.Empty);
                else if(AnimsGroup.Contains("Clone"))
                    AnimsGroup = AnimsGroup.Replace("(Clone)", string.Empty);

                // The first match wins, and setting i to the table length ends the loop. Example:
                // parent "Letter_ZH" becomes "ZH", index 8, folder "S". With no match
                // effectsNumber stays 0, whose empty folder gives the path "Sounds/anim//" plus
                // the clip name.
                for(var i = 0; i < letters.Length; i++)
                {
                    if(AnimsGroup == letters[i])
                    {
                        effectsNumber = i;
                        i = letters.Length;
                    }
                }
                
                // The extra sound plays only while fewer than maxAudSource sounds are counted.
                // When its clip loads it replaces sound, so OnExit's fade acts on it rather than
                // on the sound from Anim.PlayWithSound.
                if(AudioController.SoundsCount < maxAudSource.Value)
                {
                    AnimsGroup = "Sounds/anim/" + typeOfAnim[effectsNumber] + "/" + animName.Value;

                    var clip = Resources.Load(AnimsGroup) as AudioClip;
                    if(clip != null)
                        sound = ScenarioUtils.PlaySound(clip, Volume.Value, speed, false, wrapMode == WrapMode.Loop);
                }
            }
            else
            {
                // Without an extra sound, a count above maxAudSource fades the sound just started.
                if(AudioController.SoundsCount > maxAudSource.Value)
                    if(sound)
                        sound.Fade(0.001f, -1f);
            }
            // OnUpdate needs this mark before it treats an idle component as the end of the clip.
            animstarted = true;
        }

        public override void OnEnter()
        {
            animstarted = false;
            // OnUpdate flips NeedToWaitForEndPrevAnim after a deferred start. OnExit writes this
            // saved value back so that the next entry waits again.
            storeNeedToWait = NeedToWaitForEndPrevAnim.Value;
            DoPlayAnimation();
        }

        void DoPlayAnimation()
        {
            go = Fsm.GetOwnerDefaultTarget(gameObject);

            var animator = go.GetComponent<Animator>();
            var animation = go.GetComponent<Animation>();

            // With neither an Animator nor an Animation component the method returns without
            // Finish. The action then stays active until the state exits.
            if (animator == null && animation == null)
                return;

            if (go == null || string.IsNullOrEmpty(animName.Value))
            {
                Finish();
                return;
            }
            if (string.IsNullOrEmpty(animName.Value))
            {
                LogWarning("Missing animName!");
                Finish();
                return;
            }
            if (go.GetComponent<Animation>() == null)
            {
                LogWarning("Missing animation component!");
                Finish();
                return;
            }
            go.GetComponent<Animation>().wrapMode = WrapMode.Once;
            anim = go.GetComponent<Animation>()[animName.Value];
            if (anim == null)
            {
                LogWarning("Missing animation: " + animName.Value);
                Finish();
                return;
            }
            var wrapmod = LoopMode.Value ? WrapMode.Loop : WrapMode.Once;
            // When the wait flag is set and the component is busy, nothing starts here and
            // OnUpdate starts the clip later.
            if (!NeedToWaitForEndPrevAnim.Value || !go.GetComponent<Animation>().isPlaying)
            {
                StartClip(go, animName.Value, Speed.Value, wrapmod);

                prevAnimtTime = anim.time / Mathf.Abs(Speed.Value);
                Fsm.Event(StartedEvent);
                // The action finishes at once only when neither event is assigned; otherwise it
                // stays active for OnUpdate.
                if (StartedEvent == null && finishEvent == null)
                    Finish();
            }
        }

        public override void OnUpdate()
        {
            if (go == null || anim == null)
                return;
            // finishEvent goes out every frame once the component is idle after a start. Finish is
            // never called here.
            if (go.GetComponent<Animation>() != null && !go.GetComponent<Animation>().isPlaying && animstarted)
            {
                Fsm.Event(finishEvent);
                return;
            }
            // This deferred start is reached while animstarted is still false, so the check above
            // cannot fire first. Flipping the flag makes it run only once.
            if (NeedToWaitForEndPrevAnim.Value && !go.GetComponent<Animation>().isPlaying)
            {
                var wrapmod = LoopMode.Value ? WrapMode.Loop : WrapMode.Once;
                StartClip(go, animName.Value, Speed.Value, wrapmod);
                NeedToWaitForEndPrevAnim.Value = !NeedToWaitForEndPrevAnim.Value;
                prevAnimtTime = anim.time / Mathf.Abs(Speed.Value);
                Fsm.Event(StartedEvent);
            }


        }

        public override void OnExit()
        {
            NeedToWaitForEndPrevAnim.Value = storeNeedToWait;
            if (stopOnExit)
            {
                StopAnimation();
            }
            if (LoopMode.Value)
            {
                if(sound != null)
                    sound.Fade(0.001f, -1f);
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
