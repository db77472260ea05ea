using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOX_Transform")]
	public class ChangeXPosForIPhone : FsmStateAction {

		public FsmOwnerDefault own;

		public FsmFloat	MultipleKoef;			//Множитель, используемый для растяжение или сжатия по x

		public override void OnEnter()
		{
			Transform tr = Fsm.GetOwnerDefaultTarget(own).transform;
			ScaleXPositions(tr);		//Вызов рекурсивного метода, который начиная с го go и проходя по всем ее ребенкам, дельает этот метод
			Finish();
		}

		void ScaleXPositions(Transform transform, float shift = 0f)
		{
			// Objects within 3 units of x=0 are not moved themselves, so centred items don't
			// shift. Elsewhere world x is scaled, e.g. x=5 with factor 0.8 becomes 4. shift is how
			// far the parents' moves have carried this object already, so its x is taken from
			// before them.
			float x = transform.position.x - shift;
			if(Mathf.Abs(x) > 3)
			{
				//Берется позиция и домнажается на множитель
				Vector3 vect = transform.position;
				vect.x = x * MultipleKoef.Value;
				transform.position = vect;
			}

			//вызывается для всех чайлдренов рекурсией, чтобы работать в любых положениях
			foreach(Transform tr in transform)
			{
				// A Uni2DSmoothBindingBone child is skipped together with its whole subtree.
				if(tr.GetComponent<Uni2DSmoothBindingBone>() == null) 
					ScaleXPositions(tr, transform.position.x - x);
			}
		}


	}
}
