/*
 * Sets the owner's active state to IsActive when it resolves to an object, then finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory("Monster_GameObject")]
	[Tooltip("Verification is anim plaing")]
	public class SetActiveGO : FsmStateAction
	{

		[Tooltip("The GameObject")]
		[RequiredField]
		public FsmOwnerDefault gameObject;
		[RequiredField]
		public FsmBool IsActive;

		private GameObject go;

		public override void OnEnter()
		{
			go = Fsm.GetOwnerDefaultTarget(gameObject);
			// Unity's bool test also fails for a destroyed object.
			if (go)
			{
				go.SetActive(IsActive.Value);
			}

			Finish();
		}

	}
}
