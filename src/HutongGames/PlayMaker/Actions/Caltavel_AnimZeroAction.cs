using UnityEngine;



namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
    /// позволяет обнулить локальную позицию объекта, двигая его родителя.
    /// работает так: переносит родителя в мировую позицию выбранного объекта,
    /// затем присваивает объекту локальную 0:0 позицию,
    /// таким образом, объект остается в нужном месте
	/// </summary>
	[ActionCategory("Caltavel_UniAction")]
	public class Caltavel_AnimZeroAction : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;

		private GameObject go;
		private GameObject parent;


		/// <summary>
		/// Needs the target to have a parent; the parent moves so the child's world position is
		/// kept while its local position becomes zero. Siblings move with the parent.
		/// </summary>
		public override void OnEnter()
		{
            // Сохраняем ссылки на объект и родителя
			go = Fsm.GetOwnerDefaultTarget(gameObject);
			parent = go.transform.parent.gameObject;
            // Перемещаем родителя в позицию объекта
            parent.transform.position = go.transform.position;

            // Обнуляем объект
           go.transform.localPosition = Vector3.zero;
			
			Finish();
		}
	}
}
