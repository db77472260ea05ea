/*
 * Builds a flat-coloured silhouette copy of an example object. OnEnter creates a template material
 * from a shader found by name and sets its two colour properties to the shadow colour. It then
 * renames the store object, instantiates the example under it, and walks the copy's whole
 * hierarchy depth-first with MakeObjSiluette. Each node whose renderer has a textured shared
 * material goes through CreateSiluette, which gives it its own copy of the template carrying the
 * node's original textures and removes its box and mesh colliders.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HidingGame.Playmaker.Actions
{
	[HutongGames.PlayMaker.ActionCategory ("Pryatki_GameObject")]
	public class Obdavik_CreateSiluettes_Action : HutongGames.PlayMaker.FsmStateAction
	{
		public HutongGames.PlayMaker.FsmString ShaderName;
		public HutongGames.PlayMaker.FsmColor ShadowColor;

		public HutongGames.PlayMaker.FsmGameObject ExampleObj;
		public HutongGames.PlayMaker.FsmGameObject StoreGOVal;

		private Material BasicMat;
		private GameObject StoreObj;
		/// <summary>
		/// Counts every transform visited by MakeObjSiluette; it is never reset, so it keeps
		/// growing across repeated entries.
		/// </summary>
		private int ObjCntr = 0;

		public Obdavik_CreateSiluettes_Action ()
		{
		}

		public override void OnEnter ()
		{
			GameObject Example = ExampleObj.Value;
			Shader CustomShader = Shader.Find (ShaderName.Value);
			// Template only: each silhouetted renderer gets its own copy at CreateSiluette, so
			// BasicMat itself is never assigned to a renderer.
			BasicMat = new Material (CustomShader);

			BasicMat.SetColor ("_ColorR", ShadowColor.Value);
			BasicMat.SetColor ("_ColorB", ShadowColor.Value);

			StoreObj = StoreGOVal.Value;
			// The store object is renamed after the example, e.g. "Tree" becomes "Tree_Siluette".
			StoreObj.name = Example.name + "_Siluette";

			GameObject copy;
				copy = GameObject.Instantiate(Example);
				copy.transform.parent = StoreObj.transform;
            MakeObjSiluette(copy.transform);
			Finish();
		}

		void CreateSiluette (GameObject gObj)
		{
			// Nodes whose names contain these markers are hidden by zero scale instead of being
			// recoloured, and their children are still visited by the caller.
			if (gObj.name.Contains ("PUPIL_") || gObj.name.Contains ("ORBIT_")) {
                gObj.transform.localScale = Vector3.zero;
            	return;
        	}
			gObj.name += "_siluette";
			// Both textures are read from the shared material before the new material replaces it,
			// because afterwards the renderer no longer refers to the original.
			Texture mainTexture = gObj.GetComponent<Renderer> ().sharedMaterial.mainTexture;
			Texture alphaMap = gObj.GetComponent<Renderer> ().sharedMaterial.GetTexture ("_AlphaMap");

			Material NewMaterial = new Material (BasicMat);
			NewMaterial.name += "_sil";
			gObj.GetComponent<Renderer> ().material = NewMaterial;

			gObj.GetComponent<Renderer> ().material.mainTexture = mainTexture;
			gObj.GetComponent<Renderer> ().material.SetTexture ("_AlphaMap", alphaMap);

			gObj.GetComponent<Renderer> ().material.color = ShadowColor.Value;

			// DestroyImmediate removes the colliders at once instead of at the end of the frame.
			if (gObj.GetComponent<BoxCollider> ())
				UnityEngine.Object.DestroyImmediate (gObj.GetComponent<BoxCollider> ());
	        if (gObj.GetComponent<MeshCollider> ())
				UnityEngine.Object.DestroyImmediate (gObj.GetComponent<MeshCollider> ());
		}

		void MakeObjSiluette (Transform Parent)
		{
			ObjCntr++;
			// All three checks must pass: a renderer, a shared material, and a main texture;
			// untextured nodes keep their original material.
			if (Parent.GetComponent<Renderer> () != null && Parent.GetComponent<Renderer> ().sharedMaterial != null && Parent.GetComponent<Renderer> ().sharedMaterial.mainTexture != null)
				this.CreateSiluette (Parent.gameObject);
			foreach (Transform child in Parent) {
				MakeObjSiluette (child);
			}
		}
	}
}
