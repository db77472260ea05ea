/*
 * Flies the owner along a gravity arc to TargetPosition. OnEnter puts the apex halfway between the
 * target's height and the camera's top edge and derives the launch speeds and total time, then
 * OnUpdate steps the position until that time passes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOX_Transform")]
	public class BOX_DetalMoveByCurve : FsmStateAction
	{
		public FsmOwnerDefault gameObject;

		public FsmVector3 TargetPosition;

		public FsmFloat Gravity;

		public FsmFloat storeTime;

		public FsmEvent FinishEvent;

		private GameObject go;

		private float x1;

		private float x2;

		private float y1;

		private float y2;

		private float ym;

		private float a;

		private float b;

		private float c;

		private float h;

		private float dh;

		private float vx;

		private float vy1;

		private float vy2;

		private float t;

		private float t1;

		private float t2;

		private float g;

		private float z;

		private float time;

		public override void OnEnter()
		{
			go = Fsm.GetOwnerDefaultTarget(gameObject);
			Vector3 position = go.transform.position;
			Vector3 target = TargetPosition.Value;
			x1 = position.x;
			x2 = target.x;
			y1 = position.y;
			y2 = target.y;
			z = position.z;
			float screenTop = Camera.main.orthographicSize + Camera.main.transform.position.y;
			ym = (y2 + screenTop) / 2f;
			h = ym - y1;
			dh = ym - y2;
			g = Gravity.Value;
			// For example, start and target y 0 with top edge 10 and g 10 give apex 5, vy1 10 and
			// t1 = t2 = 1, so t = 2 and vx = dx / 2.
			vy1 = Mathf.Sqrt(Mathf.Abs(h) * (2f * g));
			vy2 = Mathf.Sqrt(Mathf.Abs(dh) * (2f * g));
			t1 = vy1 / g;
			t2 = vy2 / g;
			t = t1 + t2;
			vx = (x2 - x1) / t;
			storeTime.Value = t;
			time = 0f;
		}

		public override void OnUpdate()
		{
			time += Time.deltaTime;
			if (time > t)
			{
				// The last partial frame is not simulated; the owner snaps to the exact target and
				// the action finishes.
				go.transform.position = TargetPosition.Value;
				Finish();
				return;
			}
			float x = x1 + vx * time;
			float y = y1 + vy1 * time - g * time * time / 2f;
			go.transform.position = new Vector3(x, y, z);
		}
	}
}
