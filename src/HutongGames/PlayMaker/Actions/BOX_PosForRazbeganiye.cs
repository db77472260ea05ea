/*
 * Stores a random point beside the play area: x in 2000..3000 or -3000..-2000 with even odds, y in
 * -1600..1600, and the owner's own z.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOX_Vector3")]
	public class BOX_PosForRazbeganiye : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;

		public FsmVector3 StoreV3;

		public override void OnEnter()
		{
			GameObject ownerDefaultTarget = Fsm.GetOwnerDefaultTarget(gameObject);
			Vector3 position = ownerDefaultTarget.transform.position;
			float x;
			float y = Random.Range(-1600f, 1600f);
			if (Random.value > 0.5f)
			{
				x = Random.Range(2000f, 3000f);
			}
			else
			{
				x = Random.Range(-3000f, -2000f);
			}
			position.x = x;
			position.y = y;
			StoreV3.Value = position;
			Finish();
		}
	}
}
