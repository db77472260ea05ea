/*
 * Sends FreeEvent when Alphabets.instance.LockClick() returns true, and finishes in the same frame
 * either way.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Caltavel_UniAction")]
	public class Lock_Click : FsmStateAction
	{
		public FsmEvent FreeEvent;
		
		public override void OnEnter()
		{
			if (Alphabets.instance.LockClick())
			{
				Fsm.Event(FreeEvent);
			}
			Finish();
		}
	}
}
