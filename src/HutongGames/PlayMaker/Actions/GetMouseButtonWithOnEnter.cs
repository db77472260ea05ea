/*
 * Copies the held state of one mouse button, read through InputMT, into a bool variable on entry
 * and again every frame. It never calls Finish, so it runs until the state exits.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory (ActionCategory.Input)]
	[Tooltip ("Gets the pressed state of the specified Mouse Button and stores it in a Bool Variable. See Unity Input Manager doc.")]
	public class GetMouseButtonWithOnEnter : FsmStateAction
	{
		[RequiredField]
		public MouseButton button;

		[RequiredField]
		[UIHint (UIHint.Variable)]
		public FsmBool storeResult;

		public override void Reset ()
		{
			button = MouseButton.Left;
			storeResult = null;
		}

		public override void OnEnter ()
		{
			// Reading on entry as well means the variable is already valid in the frame the state
			// starts.
			storeResult.Value = InputMT.GetMouseButton ((int)button);
		}

		public override void OnUpdate ()
		{
			storeResult.Value = InputMT.GetMouseButton ((int)button);
		}

	}
}
