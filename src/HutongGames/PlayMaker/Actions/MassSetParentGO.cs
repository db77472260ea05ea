/*
 * Reparents each listed non-null object under the Parent target's transform and finishes.
 * Assigning transform.parent keeps each object's world position.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ("Monster_GameObject")]
	[Tooltip ("Verification is anim plaing")]
	public class MassSetParentGO : FsmStateAction
	{

		public FsmOwnerDefault Parent;
		public FsmGameObject[] gameObjects;
		GameObject go;

		public override void OnEnter ()
		{

			GameObject parentGo = Fsm.GetOwnerDefaultTarget (Parent);
			foreach (FsmGameObject gameObject in gameObjects)
			{
				if (gameObject.Value != null)
				{
					gameObject.Value.transform.parent = parentGo.transform;
				}
			}
			Finish ();
		}

	}
}
