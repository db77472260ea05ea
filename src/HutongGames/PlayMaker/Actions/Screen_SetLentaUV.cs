/*
 * Scrolls the owner's material texture sideways with PosBobruisk: the offset is the scaled
 * position's fraction of SizeItem, so 130 × 2 with size 100 gives 0.6.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory("Screen")]
	public class Screen_SetLentaUV : FsmStateAction
	{

		public FsmOwnerDefault gameObject;
		public FsmFloat SizeItem;
		public FsmFloat PosBobruisk;
		public FsmFloat multiplier;


		private Material material;

		public override void OnEnter()
		{
			material = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Renderer>().material;
		}

		public override void OnUpdate()
		{
			material.mainTextureOffset = new Vector2((PosBobruisk.Value * multiplier.Value) % SizeItem.Value / SizeItem.Value, 0);

		}

	}
}
