/*
 * Writes the owner's own active flag into isEnable on entry, and again every frame when everyFrame
 * is set; otherwise it finishes at once. A null object leaves the variable unchanged.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Caltavel_UniAction")]
	public class isEnableGameObject : FsmStateAction
	{
		
		[RequiredField]
		public FsmOwnerDefault gameObject;
		public FsmBool everyFrame;

		public FsmBool isEnable;
		
		private GameObject _go;
		
		
		public override void OnEnter()
		{
			_go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (_go != null) {
				isEnable.Value = _go.activeSelf;
			}
			if(!everyFrame.Value)
			{
				Finish();
			}
		}

		public override void OnUpdate ()
		{
			if (_go != null) {
				isEnable.Value = _go.activeSelf;
			}
		}
	}
}
