/*
 * Swaps the target's material to the shader named shaderName and sets colorProp to mainColor if
 * that property exists; a missing target just finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOX_Material")]
	public class BOX_SetShader : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;

		public FsmColor mainColor;

		public FsmString shaderName;

		public FsmString colorProp;

		public override void OnEnter()
		{
			GameObject ownerDefaultTarget = Fsm.GetOwnerDefaultTarget(gameObject);
			if (ownerDefaultTarget != null)
			{
				Material material = ownerDefaultTarget.GetComponent<Renderer>().material;
				material.shader = Shader.Find(shaderName.Value);
				// The check runs after the swap, so it tests the new shader's properties.
				if (material.HasProperty(colorProp.Value))
				{
					material.SetColor(colorProp.Value, mainColor.Value);
				}
			}
			Finish();
		}
	}
}
