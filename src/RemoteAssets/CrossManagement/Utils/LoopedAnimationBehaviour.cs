/*
 * Runs the idle animation loop of a banner. When the delayed callback set up in Start fires, it
 * does one of two things. With no backgroundAnimationAction, it starts a coroutine that queues the
 * "background" clip again and again, with random pauses. Otherwise it calls that action once.
 * _playingBackground stops either path from starting twice. StopLoopedPayBack rewinds the clip and
 * ends the coroutines, and RestartLoopedPayBack stops and then starts again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace RemoteAssets.CrossManagement.Utils
{
    public class LoopedAnimationBehaviour : MonoBehaviour {
        public const string backgroundClipName = "background";

        public System.Action backgroundAnimationAction
        {
            get{
                return _backgroundAnimationAction;
            }
            set{
                _backgroundAnimationAction = value;
            }
        }

        private Animation _animation;
        private System.Action _backgroundAnimationAction;
        private bool _playingBackground;

        public Animation Animation{
            get{
                return _animation;
            }
        }

        public void StopLoopedPayBack()
        {
            if (_playingBackground)
            {
                // The clip jumps to its end before Stop and is then reset to 0, which leaves it
                // rewound for the next play.
                _animation[backgroundClipName].normalizedTime = 1f;
                _animation.Stop();
                _playingBackground = false;
                // This ends the endless clip coroutine. It also cancels the start delay from Start
                // if that delay has not fired yet.
                StopAllCoroutines();
                _animation[backgroundClipName].normalizedTime = 0;
            }            
        }
        public void RestartLoopedPayBack()
        {
            StopLoopedPayBack();
            ToggleDefaultLoopedPlayback();
        }

        void Start()
        {
            // The Animation must be on the first child. GetChild(0) throws when there is no child.
            _animation = transform.GetChild(0).GetComponent<Animation>();
            var wait = MgCoroutineHelper.WaitThenCallback(5, () => {
                ToggleDefaultLoopedPlayback();
            });
            StartCoroutine(wait);
        }

        void ToggleDefaultLoopedPlayback()
        {
            if (_playingBackground)
                return;

            // An assigned action replaces the built-in loop and is called once. The flag then
            // stays true until StopLoopedPayBack.
            bool playDefault = _backgroundAnimationAction == null;
            if (playDefault)
            {
                var bgClip = _animation.GetClip(backgroundClipName);
                // The flag is set inside the coroutine. StartCoroutine runs it up to its first
                // yield, so the flag is already true when this call returns.
                StartCoroutine(PlayBackgoundClipContinious(bgClip.length));
            }
            else
            {
                _playingBackground = true;
                _backgroundAnimationAction();
            }
        }

        /// <summary>
        /// Plays backgound clip + random delay
        /// </summary>
        /// <param name="minDelay">Minimum delay</param>
        /// <returns></returns>
        IEnumerator PlayBackgoundClipContinious(float minDelay)
        {
            if (_playingBackground)
                yield break;
            _playingBackground = true;

            // For a 4-second clip, each pause is a random value from 6 to 9 seconds. PlayQueued
            // then adds the clip after whatever is playing.
            float delayFloor = minDelay + 2;
            float delayCeil = delayFloor + 3;

            while(true)
            {
                yield return new WaitForSeconds(Random.Range(delayFloor, delayCeil));
                _animation.PlayQueued(backgroundClipName);
            }
        }        
    }
}
