/*
 * PlayMaker action that shows or hides a flag while a horizontal swiper is at rest, depending on
 * whether the centered letter has been drawn. It subscribes to language changes on entry and
 * unsubscribes on exit; the two must stay paired so the handler does not outlive the state.
 * OnUpdate runs every frame, because OnEnter never calls Finish. It compares the swiper's x with
 * the previous frame to detect when the swiper stops. On the first still frame aligned to an item,
 * it reads the drawn flag and sends inEvent or outEvent, and only when the shown state actually
 * changes. Flag colliders are turned off while the swiper moves and back on once it rests.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace Assets.Scripts.Lornetra
{
    [ActionCategory("Misc")]
    public class FlagsAnimController : FsmStateAction
    {
        public FsmGameObject[] flags;
        public FsmGameObject centerCharacterControl;
        public FsmGameObject swiperObject;

        public FsmEvent outEvent;
        public FsmEvent inEvent;

        private GameObject _ownerGO;

        /// <summary>
        /// Name of the last checked letter with "(Clone)" stripped; non-empty once a letter has
        /// been checked.
        /// </summary>
        private string _currentLetter;
        private bool _isFlagShowed;
        private bool _isPainted;
        private float _xPos;
        private float _lastXPos;
        /// <summary>
        /// Starts true so that the first still, aligned frame triggers a check.
        /// </summary>
        private bool _isMoving = true;

        public override void OnEnter()
        {
            GlobalSingletonBehaviour<AppState>.instance.AppLanguageChanged += OnLangugageChanged;
        }

        public override void OnExit()
        {
            GlobalSingletonBehaviour<AppState>.instance.AppLanguageChanged -= OnLangugageChanged;
        }

        public override void OnUpdate()
        {
            float itemWidth = swiperObject.Value.GetComponent<HScrollProxyWidget>().settings.itemWidth;
            _xPos = swiperObject.Value.transform.localPosition.x;

            // Worked example with itemWidth 500: a still x of -1000 gives -1000 % 500 = 0, so a
            // check runs. A still x of -1003.4 truncates to -1003 and gives -3, so no check runs
            // and _isMoving stays true.
            if (_xPos == _lastXPos)
            {
                if ((int)_xPos % itemWidth == 0 && _isMoving)
                {
                    CheckIsPainted();
                    SendEvent(_isPainted);
                    // Clearing the flag makes the check run once per stop; any x change sets it
                    // again.
                    _isMoving = false;
                }
            }
            else
            {
                _isMoving = true;
            }

            _lastXPos = _xPos;

            if (_isMoving)
                IsEnableFlagsCollider(false);
            else
                IsEnableFlagsCollider(true);
        }

        /// <summary>
        /// Sends an event only on a change, so repeated checks with the same result do not replay
        /// the flag animation.
        /// </summary>
        private void SendEvent(bool isPainted)
        {
            if (_isPainted)
            {
                if (!_isFlagShowed)
                {
                    _isFlagShowed = true;
                    Fsm.Event(inEvent);
                }
            }
            else
            {
                if(_isFlagShowed == true)
                {
                    _isFlagShowed = false;
                    Fsm.Event(outEvent);
                }
            }
        }

        private void CheckIsPainted()
        {
            // Reset on every call, so the distance test below passes for any letter whose XY
            // distance from the world origin is under 99999.
            var minDistFromScreenCenter = 99999f;

            var recipientTransform = centerCharacterControl.Value.transform.GetChild(0);

            var dist = Vector3.zero - recipientTransform.position;
            dist.z = 0;

            if (dist.magnitude < minDistFromScreenCenter)
            {
                minDistFromScreenCenter = dist.magnitude;
                // Promo items are never treated as drawn, so a flag already shown is hidden.
                if (recipientTransform.name.Contains("_Promo"))
                {
                    _isPainted = false;
                    return;
                }
                
                _currentLetter = centerCharacterControl.Value.transform.GetChild(0).name.Replace("(Clone)", string.Empty);

                _isPainted = IsDrawed(_currentLetter);
            } 
        }

        private void IsEnableFlagsCollider(bool isEnable)
        {
            foreach (var flag in flags)
            {
                flag.Value.GetComponent<BoxCollider>().enabled = isEnable;
            }
        }

        /// <summary>
        /// True only if PlayerPrefs holds 1 under "&lt;letter&gt;_&lt;language&gt;". For example,
        /// "A" in "en" reads key "A_en". A missing key counts as not drawn.
        /// </summary>
        private bool IsDrawed(string currentLetter)
        {
            var isDrawed = false;
            var currentLang = GlobalSingletonBehaviour<AppState>.instance.currentLangStr;
            var paramNameToPs = currentLetter + "_" + currentLang;

            if (PlayerPrefs.HasKey(paramNameToPs))
            {
                isDrawed = PlayerPrefs.GetInt(paramNameToPs, 0) == 1;
            }

            return isDrawed;
        }

        /// <summary>
        /// Marking the swiper as moving makes the next still frame recheck the drawn flag under the
        /// new language's key.
        /// </summary>
        private void OnLangugageChanged(LanguageChangedEventArgs args)
        {
            if (!string.IsNullOrEmpty(_currentLetter))
            {
                _isMoving = true;
            }
        }
    }
}
