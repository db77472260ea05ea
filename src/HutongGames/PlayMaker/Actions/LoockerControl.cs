/*
 * Points every active Looker on the Vedro object and its children at the owner's transform, then
 * finishes. Inactive Lookers are skipped because GetComponentsInChildren is called without
 * including inactive objects.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ("Monster_GameObject")]
	[Tooltip ("Verification Correct Number Click")]
	public class LoockerControl : FsmStateAction
	{

		[Tooltip ("The GameObject Clicked"), RequiredField]
		public FsmOwnerDefault gameObject;
		public FsmGameObject Vedro;

		GameObject go;

		public override void OnEnter ()
		{

			go = Fsm.GetOwnerDefaultTarget (gameObject);
			Looker[] lookers = Vedro.Value.GetComponentsInChildren<Looker>();
			foreach (Looker l in lookers) {
				l.lookObject = go.transform;
			}
			Finish ();
		}

	}
}
