/*
 * Sets up a hint motion for the owner along one axis and marks one matching letter with a hint
 * prefab. OnEnter reads the visible half-sizes with a 150-unit margin, then CalculatePositions
 * writes firstPoint, secondPoint and centerPoint, then InstantiateHintOnLetter picks a letter at
 * random. isOneValue reports whether secondPoint was set to the center because the owner sits near
 * an edge.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Lornetra.PMScripts.LastLevel
{
	public class GetParamsHendHelp : HutongGames.PlayMaker.FsmStateAction
	{
		public HutongGames.PlayMaker.FsmOwnerDefault owner;
		public HutongGames.PlayMaker.FsmVector3 firstPoint;
        public HutongGames.PlayMaker.FsmVector3 secondPoint;
        public HutongGames.PlayMaker.FsmVector3 centerPoint;
        public HutongGames.PlayMaker.FsmGameObject lettersParent;
        public HutongGames.PlayMaker.FsmString letter;
        public HutongGames.PlayMaker.FsmBool isVerticalMovement;
        public HutongGames.PlayMaker.FsmBool isOneValue;

        private GameObject _hendGo;
		private float _screenWidth;
		private float _screenHeight;
        private List<GameObject> _lettersList = new List<GameObject>();

        public override void OnEnter()
		{
			_hendGo = Fsm.GetOwnerDefaultTarget(owner);
			// The width is derived from the already reduced height and then reduced again:
			// orthographicSize 768 and aspect 1.5 give height 618 and width 777.
			_screenHeight = Camera.main.orthographicSize - 150;
			_screenWidth = Camera.main.aspect * _screenHeight - 150;

            CalculatePositions();
            InstantiateHintOnLetter();

            Finish();
		}

        private void CalculatePositions()
        {
            Vector3 hendPos = _hendGo.transform.position;
            float zPos = hendPos.z;

            if (isVerticalMovement.Value)
            {
                float xPos = hendPos.x;
                centerPoint.Value = new Vector3(xPos, 0, zPos);

                // Near the top edge the first point jumps down by 1.5 half-heights and the second
                // is the center; with height 618 and y 300, 650 exceeds 618, so firstPoint.y is
                // 300 - 927 = -627.
                if (hendPos.y + 350 > _screenHeight)
                {
                    firstPoint.Value = new Vector3(xPos, hendPos.y - _screenHeight * 1.5f, zPos);
                    secondPoint.Value = centerPoint.Value;
                    isOneValue.Value = true;
                }
                else if (hendPos.y - 450 < -_screenHeight)
                {
                    firstPoint.Value = new Vector3(xPos, hendPos.y + _screenHeight * 1.5f, zPos);
                    secondPoint.Value = centerPoint.Value;
                    isOneValue.Value = true;
                }
                else
                {
                    // Away from both edges the points sit 350 above and 800 below the owner.
                    firstPoint.Value = new Vector3(xPos, hendPos.y + 350, zPos);
                    secondPoint.Value = new Vector3(xPos, hendPos.y - 800, zPos);
                    isOneValue.Value = false;
                }
            }
            else
            {
                float yPos = hendPos.y;
                centerPoint.Value = new Vector3(0, yPos, zPos);

                // The horizontal case mirrors the vertical one, using x, the reduced width and a
                // center at x 0.
                if (hendPos.x + 350 > _screenWidth)
                {
                    firstPoint.Value = new Vector3(hendPos.x - _screenWidth * 1.5f, yPos, zPos);
                    secondPoint.Value = centerPoint.Value;
                    isOneValue.Value = true;
                }
                else if (hendPos.x - 450 < -_screenWidth)
                {
                    firstPoint.Value = new Vector3(hendPos.x + _screenWidth * 1.5f, yPos, zPos);
                    secondPoint.Value = centerPoint.Value;
                    isOneValue.Value = true;
                }
                else
                {
                    firstPoint.Value = new Vector3(hendPos.x + 350, yPos, zPos);
                    secondPoint.Value = new Vector3(hendPos.x - 800, yPos, zPos);
                    isOneValue.Value = false;
                }
            }
        }

        /// <summary>
        /// Refills _lettersList with the direct children of lettersParent named after the letter
        /// plus the "(Clone)" suffix that Instantiate adds; deeper descendants are not searched.
        /// </summary>
        private void GetCorrectLetter()
        {
            _lettersList.Clear();
            foreach (Transform child in lettersParent.Value.transform)
            {
                if (child.name == letter.Value + "(Clone)")
                {
                    _lettersList.Add(child.gameObject);
                }
            }
        }

        private void InstantiateHintOnLetter()
        {
            GetCorrectLetter();
            // The integer Random.Range excludes its upper bound, so the index falls in 0 to
            // Count-1; with an empty list it returns 0, and the Count check stops the indexing.
            int randomIndex = Random.Range(0, _lettersList.Count);

            if(randomIndex == -1 || _lettersList.Count == 0)
            {
                return;
            }

            GameObject neededLetterGo = _lettersList[randomIndex];
            // Renaming drops the "(Clone)" suffix, so later runs no longer match this letter.
            neededLetterGo.name = letter.Value + "_Hinted";
            GameObject NeededLetterHint = Resources.Load("PREFABS/MiniGames/SwimCatchGame/AdditionalObjects/NeededLetterHint") as GameObject;
            NeededLetterHint = Object.Instantiate(NeededLetterHint, Vector3.zero, Quaternion.identity);
            NeededLetterHint.transform.parent = neededLetterGo.transform;
            NeededLetterHint.transform.localPosition = Vector3.zero;
        }
	}
}
