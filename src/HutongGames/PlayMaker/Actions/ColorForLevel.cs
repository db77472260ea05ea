using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Этот метод окрашивает в правильный цвет обьект по заданому индексу буквы
	/// </summary>

	[ActionCategory("Monster_Color")]
	public class ColorForLevel : FsmStateAction
    {
		//Искомый объект
        public FsmOwnerDefault owner;
		//Индекс буквы
		public FsmInt neededLetterIndex;

        public Color GetNeededColor(int index)
        {
            string letter = Alphabets.instance.getLetter(index);
            // The letter must have an entry in LetterColorDictionary.
            return Assets.Scripts.Lornetra.LettersColor.instance.LetterColorDictionary[letter];
        }

        public override void OnEnter()
        {
			//Получение цвета по букве
            Color neededColor = GetNeededColor(neededLetterIndex.Value);
			//Получаем GameOBject по FSM owner
            GameObject gameObject = Fsm.GetOwnerDefaultTarget(owner);
			//Устанавливаем новый цвет
            gameObject.GetComponent<Renderer>().material.color = neededColor;
			//Устанавливаем цвет скрипту
			SetScenarioParams(neededColor);
            Finish();
        }

        void SetScenarioParams(Color color)
        {
			//Получение цвета
            float r = color.r * 255;
            // Channels are stored as 0–255 floats in text, e.g. 0.5 becomes "127.5". ToString uses
            // the current culture, so the decimal mark may be a comma.
            float g = color.g * 255;
            float b = color.b * 255;
			
			//Добавление его в скрипт
            if(!ScenarioPlayer.global_vars.ContainsKey("{r}")) {
                // Only {r} is checked, so {g} and {b} must always be added and updated together
                // with it.
                ScenarioPlayer.global_vars.Add("{r}", r.ToString());
                ScenarioPlayer.global_vars.Add("{g}", g.ToString());
                ScenarioPlayer.global_vars.Add("{b}", b.ToString());
            }
            else
            {
                ScenarioPlayer.global_vars.SafeSet("{r}", r.ToString());
                ScenarioPlayer.global_vars.SafeSet("{g}", g.ToString());
                ScenarioPlayer.global_vars.SafeSet("{b}", b.ToString());
            }
        }
    }
}
