/*
 * Moves the owner to target over time seconds along a straight line plus a circular offset of
 * radius. The offset's angle turns by numOfHalfs half-turns during the flight. OnEnter shifts the
 * line's ends so that the offset cancels out at both the start and the end.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Minies")]
	public class Minies_MoveToWithCircle : FsmStateAction
	{

		public FsmOwnerDefault owner;

		public FsmFloat time = 0.8f;
		public FsmFloat radius = 100;
		public FsmInt numOfHalfs = 3;

		public FsmVector3 target;

		public FsmBool isBottonDirection;

		private GameObject _go;
		private float _alpha;
		private float _t;
		private Vector2 _direct;

		private Vector3 _startPos;
		private Vector3 _endPosition;
		private Vector3 _deltaPos;
		private Vector3 _pos;

		public override void OnEnter()
		{
			_go = Fsm.GetOwnerDefaultTarget(owner);
			_startPos = _go.transform.position;
			_endPosition = target.Value;
			_deltaPos = _endPosition - _startPos;
			_direct = _deltaPos / _deltaPos.magnitude;
			_t = 0;

			// The offset starts as +radius along the direction. After an odd count of half-turns
			// it ends as −radius, so the end is pushed forward; after an even count it ends as
			// +radius again, so both ends move back equally and the delta is unchanged.
			if (numOfHalfs.Value % 2 == 1) {
				Vector3 localBackDirect = -_direct * radius.Value;
				_startPos += localBackDirect;
				_endPosition -= localBackDirect;
				_deltaPos = _endPosition - _startPos;
			} else {
				Vector3 localBackDirect = -_direct * radius.Value;
				_startPos += localBackDirect;
				_endPosition += localBackDirect;
			}

			_alpha = AngleOf (_direct);

		}




		public override void OnUpdate()
		{

			_t += Time.deltaTime;

			if (_t < time.Value) {

				_pos = _startPos + _deltaPos*_t/time.Value;

				// Over the full duration this adds numOfHalfs·π radians; for example, 3 gives one
				// and a half turns.
				_alpha += Time.deltaTime/time.Value*numOfHalfs.Value*3.1415926f;
				_pos += new Vector3(radius.Value * Mathf.Cos(_alpha), radius.Value * Mathf.Sin(_alpha), 0);
				_go.transform.position =  _pos;
			} else {
				// Snaps to the unshifted target so the last frame lands exactly.
				_go.transform.position = target.Value;
				Finish();
			}

		}

		float AngleOf(Vector2 dir)
		{
			// Returns an angle in [0, 2π): acos covers 0 to π, and negative y is mirrored, so
			// (0,−1) gives 3π/2.
			float alpha = Mathf.Acos(dir.x);
			if (dir.y < 0)
			{
				alpha = 2 * 3.1415926f - alpha;
			}
			return alpha;
		}

	}
}
