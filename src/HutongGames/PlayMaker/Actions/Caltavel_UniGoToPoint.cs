/*
 * Drags the owner toward the latest touch or mouse point at a constant speed, keeping the target
 * inside borders built from the camera size and the object's bounds. OnEnter must run
 * InitializeParams before GetScreenBorders, because the borders use the camera extents it stores.
 * Each frame FollowMouse reads input into _newPos, lets a non-zero neededPosition override it,
 * drops targets in the two top corner zones, clamps the rest and steps toward them. The target
 * persists between frames, so the object keeps moving after input stops.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Lornetra;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Caltavel_UniAction")]
	public class Caltavel_UniGoToPoint : FsmStateAction
	{
		public FsmOwnerDefault gameObject;

		public FsmBool freezeX;

		public FsmBool freezeY;

		public FsmFloat freezeZPos;

		public FsmFloat spd;

		public FsmFloat minDistanceToPoint;

		public FsmVector3 storeDeltaV3Value;

		public FsmEvent neededEvent;

		public FsmEventTarget neededTargetEvent;

		public FsmVector3 neededPosition;

		private GameObject _currentGo;

		private Transform _transform;

		private Vector2 _leftBottomBorder;

		private Vector2 _leftTopBorder;

		private Vector3 _deltaPos;

		private Vector3 _newPos;

		private Vector3 _oldPos;

		private float _zPos;

		private float _cameraWidth;

		private float _cameraHeight;

		public override void OnEnter()
		{
			InitializeParams();
			GetScreenBorders();
		}

		public override void OnUpdate()
		{
			FollowMouse();
		}

		private void InitializeParams()
		{
			_currentGo = base.Fsm.GetOwnerDefaultTarget(gameObject);
			_transform = _currentGo.transform;
			// A freezeZPos of 0 means keep the object's current z, so z 0 cannot be forced this
			// way.
			_zPos = ((Math.Abs(freezeZPos.Value) > 0f) ? freezeZPos.Value : _transform.position.z);
			_oldPos = _transform.position;
			_newPos = _oldPos;
			_cameraHeight = Camera.main.orthographicSize;
			// Orthographic size is half the view height, so this is half the width; size 768 at
			// aspect 1.5 gives 1152.
			_cameraWidth = Camera.main.aspect * _cameraHeight;
		}

		private void FollowMouse()
		{
			GetTouchPosition();
			// A zero vector counts as no override.
			if (neededPosition.Value != Vector3.zero)
			{
				_newPos = neededPosition.Value;
			}
			// These values are compared to world coordinates around the origin, not to the camera
			// position. Half-extents of 1152 by 768 give corner zones past x ±852 with y above
			// 468, and targets there skip the whole move.
			float cornerX = _cameraWidth - 300f;
			float cornerY = _cameraHeight - 300f;
			if ((!(_newPos.x < 0f - cornerX) || !(_newPos.y > cornerY)) && (!(_newPos.x > cornerX) || !(_newPos.y > cornerY)))
			{
				// The target is held inside the borders before the step toward it is computed.
				IsOutside();
				_oldPos = _transform.position;
				_deltaPos = _newPos - _oldPos;
				if (freezeX.Value)
				{
					_deltaPos.x = 0f;
				}
				if (freezeY.Value)
				{
					_deltaPos.y = 0f;
				}
				_deltaPos.z = 0f;
				MoveToNewPos();
			}
		}

		private void GetTouchPosition()
		{
			// Touch wins over the mouse, and each frame with input also fires neededEvent.
			if (Input.touchCount >= 1)
			{
				_newPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
				SendEvent();
			}
			else if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))
			{
				_newPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				SendEvent();
			}
		}

		private void IsOutside()
		{
			// x is clamped symmetrically to ±_leftBottomBorder.x and y between the bottom and top
			// borders; the clamped value stays in _newPos.
			if (_newPos.x > _leftBottomBorder.x)
			{
				_newPos.x = _leftBottomBorder.x;
			}
			if (_newPos.x < 0f - _leftBottomBorder.x)
			{
				_newPos.x = 0f - _leftBottomBorder.x;
			}
			if (_newPos.y > _leftTopBorder.y)
			{
				_newPos.y = _leftTopBorder.y;
			}
			if (_newPos.y < _leftBottomBorder.y)
			{
				_newPos.y = _leftBottomBorder.y;
			}
		}

		private void MoveToNewPos()
		{
			// Movement stops within minDistanceToPoint, and storeDeltaV3Value then keeps the last
			// step.
			if (Mathf.Abs(_deltaPos.magnitude) > minDistanceToPoint.Value)
			{
				// The delta is normalised and scaled to spd units per second, so spd 600 at 0.02 s
				// moves 12 units this frame.
				_deltaPos = (_deltaPos / Mathf.Abs(_deltaPos.magnitude) * spd.Value) * Time.deltaTime;
				Vector3 position = _transform.position + _deltaPos;
				position.z = _zPos;
				_transform.position = position;
				storeDeltaV3Value.Value = _deltaPos;
			}
		}

		private void GetScreenBorders()
		{
			Bounds bounds = GetBoundsSize.Instance.GetBounds(_currentGo.transform);
			// With "(Clone)" removed, instantiated copies use the same border settings as their
			// base name.
			string baseName = _currentGo.name.Replace("(Clone)", string.Empty);
			if (baseName != null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9)
				{
					{ "YAHTA", 0 },
					{ "MASHINKA", 1 },
					{ "EZZ", 2 },
					{ "DINOZAVR", 3 },
					{ "CHEREPAHA", 4 },
					{ "PODJOMNIY_KRAN", 5 },
					{ "GRUZOVIK", 6 },
					{ "INDYK", 7 },
					{ "ELEPHANT", 8 }
				};
				int value;
				if (dictionary.TryGetValue(baseName, out value))
				{
					// Each listed name sets its own top and bottom inset as a multiple or fraction
					// of the bounds' half-height, while x is always the camera half-width minus
					// the object's half-width.
					switch (value)
					{
					default:
						return;
					case 0:
					{
						// For example, camera half-height 768 with extents.y 100 gives a top of
						// 568 and a bottom of -668.
						_leftTopBorder = new Vector2(_cameraWidth - bounds.extents.x, _cameraHeight - bounds.extents.y * 2f);
						_leftBottomBorder = new Vector2(_cameraWidth - bounds.extents.x, (0f - _cameraHeight) + 100f);
						return;
					}
					case 1:
					{
						_leftTopBorder = new Vector2(_cameraWidth - bounds.extents.x, _cameraHeight - bounds.extents.y * 1.6f);
						_leftBottomBorder = new Vector2(_cameraWidth - bounds.extents.x, (0f - _cameraHeight) + bounds.extents.y / 1.5f);
						return;
					}
					case 2:
					{
						_leftTopBorder = new Vector2(_cameraWidth - bounds.extents.x, _cameraHeight - bounds.extents.y / 2f);
						_leftBottomBorder = new Vector2(_cameraWidth - bounds.extents.x, (0f - _cameraHeight) + bounds.extents.y * 2f);
						return;
					}
					case 3:
					{
						_leftTopBorder = new Vector2(_cameraWidth - bounds.extents.x, _cameraHeight - bounds.extents.y * 1.5f);
						_leftBottomBorder = new Vector2(_cameraWidth - bounds.extents.x, (0f - _cameraHeight) + bounds.extents.y);
						return;
					}
					case 4:
					{
						_leftTopBorder = new Vector2(_cameraWidth - bounds.extents.x, _cameraHeight - bounds.extents.y * 1.6f);
						_leftBottomBorder = new Vector2(_cameraWidth - bounds.extents.x, (0f - _cameraHeight) + bounds.extents.y / 1.2f);
						return;
					}
					case 5:
					{
						_leftTopBorder = new Vector2(_cameraWidth - bounds.extents.x, _cameraHeight - bounds.extents.y * 1.65f);
						_leftBottomBorder = new Vector2(_cameraWidth - bounds.extents.x, (0f - _cameraHeight) + bounds.extents.y / 1.4f);
						return;
					}
					case 6:
					{
						_leftTopBorder = new Vector2(_cameraWidth - bounds.extents.x, _cameraHeight - bounds.extents.y * 1.65f);
						_leftBottomBorder = new Vector2(_cameraWidth - bounds.extents.x, (0f - _cameraHeight) + bounds.extents.y / 1.4f);
						return;
					}
					case 7:
					{
						_leftTopBorder = new Vector2(_cameraWidth - bounds.extents.x, _cameraHeight - bounds.extents.y * 1.4f);
						_leftBottomBorder = new Vector2(_cameraWidth - bounds.extents.x, (0f - _cameraHeight) + bounds.extents.y);
						return;
					}
					case 8:
					{
						_leftTopBorder = new Vector2(_cameraWidth - bounds.extents.x, _cameraHeight - bounds.extents.y * 1.6f);
						_leftBottomBorder = new Vector2(_cameraWidth - bounds.extents.x, (0f - _cameraHeight) + bounds.extents.y / 1.35f);
						return;
					}
					}
				}
			}
			// Names not in the table are inset by one extent from each edge.
			_leftTopBorder = new Vector2(_cameraWidth - bounds.extents.x, _cameraHeight - bounds.extents.y);
			_leftBottomBorder = new Vector2(_cameraWidth - bounds.extents.x, (0f - _cameraHeight) + bounds.extents.y);
		}

		private void SendEvent()
		{
			Fsm.Event(neededTargetEvent, neededEvent);
		}
	}
}
