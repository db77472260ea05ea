/*
 * Converts in one direction chosen by Reverse: false writes num from the letter in name, true
 * writes name from num. Both use the Alphabets instance, and the action then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOXES")]
	public class LetterToNumAct :  FsmStateAction
	{
		public FsmString name;
		public FsmInt num;
		public FsmBool Reverse = false;

		public override void OnEnter()
		{
			if (!Reverse.Value)
			{
				num.Value = Alphabets.instance.getNum(name.Value);
			}
			else
			{
				name.Value = Alphabets.instance.getLetter(num.Value);
			}
			Finish();
		}

	}
}
