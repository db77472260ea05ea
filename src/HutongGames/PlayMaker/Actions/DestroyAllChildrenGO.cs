namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// The class which is destroying all children of the GameObject
    /// </summary>
	[ActionCategory("Monster_GameObject")]
	[Tooltip("Verification is anim plaing")]
    public class DestroyAllChildrenGO: FsmStateAction
    {
		//Input GameObject
        public FsmOwnerDefault gameObject;

        public override void OnEnter()
        {
            //Получение go
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			//Количество детей
			int count = go.transform.childCount;
			//Когда количество детей больше 0
			if(count > 0)
			{
				//идем с конца, чтобы в случае дестроя их вырубало правильно
					for(int i = count - 1; i >=0; i--)
				{
					//Достаем каждого чайлда
					var childGO = go.transform.GetChild(i).gameObject;
					// Удвляем его
					UnityEngine.GameObject.Destroy(childGO);
				}
			}
            // Destroy takes effect at the end of the frame, so childCount still counts these
            // children until then.
            Finish();
        }
    }
}
