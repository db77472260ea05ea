/*
 * PlayMaker action that, on entering its state, copies the owner material's main texture into its
 * _AlphaMap slot and finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOX_Material")]
	public class Letter_SiluetteFix : FsmStateAction
	{
		public FsmOwnerDefault gameObject;

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			Material mat = go.GetComponent<Renderer>().material;
			mat.SetTexture("_AlphaMap", mat.mainTexture);

			Finish();
		}
	}
}
