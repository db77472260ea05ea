/*
 * Finishes as soon as its state is entered and does nothing else.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Caltavel_UniAction")]
	public class setAppSettLockFlag : FsmStateAction
	{

		public FsmBool flag;
		public FsmBool set = true;

		public override void OnEnter()
		{

			Finish();
		}
	}
}
