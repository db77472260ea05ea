/*
 * Flies the owner on a ballistic arc. Each frame x and y advance by the speed variables, Yspd
 * drops by Gravity per second, and z stays at its entry value. The object spins about the back
 * axis at spdrotate degrees per second. TimeForFly counts down, and timerEvent fires once it is
 * negative. Yspd and TimeForFly are changed in place, so re-entering without resetting them
 * continues from the changed values.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ("Monster_Transform")]
	public class Mover4Firework : FsmStateAction
	{


		[RequiredField]
		public FsmOwnerDefault gameObject;
		public FsmFloat Gravity;
		public FsmFloat Xspd;
		public FsmFloat Yspd;
		public FsmFloat TimeForFly;
		public FsmFloat spdrotate;

		public FsmEvent timerEvent;

		private float zPos;
		GameObject go;

		public override void OnEnter ()
		{

			go = Fsm.GetOwnerDefaultTarget (gameObject);
			zPos = go.transform.position.z;

		}

		public override void OnUpdate ()
		{

			Vector3 position = go.transform.position;
			float posx = position.x;
			float posy = position.y;

			float realdelta = Time.deltaTime;
			TimeForFly.Value -= realdelta;
			posx += Xspd.Value * realdelta;
			posy += Yspd.Value * realdelta;
			Yspd.Value -= Gravity.Value * realdelta;

			position = new Vector3 (posx, posy, zPos);

			go.transform.position = position;

			go.transform.Rotate(Vector3.back, spdrotate.Value * Time.deltaTime);

			
			if (TimeForFly.Value < 0) {

				Fsm.Event(timerEvent);

			}
		}

	}
}
