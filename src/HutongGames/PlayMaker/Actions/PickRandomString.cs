/*
 * Copies a randomly chosen entry of strings into storeString and finishes. The integer Range
 * excludes its upper bound, so any index from 0 to Length−1 can be picked.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOX_String")]
	public class PickRandomString : FsmStateAction
	{
		public FsmString[] strings;
		public FsmString storeString;
		
		public override void OnEnter()
		{
			int rand = UnityEngine.Random.Range(0, strings.Length);
			storeString.Value = strings[rand].Value;
			Finish();
		}
	}
}
