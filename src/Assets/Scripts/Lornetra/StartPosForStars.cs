/*
 * Places the owner horizontally centered, 100 units below the top of the orthographic view, at z
 * -6500, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Assets.Scripts.Lornetra
{
	[ActionCategoryAttribute("Lornetra_LastLevel")]
	public class StartPosForStars : FsmStateAction
	{
		public FsmOwnerDefault owner;

		public override void OnEnter()
		{
			GameObject currentGameObject = Fsm.GetOwnerDefaultTarget(owner);
			float height = Camera.main.orthographicSize;

			currentGameObject.transform.position = new Vector3(0, height - 100, -6500);

			Finish();
		}
	}
}
