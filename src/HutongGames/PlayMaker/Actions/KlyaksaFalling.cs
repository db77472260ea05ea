/*
 * Drops the owner object straight down at speed units per second and sends arrivedEvent whenever
 * its x-y distance to the vedro object falls below checkedDistanceToVedro. That distance is
 * checked on entry and every frame. OnEnter computes two floor heights measured from the bottom
 * edge of the orthographic camera view. endFalling fires each frame the object is below minYPos,
 * and toOtpolzaniye fires once on entry if it starts below minYOtpuskaniye. The action never calls
 * Finish.
 */
using UnityEngine;
using Assets.Scripts.Lornetra;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Monster_Transform")]
	public class KlyaksaFalling : FsmStateAction
	{

		[RequiredField, Tooltip("The GameObject Clicked")]
		public FsmOwnerDefault gameObject;

		[RequiredField, Tooltip("SpeedFalling")]
		public FsmFloat speed;

		public FsmFloat checkedDistanceToVedro;

		public FsmFloat minYOtpuskaniye;
		public FsmFloat minYPos;

		public FsmBool isKlyaksa = true;

		public FsmEvent toOtpolzaniye;
		public FsmEvent arrivedEvent;
		public FsmEvent endFalling;

		public FsmGameObject vedro;
		public FsmVector3 storeVedroPos;


		private GameObject _currentBlobGo;

		private float _blobBoundsByY;

		/// <summary>
		/// Fixed half-height used for the floor offsets below.
		/// </summary>
		private float _halfSizeOfBlob = 139f;
		
		public override void OnEnter ()
		{

			_currentBlobGo = Fsm.GetOwnerDefaultTarget (gameObject);

			Vector3 blobPos = _currentBlobGo.transform.position;
			// Pushes the object 2000 units in −z unless it is already at −3000 or below; for
			// example, z 0 becomes −2000 and z −3500 is left as is.
			if (blobPos.z > -3000) {

				_currentBlobGo.transform.position += new Vector3(0,0,-2000);


			}


			CheckRangeToFinishObj(checkedDistanceToVedro.Value);


			storeVedroPos.Value = vedro.Value.transform.position;

			_blobBoundsByY = GetBoundsSize.Instance.GetBounds (_currentBlobGo.transform).extents.y;

				minYPos.Value = -Camera.main.orthographicSize + _halfSizeOfBlob;

			// With an orthographic size of 384, true gives −384+139 = −245 and false gives about
			// −384+77.2 = −306.8.
			minYPos.Value = isKlyaksa.Value == false ? -Camera.main.orthographicSize + _halfSizeOfBlob / 1.8f : -Camera.main.orthographicSize + _halfSizeOfBlob;
			// When isKlyaksa is true, the threshold uses half the object's measured y extent
			// instead of the fixed half-size.
			minYOtpuskaniye.Value = isKlyaksa.Value == false ? -Camera.main.orthographicSize + _halfSizeOfBlob  / 1.7f : -Camera.main.orthographicSize + _blobBoundsByY / 2f;

			if (_currentBlobGo.transform.position.y < minYOtpuskaniye.Value) {
				Fsm.Event(toOtpolzaniye);
			}


		}

		public override void OnUpdate ()
		{
			_currentBlobGo.transform.position -= new Vector3 (0, speed.Value * Time.deltaTime, 0);


			if (_currentBlobGo.transform.position.y < minYPos.Value) {
				Fsm.Event(endFalling);
			}

			CheckRangeToFinishObj(checkedDistanceToVedro.Value);
		}

		private void CheckRangeToFinishObj (float distance)
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			GameObject VedroGo = vedro.Value;
			Vector3 goPos = go.transform.position;
			// z is zeroed on both points so the depth shift from OnEnter does not count toward the
			// distance.
			goPos = new Vector3(goPos.x, goPos.y, 0);
			Vector3 VedroGoPos = VedroGo.transform.position;
			VedroGoPos = new Vector3(VedroGoPos.x, VedroGoPos.y, 0);
			float local_range = Vector3.Distance(goPos,  VedroGoPos);
			if (local_range < distance) 
			{
				Fsm.Event (arrivedEvent);
			}
		}

	}

}
