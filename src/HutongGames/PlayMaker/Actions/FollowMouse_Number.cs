/*
 * Drags the owner object with the pointer. On entry it records the offset between the object and
 * the cursor and pins its depth at a fixed distance in front of the main camera; each frame it
 * places the object at the cursor plus that offset. Optionally it spins the object around the
 * cursor until it lines up with the camera's rotation. When a bucket object is set, coming within
 * CheckedDistanceToVedro of it fires ArrivedEvent; for letters without one, nearby matching
 * shadows are searched for after a delay. Releasing the mouse fires CustomMouseUpEvent, and OnExit
 * can restore the original depth and rotation.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// The most important class which is moving letter after the mouse
    /// </summary>
    [ActionCategory("Monster_Transform")]
    public class FollowMouse_Number : FsmStateAction
	{
		public FsmOwnerDefault gameObject;
      [RequiredField]
      public FsmGameObject cameraObj;
		//Defoult speec
      public FsmFloat speedRotate = 100;
      public FsmBool needRotateToZero = true;
      public FsmBool needToReturnByZ = false;
      public FsmFloat DistanceToCamera = 8000;
      public FsmEvent CustomMouseUpEvent;
      public FsmEvent ArrivedEvent;
      public FsmFloat CheckedDistanceToVedro;
      public FsmGameObject Vedro;
      public FsmVector3 offset ;
		//time while we will check to find nearest object
      public FsmFloat timeToWait = 3f;
		//Pics 
      public FsmBool isPers;
      public FsmBool isLetter;
      public FsmGameObject shadowsParent;
      public FsmGameObject goParents;
      public FsmGameObject shadowStore;
	  
      GameObject _owner;
      float _lastAngle;
      Camera _camera;
      Transform _transform;
      Vector3 _sideToRotate;
      float oldZPos;
      Vector3 deltaPos;

      public override void Reset()
      {
          gameObject = null;
          cameraObj = null;
      }

		//When start we finding all shadows 
      public override void OnEnter()
      {
          // The timer restarts so that each entry waits the full timeToWait again.
          _time = 0;
          if (isLetter.Value)
          {
              // Shadows are collected once per entry: every transform under shadowsParent named
              // "Shadow_" plus the goParents name from its eighth character on.
              FindShadows(shadowsParent.Value.transform, "Shadow_" + goParents.Value.name.Substring(7));
          }

          if (cameraObj.Value == null) return;
          _camera = cameraObj.Value.GetComponent<Camera>();

          _owner = Fsm.GetOwnerDefaultTarget(gameObject);
          if (_owner == null) return;

          _transform = _owner.transform;
          oldZPos = _transform.position.z;
          Vector3 userCoords = _camera.ScreenToWorldPoint(InputMT.mousePosition);
          // deltaPos keeps the grab point, so the object stays at the same x,y offset from the
          // cursor instead of snapping its pivot onto it.
          deltaPos.x = _transform.position.x - userCoords.x;
          deltaPos.y = _transform.position.y - userCoords.y;
          deltaPos.z = DistanceToCamera.Value;
          Vector3 rotation = _transform.rotation.eulerAngles;
          _sideToRotate = rotation.z > 180 ? Vector3.forward : Vector3.back;
          // _lastAngle is the starting angle to the main camera. OnUpdate watches it shrink to
          // detect when the object has turned past alignment.
          _lastAngle = Quaternion.Angle(_transform.rotation, Camera.main.transform.rotation);
          var fixedPosition = _transform.position;
          fixedPosition.z = UnityEngine.Camera.main.transform.position.z + DistanceToCamera.Value;
          _transform.position = fixedPosition;
      }
		
		//Float timer which check time from start
      float _time = 0;
    
		//List of shadows, which we will find
      List<Transform> _shadows = new List<Transform>();
		//Every Frame we are checking the distance to object
      public override void OnUpdate()
      {
          FollowMouse();

          if (needRotateToZero.Value)
          {
              Rotate();
              // While the angle keeps shrinking, the step is accepted and _lastAngle is updated.
              // Once the angle grows by more than 0.1 degree, the object has overshot, so its
              // rotation is snapped to the camera's.
              if (_lastAngle - Quaternion.Angle(_transform.rotation, Camera.main.transform.rotation) < -0.1) 
              {
                  Vector3 posBefour = _transform.position;

                  _transform.rotation = Camera.main.transform.rotation;
                  // Writing false into the FsmBool also turns rotation off for later entries,
                  // until something sets it again.
                  needRotateToZero.Value = false;
                  Vector3 posAfter = _transform.position;
                  Vector3 dPos = posAfter - posBefour;
                  deltaPos += dPos;
              }
              else
              {
                  _lastAngle = Quaternion.Angle(_transform.rotation, Camera.main.transform.rotation);
              }
          }

          // Letters without a bucket look for a shadow only after timeToWait seconds.
          if(isLetter.Value && Vedro.Value == null)
          {
              _time += Time.deltaTime;
              if (_time > timeToWait.Value)
              {
                  // This runs every frame once the delay has passed, not just once, so
                  // ArrivedEvent can fire on any later frame.
                  FindNearestObj();
              }
          }

          if (InputMT.GetMouseButtonUp(0))
          {
              Fsm.Event(CustomMouseUpEvent);
          }
      }
        //On exit we are setting standart data
        public override void OnExit()
        {
            if (needToReturnByZ.Value)
            {
                // This restores the depth recorded in OnEnter, undoing the pinning in front of the
                // camera.
                var fixedPos = _owner.transform.position;
                fixedPos.z = oldZPos;
                _owner.transform.position = fixedPos;
            }
            if (isPers.Value)  _owner.transform.rotation = Quaternion.Euler(Vector3.zero);

            // _shadows is a field kept between entries. Clearing it stops the next OnEnter's
            // FindShadows from adding the same transforms twice.
            _shadows.Clear();
        }

		//Method which is checking time
        void SendUpdateTimerEvent()
        {
            // This is sent every frame while a bucket is set, because FollowMouse calls it after
            // each position update.
            var vedroFsm = Vedro.Value.GetComponent<PlayMakerFSM>();
            if (vedroFsm)
            {
                vedroFsm.SendEvent("UpdateTimer");
            }
        }
      void FollowMouse()
      {
          // These guards cover the cases where OnEnter returned early because the camera or the
          // owner was missing.
          if (_camera == null)
          {
              Debug.Log("cam == null");
              return;
          }
          if (_transform == null)
          {
              Debug.Log("transform == null");
              return;
          }

          Vector3 worldPos = _camera.ScreenToWorldPoint(InputMT.mousePosition);
          // offset is added on top of the grab offset, so it shifts the object relative to the
          // cursor without being stored in deltaPos.
          _transform.position = worldPos + deltaPos + offset.Value;

          if (Vedro.Value != null)
          {
              CheckRangeToFinishObj(CheckedDistanceToVedro.Value);
              SendUpdateTimerEvent();
          }
      }
		//Method which is rotating by the mouse
      public void Rotate()
      {
          Vector3 posBefour = _transform.position;
          float angle = speedRotate.Value * Time.deltaTime;
          Vector3 userCoords = Camera.main.ScreenToWorldPoint(InputMT.mousePosition);
          userCoords.z = _transform.position.z;
          // RotateAround moves the position as well as the rotation, and adding that displacement
          // into deltaPos keeps the next FollowMouse from undoing it. For example, at speed 100
          // and a 0.02 second frame the step is 2 degrees.
          _transform.RotateAround(userCoords, _sideToRotate, angle);
          Vector3 posAfter = _transform.position;
          Vector3 dPos = posAfter - posBefour;
          deltaPos += dPos;
      }

		//Getting distance
      void CheckRangeToFinishObj(float distance)
      {
          GameObject letter = _owner;
          GameObject vedro = Vedro.Value;

          Vector3 letterPos = letter.transform.position;
          // Distances are compared in the x,y plane only, so differences in depth between the
          // dragged object and the bucket do not count.
          letterPos = new Vector3(letterPos.x, letterPos.y, 0);
          Vector3 vedroPos = vedro.transform.position;
          vedroPos = new Vector3(vedroPos.x, vedroPos.y, 0);
          if (Vector3.Distance(letterPos, vedroPos) < distance)
          {
              if (isPers.Value) letter.transform.rotation = Quaternion.Euler(Vector3.zero);
              Fsm.Event(ArrivedEvent);
          }
      }
		//Methid which is finding shadow
		private void FindNearestObj()
        {
            //Get start position
            var ownerPos = _owner.transform.position;
            //Set z with zero
            ownerPos.z = 0;
            for(var i = 0; i < _shadows.Count; i++)
            {
                //get GO
                var shadow = _shadows[i].gameObject;
                //get new position with the zero z position
                var position = shadow.transform.position;
                position.z = 0;
                //Checking for the distance
                var isInRange = UnityEngine.Vector3.Distance(ownerPos, position) < CheckedDistanceToVedro.Value;
                //if it is in the checking distance send it to the store
                if (isInRange)
                {
                    shadowStore.Value = shadow;
                    // Every shadow in range stores itself and fires ArrivedEvent, so with several
                    // in range the last one in list order is the one left stored.
                    Fsm.Event(ArrivedEvent);
                }
            }
        }

		//Recurent rmethod which is checking our parent and in the it chaildren for shadows
        public void FindShadows(UnityEngine.Transform t, string name)
        {
            // The starting transform itself is checked too, and the search continues into the
            // children of a match, so nested shadows with the same name are all collected.
            if (t.name == name)
            {
                _shadows.Add(t);
            }
            foreach (UnityEngine.Transform child in t)
            {
                FindShadows(child, name);
            }
        }
    }
}
