/*
 * Rescales the owner's transform without changing its children's world size. The children are
 * detached, the parent takes the first child's local scale (or one when toOne is set), and they
 * are reattached, keeping their world transforms.
 */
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
			
			var children = new Transform[t.childCount];
			for (var i=0;i < children.Length; i++)
			{
				children[i] = t.GetChild(i);
			}
			//Отлипаем
			foreach (var child in children)
			{
				child.parent = null;
			}
			//Скейлим нуливой элемент и присваиваем его всем остальным.
			if (!toOne.Value)
				t.localScale = children[0].localScale;
			else t.localScale = Vector3.one;
			//Приклеиваем их обратно
			foreach (var child in children)
			{
				child.parent = t;
			}
			Finish();
		}
	}
}
