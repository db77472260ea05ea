/*
 * Chooses start and end points for the owner to cross the screen horizontally, each beyond one
 * side at one of three heights, and stores them in storeStartPosition and storeEndPosition. The
 * side is random, but the FSM-shared counter globalSameStartDirection gains 1 for a start at
 * positive x and loses 1 for a start at negative x. When the counter reaches its limit, the chosen
 * move is taken back and replaced by the opposite one, so long runs from the same side are cut
 * off.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	public class LetterMovements : FsmStateAction
	{
		public FsmOwnerDefault owner;
		public FsmGameObject parentForBoxes;
		public FsmVector3 storeEndPosition;
		public FsmVector3 storeStartPosition;
		public FsmInt globalSameStartDirection;

		private GameObject _currentGameObject;
		private Bounds _onwnerBounds;
		private Bounds _boxesParentBounds;
		private float _screenWidth;
		private float _screenHeight;
		private float _topScreenHeight;
		private float _bottomScreenHeight;
		private float _middleScreenHeight;
		private int _leftRandomPosType;
		private int _rightRandomPosType;
		private bool _isLeftDirection;
		private int _zPos;

		public override void OnEnter()
		{
			ScreenSizeInitialize();
			Finish();
		}

		private void ScreenSizeInitialize()
		{
			_screenHeight = Camera.main.orthographicSize;
			// The half-width is widened by 25% here and by the owner's half-width below, so the
			// owner starts and ends fully outside the view.
			_screenWidth = Camera.main.aspect * _screenHeight * 1.25f;
			PositionsInitialize();
		}

		private void PositionsInitialize()
		{
			_currentGameObject = Fsm.GetOwnerDefaultTarget(owner);
			_onwnerBounds = Assets.Scripts.Lornetra.GetBoundsSize.Instance.GetBounds(_currentGameObject.transform);
			_boxesParentBounds = Assets.Scripts.Lornetra.GetBoundsSize.Instance.GetBounds(parentForBoxes.Value.transform);

			// Lanes: with half-height 768 and extents.y 100, top is 568, bottom is -598 and middle
			// is -15.
			_topScreenHeight = _screenHeight - _onwnerBounds.extents.y * 2f;
			_bottomScreenHeight = -_screenHeight + _onwnerBounds.extents.y * 1.7f;
			_middleScreenHeight = (_topScreenHeight + _bottomScreenHeight) / 2f;

			_screenWidth += _onwnerBounds.extents.x;

			// The integer Random.Range excludes its upper bound, so each lane type is 1, 2 or 3.
			_rightRandomPosType = UnityEngine.Random.Range(1, 4);
			_leftRandomPosType = UnityEngine.Random.Range(1, 4);

			// Repeats until _zPos is a multiple of 10.
			do
			{
				_zPos = UnityEngine.Random.Range(-500, -900);
			} while (Math.Abs(_zPos % 10) > 0.01f);

			if (UnityEngine.Random.value > .5f)
			{
				MoveLeftToRight();
				// A counter of 2 becomes 3 here, so it is taken back to 2 and the opposite move
				// leaves it at 1.
				if (globalSameStartDirection.Value >= 3)
				{
					globalSameStartDirection.Value -= 1;
					MoveRigthToLeft();
				}
			}
			else
			{
				MoveRigthToLeft();
				// A counter of 0 becomes -1 here, so it returns to 0 and the opposite move leaves
				// it at 1.
				if (globalSameStartDirection.Value <= -1)
				{
					globalSameStartDirection.Value += 1;
					MoveLeftToRight();
				}
			}
		}

        private void MoveLeftToRight()
        {
            globalSameStartDirection.Value += 1;

            TypeOfMovement(_leftRandomPosType, _screenWidth, storeStartPosition);
            TypeOfMovement(_rightRandomPosType, -_screenWidth, storeEndPosition);
            _isLeftDirection = true;
        }

        private void MoveRigthToLeft()
        {
            globalSameStartDirection.Value -= 1;

            TypeOfMovement(_rightRandomPosType, -_screenWidth, storeStartPosition);
            TypeOfMovement(_leftRandomPosType, _screenWidth, storeEndPosition);
            _isLeftDirection = false;
        }

        /// <summary>
        /// Type 1 picks the bottom lane, 2 the middle, and any other value the top.
        /// </summary>
        private void TypeOfMovement(int type, float xPos, FsmVector3 storeVector3)
        {
            if (type == 1)
            {
                storeVector3.Value = new Vector3(xPos, _bottomScreenHeight, _zPos);
            }
            else if (type == 2)
            {
                storeVector3.Value = new Vector3(xPos, _middleScreenHeight, _zPos);
            }
            else
            {
                storeVector3.Value = new Vector3(xPos, _topScreenHeight, _zPos);
            }
        }
	}
}
