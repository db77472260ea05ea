/*
 * Reads the main orthographic camera's half-width, half-height, aspect and position into variables
 * once and finishes; for example, a size of 384 at aspect 1.5 gives an XSize of 576.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Monster_Camera")]
	public class GetMainCameraParam : FsmStateAction
	{

		public FsmFloat XSize;
		public FsmFloat YSize;
		public FsmFloat aspect;
		public FsmVector3 Pos;


		public override void OnEnter ()
		{
			Camera cam = Camera.main;
			XSize.Value = cam.orthographicSize * cam.aspect;
			YSize.Value = cam.orthographicSize;
			aspect.Value = cam.aspect;
			Pos.Value = cam.gameObject.transform.position;
			Finish ();
		}

	}
}
