/*
 * Moves the owner in a straight line to a target point at speed units per second, then snaps to it
 * and sends finishEv. The target y always comes from the camera's lower edge plus part of the
 * object's height. The target x and z come from variables.
 */
using System;
using UnityEngine;
using Assets.Scripts.Lornetra;

namespace HutongGames.PlayMaker.Actions
{
	
	[ActionCategory("Monster_Transform")]
	public class MoveToPosBySpeed : FsmStateAction
	{
		
		[RequiredField]
		public FsmOwnerDefault gameObject;
		public FsmFloat xPos;
		public FsmFloat yPos;
		public FsmFloat zPos;

		public FsmBool isKlyaksa = true;

		public FsmFloat speed;
		
		private Vector3 _startPos;
		private Vector3 _pos;
		
		public FsmEvent finishEv;
		
		GameObject _currentBlob;
		private float _t;
		private float _time;

		private float _yPos;
		
	
		/// <summary>
		/// Plain vector length, the same as Vector3.magnitude.
		/// </summary>
		public float Range(Vector3 A) {
			return Mathf.Sqrt(A.x*A.x + A.y*A.y + A.z*A.z);
		}
		
		public override void OnEnter()
		{
			_currentBlob = Fsm.GetOwnerDefaultTarget (gameObject);
			_pos = _currentBlob.transform.position;

			// With an orthographic size of 384 and a y extent of 100, true gives −384+50 = −334
			// and false gives about −384+14.3 = −369.7.
			_yPos = isKlyaksa.Value == false ? -Camera.main.orthographicSize + GetBoundsSize.Instance.GetBounds (_currentBlob.transform).extents.y / 7f : -Camera.main.orthographicSize +
							GetBoundsSize.Instance.GetBounds (_currentBlob.transform).extents.y / 2f;

			// Zero means "keep the current coordinate", so an exact target of 0 cannot be
			// requested this way.
			if(xPos.Value != 0)
			{
				_pos.x = xPos.Value;
			}
			if(_yPos != 0)
			{
				_pos.y = _yPos;
			}
			if(zPos.Value != 0)
			{
				_pos.z = zPos.Value;
			}
			
			_startPos = _currentBlob.transform.position;
				
			// Travel time is distance over speed; for example, 300 units at 150 per second takes 2
			// seconds.
			_time = Range(_pos-_startPos)/speed.Value;
			_t = 0;
			
			
		}
		
		
		
		
		public override void OnUpdate()
		{
			_t += Time.deltaTime;
			
			_currentBlob.transform.position = _startPos + _t/_time*(_pos - _startPos);
			
			if(_t > _time)
			{
				_currentBlob.transform.position = _pos;
				
				Fsm.Event(finishEv);
			}
			
			
		}
		
		
	}
}
