/*
 * Switches the target's material to the shader named by shaderName, then fills in the outline size
 * and two colours through configurable property names, logging any the shader lacks. Three fixed
 * properties are then set only if present, and a null target just finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOXES")]
	public class BOX_SetOutlineShader : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;

		public FsmFloat outlineSize;

		public FsmFloat mainTexInfluence;

		public FsmColor outlineColor;

		public FsmColor mainOutlineColor;

		public FsmString shaderName;

		public FsmString colorProp;

		public FsmString mainColorProp;

		public FsmString sizeProp;

		public override void OnEnter()
		{
			GameObject ownerDefaultTarget = Fsm.GetOwnerDefaultTarget(gameObject);
			if (ownerDefaultTarget != null)
			{
				// Renderer.material returns this renderer's own material instance, so the change
				// does not reach other objects that share the asset.
				Material material = ownerDefaultTarget.GetComponent<Renderer>().material;
				material.shader = Shader.Find(shaderName.Value);
				if (material.HasProperty(sizeProp.Value))
				{
					material.SetFloat(sizeProp.Value, outlineSize.Value);
				}
				else
				{
					Debug.Log("hasn't size Prop  " + sizeProp.Value);
				}
				if (material.HasProperty(mainColorProp.Value))
				{
					material.SetColor(mainColorProp.Value, mainOutlineColor.Value);
				}
				else
				{
					Debug.Log("Hasn't mainColorProp");
				}
				if (material.HasProperty(colorProp.Value))
				{
					material.SetColor(colorProp.Value, outlineColor.Value);
				}
				else
				{
					Debug.Log("hasn't color Prop  " + colorProp.Value);
				}
				// These three names are fixed in code and are skipped silently when absent;
				// _Sharpness gets 1 and _AlphaMin gets 0.8.
				if (material.HasProperty("_TexInfluence"))
				{
					material.SetFloat("_TexInfluence", mainTexInfluence.Value);
				}
				if (material.HasProperty("_Sharpness"))
				{
					material.SetFloat("_Sharpness", 1f);
				}
				if (material.HasProperty("_AlphaMin"))
				{
					material.SetFloat("_AlphaMin", 0.8f);
				}
			}
			Finish();
		}
	}
}
