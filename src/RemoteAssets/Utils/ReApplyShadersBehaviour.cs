/*
 * On enable, and once more 0.1 seconds later, sets the shader of every child renderer's shared
 * materials to the shader found by its current name. Because sharedMaterials are edited, every
 * object using those materials is affected.
 */
namespace RemoteAssets.Utils
{
	using UnityEngine;

	public class ReApplyShadersBehaviour : MonoBehaviour
	{
		public Renderer[] renderers;
		public Material[] materials;
		public string[] shaders;

		private void OnEnable()
		{
			Apply();
			Invoke("Apply", 0.1f); // invoke Apply() a second time just to be really really really safe
		}

		// reassign the shaders of all sharedMaterials by looking them up by name
		void Apply()
		{
			// These arrays are overwritten on each pass, so afterwards they hold only the last
			// renderer's materials and shader names.
			renderers = GetComponentsInChildren<Renderer>();
			foreach (var renderer in renderers)
			{
				materials = renderer.sharedMaterials;
				shaders = new string[materials.Length];

				// store the shader names before we start changing things
				for (int i = 0; i < materials.Length; i++)
					shaders[i] = materials[i].shader.name;

				// set every material's shader to the one found by its stored name.
				// this helps stop Unity losing the shaders it's supposed to use
				for (int i = 0; i < materials.Length; i++)
					materials[i].shader = Shader.Find(shaders[i]);
			}
		}
	}
}
