/*
 * Sets each listed object active or inactive according to IsActive, skipping empty entries, then
 * finishes.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ("Monster_GameObject")]
	[Tooltip ("Verification is anim plaing")]
	public class MassSetActiveGO : FsmStateAction
	{

		public FsmGameObject[] gameObjects;
		public FsmBool IsActive;
		GameObject go;

		public override void OnEnter ()
		{

			foreach (FsmGameObject gameObject in gameObjects) {
				if (gameObject.Value != null)
				{
					gameObject.Value.SetActive (IsActive.Value);
				}
			}

			Finish ();
		}

	}
}
