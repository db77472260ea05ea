using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Monster_Float")]
	public class BOX_ChangeTimeForBigPart : FsmStateAction
	{
		public FsmFloat time;

		public FsmFloat maxSize;

		public FsmFloat timeMuliply;

		public FsmOwnerDefault owner;

		public override void OnEnter()
		{
			GameObject ownerDefaultTarget = Fsm.GetOwnerDefaultTarget(owner);
			BoxCollider component = ownerDefaultTarget.GetComponent<BoxCollider>();
			float num;
			if (component.size.x > component.size.y)
			{
				Vector3 size = component.size;
				num = size.x;
			}
			else
			{
				Vector3 size = component.size;
				num = size.y;
			}
			if (num > maxSize.Value)
			{
				time.Value *= timeMuliply.Value;
			}
			Finish();
		}
	}
}
