/*
 * PlayMaker action that spawns a bubble carrying a 3D letter for a bubble mini-game. On first
 * entry, it caches the camera half-size and always picks the needed letter. Later entries pick the
 * needed letter or a different random letter, using rightCounter and wrongCounter to cap runs of
 * either kind at two. The chosen letter goes into currentLetter, and GameObjectInstatiate loads
 * its prefab. The bubble is then placed at a start point chosen by flightType, and the letter is
 * parented inside the bubble. The action finishes in the same frame.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Lornetra_GetLetter")]
    public class GetLetter : FsmStateAction
    {
        /// <summary>
        /// Set to false after the first spawn, so the camera is read and the forced right letter is
        /// chosen only once per reset of this variable.
        /// </summary>
        public FsmBool isFirstEntry = true;
        public FsmGameObject lettersPrefab;
        public FsmGameObject bubbleGo;
        public FsmGameObject parentBubbleGo;
        public FsmGameObject cloud;
        public FsmInt neededLetterNum;
        public FsmInt rightCounter;
        public FsmInt wrongCounter;
        public FsmString currentLetter;
        public FsmInt flightType;

        /// <summary>
        /// Prefab asset loaded from Resources; it is not an instance.
        /// </summary>
        private GameObject _currentLetterGo;
        /// <summary>
        /// Kept between calls, so a flightType outside 1 to 4 reuses the previous start point
        /// (Vector3.zero before any spawn).
        /// </summary>
        private Vector3 _currentPosition;
        private float _zPos;
        private float _yPos;
        private float _xPos;
        private int _randomIndex;
        /// <summary>
        /// Half-width in world units: the orthographic size times the aspect ratio. It is filled
        /// only on first entry.
        /// </summary>
        private float _cameraWidth;
        /// <summary>
        /// Orthographic size, which is half the view height.
        /// </summary>
        private float _cameraHeight;

        /// <summary>
        /// Z depths; Random.Range picks between -1500 and -4500.
        /// </summary>
        private const int zPosRangeStart = -1500;
        private const int zPosRangeEnd = -4500;
        private const float minPosY = -800;
        private const float maxPosY = 400;
        /// <summary>
        /// Largest number of the same kind of letter in a row.
        /// </summary>
        private const int maxCount = 2;

        private readonly Vector3 _letterScale = new Vector3(0.6f, 0.6f, 1f);
        private readonly Vector3 _bubbleScale = new Vector3(0.66f, 0.66f, 0.01f);

        public override void OnEnter()
        {
            LetterInitialize();
            this.Finish();
        }

        private void LetterInitialize()
        {
            if (isFirstEntry.Value)
            {
                _cameraHeight = Camera.main.orthographicSize;
                _cameraWidth = _cameraHeight * Camera.main.aspect;
                GetRightLetter();
                GameObjectInstatiate();
                isFirstEntry.Value = false;
                return;
            }

            // Worked example: after two right letters, rightCounter is 2, so a wrong letter is
            // forced and rightCounter resets to 0. Otherwise a wrong letter is chosen with
            // probability 0.6.
            if (rightCounter.Value == maxCount)
            {
                GetWrongLetter();
            }
            else if (wrongCounter.Value == maxCount)
            {
                GetRightLetter();
            }
            else if (UnityEngine.Random.value < 0.6f)
            {
                GetWrongLetter();
            }
            else
            {
                GetRightLetter();
            }

            GameObjectInstatiate();
        }

        private void GetRightLetter()
        {
            // Picking the needed letter extends the run of right letters and ends any run of wrong
            // ones.
            currentLetter.Value = global::Alphabets.instance.getLetter(neededLetterNum.Value);
            rightCounter.Value += 1;
            wrongCounter.Value = 0;
        }

        /// <summary>
        /// Needs an alphabet with at least one letter besides the needed one; otherwise the loop
        /// never ends.
        /// </summary>
        private void GetWrongLetter()
        {
            do
            {
                // The int overload excludes the upper bound, so the index is in 1 to
                // AlphabetLength.
                _randomIndex = UnityEngine.Random.Range(1, global::Alphabets.instance.AlphabetLength + 1);
            } while (_randomIndex == neededLetterNum.Value);

            currentLetter.Value = global::Alphabets.instance.getLetter(_randomIndex);
            wrongCounter.Value += 1;
            rightCounter.Value = 0;
        }

        private void GameObjectInstatiate()
        {
            // Counters have already been updated at this point. If no prefab exists for the
            // letter, nothing is spawned but the pick still counts toward the run.
            _currentLetterGo = Resources.Load<GameObject>("PREFABS/MiniGames/BubblesGame/3DLetters/" + currentLetter.Value);

            if (_currentLetterGo != null)
            {
                do
                {
                    // Both bounds are int constants, so the int overload is used and the result is
                    // whole. The loop therefore keeps only multiples of 20: -2340 passes, -2345 is
                    // retried.
                    _zPos = UnityEngine.Random.Range(zPosRangeStart, zPosRangeEnd);
                } while (Math.Abs(_zPos % 20) > 0.5f);

                if (flightType.Value == 1)
                {
                    // Type 1 starts 200 units beyond the right edge at a random height; minPosY is
                    // a float, so the float overload is used.
                    _currentPosition = new Vector3(_cameraWidth + 200, UnityEngine.Random.Range(minPosY, maxPosY), _zPos);
                }
                else if (flightType.Value == 2)
                {
                    // Type 2 starts beyond the right edge, between 250 above the bottom and 100
                    // below center.
                    _currentPosition = new Vector3(_cameraWidth + 200, UnityEngine.Random.Range(-_cameraHeight + 250, -100), _zPos);
                }
                else if (flightType.Value == 3)
                {
                    _currentPosition = new Vector3(cloud.Value.transform.position.x, cloud.Value.transform.position.y, _zPos);
                }
                else if(flightType.Value == 4)
                {
                    // Type 4 starts 300 beyond the left edge, halfway up the upper half.
                    _currentPosition = new Vector3(-_cameraWidth - 300, _cameraHeight / 2, _zPos);
                }

                GameObject bubble = GameObject.Instantiate<GameObject>(bubbleGo.Value, _currentPosition, Quaternion.identity);
                bubble.transform.localScale = _bubbleScale;
                bubble.transform.parent = parentBubbleGo.Value.transform;

                GameObject letter = GameObject.Instantiate<GameObject>(_currentLetterGo);
                letter.transform.localScale = _letterScale;
                // Requires the bubble prefab to have a first child with at least four children;
                // the letter goes under child 3 of that child.
                letter.transform.parent = bubble.transform.GetChild(0).GetChild(3);
                letter.transform.localPosition = new Vector3(0, 0, -10f);
            }
        }
    }
}
