using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOXES")]
	public class BOX_EndOrRestartGame : FsmStateAction
	{
		public FsmBool Alphabet;
		public FsmBool OneGame;
		public FsmInt LetterNum;
		public FsmInt PersNum;
		public FsmEvent Home;
		public FsmEvent NextGame;
		public FsmEvent Restart;
		public FsmEvent GetFull;

		private bool full;
		private int maxLetter;

		public override void OnEnter()
		{

			full = Alphabets.instance.IsFullContent;
			// Without full content the rounds stop at the last free letter.
			maxLetter = !full ? Alphabets.instance.MaxFreeLetterNum() : Alphabets.instance.AlphabetLength;
			if (Alphabet.Value) //Если игра - весь алфавит!
			{
				if (OneGame.Value) //и игра первая в весь алфавит - домой
				{
					Fsm.Event(Home);
					Finish();
					return;
				}
				//Если игра не первая в весь алфавит - следующая игра.
				Fsm.Event(NextGame);
				Finish();
				return;
			}
			//Иначе игра по порядку! 
			var countPersLength = Alphabets.instance.getPerses(LetterNum.Value).Count;
			// At most three characters are shown per letter, even if more exist.
			if (countPersLength > PersNum.Value && PersNum.Value < 3) //Если не всех перонажей для буквы показали - стартуем ту же букву с другим номером персонажа - максимум 3
			{
				PersNum.Value += 1;
				Fsm.Event(Restart);
				Finish();
				return;
			}
			if (LetterNum.Value < maxLetter) //Если никогда не стартовал бесплатную - стартуем бесплатную. Если нестартовал платную - стартуем бесплатную
			{
				LetterNum.Value += 1;
				PersNum.Value = 1;
				Fsm.Event(Restart);
				Finish();
				return;
			}
			// The last paid letter ends the game; after the last free letter the next letter is
			// set and the full-content offer is raised.
			if (full) //Если была стартована последняя платная буква или множество последних бесплатных - домой
				Fsm.Event(Home);
			else
			{
				LetterNum.Value += 1;
				PersNum.Value = 1;          //Если была стартована первая из платных букв - домой + запускаем платные буквы.
				Fsm.Event(GetFull);
			}
			Finish();
		}
	}
}
