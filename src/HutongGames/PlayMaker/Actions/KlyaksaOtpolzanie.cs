/*
 * Slides the owner along x at speed units per second each frame and sends ArrivedEvent while it is
 * close enough to the vedro object; it never calls Finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ("Monster_Transform")]
	[Tooltip ("Verification Correct Number Click")]
	public class KlyaksaOtpolzanie : FsmStateAction
	{

		[Tooltip ("The GameObject Clicked"), RequiredField]
		public FsmOwnerDefault gameObject;
		[Tooltip ("The GameObject Clicked"), RequiredField]
		public FsmFloat speed;
		public FsmFloat DistanceToVedro;
		public FsmEvent ArrivedEvent;
		public FsmGameObject Vedro;

		GameObject go;
		GameObject vedro;

		public override void OnEnter ()
		{

			go = Fsm.GetOwnerDefaultTarget (gameObject);
			vedro = Vedro.Value;

		}

		public override void OnUpdate ()
		{

			go.transform.position += new Vector3 (speed.Value * Time.deltaTime, 0, 0);

			// Uses the signed x difference, not its absolute value, so any position left of the
			// vedro also passes; for example, x −50 against 0 with distance 30 fires.
			if (go.transform.position.x - vedro.transform.position.x < DistanceToVedro.Value) {
				Fsm.Event (ArrivedEvent);
			}

		}

	}


}
