/*
 * PlayMaker action that branches the state machine by level index. neededLevelIndex values 1 to 4
 * send the firstGame, secondGame, thirdLevel and lastLevel events in that order. A value of 0 also
 * sends firstGame. Any other value sends no event, and the action just finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace Assets.Scripts.Lornetra
{
    [ActionCategory("Lornetra_Misc")]
    public class ChooseTypeOfGame : FsmStateAction
    {
        public FsmInt neededLevelIndex;
        public FsmEvent firstGame;
        public FsmEvent secondGame;
        public FsmEvent thirdLevel;
        public FsmEvent lastLevel;

        private const int firstLevelValue = 1;
        private const int secondLevelValue = 2;
        private const int thirdLevelValue = 3;
        private const int lastLevelValue = 4;
        private const int nullValue = 0;

        public override void OnEnter()
        {
            switch (neededLevelIndex.Value)
            {
                case firstLevelValue:
                    Fsm.Event(firstGame);
                    break;
                case secondLevelValue:
                    Fsm.Event(secondGame);
                    break;
                case thirdLevelValue:
                    Fsm.Event(thirdLevel);
                    break;
                case lastLevelValue:
                    Fsm.Event(lastLevel);
                    break;
                // An unset index of 0 is treated the same as level 1.
                case nullValue:
                    Fsm.Event(firstGame);
                    break;
            }
            this.Finish();
        }
    }
}
