using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Bubbles")]
    public class Bubbles_GetBubbleForHand : FsmStateAction
	{
		//Родителький объект, в котором ищем водишку
        public FsmGameObject parent;
		//Имя, чтобы находить правильную букву
		public FsmString rightName;
		//хранит new go с нужным юменем при текущей позации
		public FsmGameObject storeGObj;
        public FsmEvent finishEvent;
		//Ивент, вызывающийся если не нашлась капля по нужному имени и по месторасположению
        public FsmEvent restartEvent;

        public override void OnEnter()
        {
            if(GetObj())
            {
				Fsm.Event(finishEvent);
                Finish();
            }
            else
            {
				Fsm.Event(restartEvent);
                Finish();
            }
        }
          
        public bool GetObj()
		{
			//проходим по всем доченим родителя
            for(int i = 0; i < parent.Value.transform.childCount; i++)
			{
				//ищем правильный объект
                Transform right = parent.Value.transform.GetChild(i).GetChild(0).GetChild(3);
              	// Each child must hold the letter at GetChild(0).GetChild(3), as its first child or,
              	// after another one, its second; a shallower hierarchy throws.
              	GameObject curObject = right.childCount <= 1 ? right.GetChild(0).gameObject : right.GetChild(1).gameObject;
				//Условие по тому, правильное ли имя и правильная ли позиция
                if(curObject.name == rightName.Value)
				{
					Vector3 curPos = curObject.transform.position;
					float sizeY = Camera.main.orthographicSize;
                    float sizeX = sizeY * Camera.main.aspect;
                    // Accept a letter only if it lies at least 150 units inside every edge of the
                    // main orthographic view, measured from the origin.
                    if (curPos.x < sizeX - 150f && curPos.x > 150f - sizeX && curPos.y < sizeY - 150f && curPos.y > 150f - sizeY) 
					{
                        storeGObj.Value = curObject;
                        return true;
                    }
                }
            }
            // With no visible match, restartEvent fires and storeGObj keeps its previous value.
            return false;
        }
    }
}
