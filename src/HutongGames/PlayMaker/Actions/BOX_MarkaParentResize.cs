using UnityEngine;
 
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Boxes")]
	public class BOX_MarkaParentResize : FsmStateAction
	{

		public FsmOwnerDefault parent;
		public FsmBool toOne;
		public override void OnEnter()
		{
			//Получаем предков
			var t = Fsm.GetOwnerDefaultTarget(parent).transform;
			
			// Children are collected first, because unparenting while iterating would change the
			// indices.
			var preds = new Transform[t.childCount];
			for (var i=0;i < preds.Length; i++)
			{
				preds[i] = t.GetChild(i);
			}
			//Отлипаем
			foreach (var pred in preds)
			{
				// Detached children keep their world size, so changing the parent's scale does not
				// resize them.
				pred.parent = null;
			}
			//Скейлим нуливой элемент и присваиваем его всем остальным.
			if (!toOne.Value)
				t.localScale = preds[0].localScale;
			else t.localScale = Vector3.one;
			//Приклеиваем их обратно
			foreach (var pred in preds)
			{
				pred.parent = t;
			}
			Finish();
		}
	}
}
