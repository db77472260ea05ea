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
		private int ObjCntr = 0;

		public Obdavik_CreateSiluettes_Action ()
		{
		}

		public override void OnEnter ()
		{
			GameObject Example = ExampleObj.Value;
			// An unknown shader name makes Shader.Find return null, so the material cannot be
			// built.
			Shader CustomShader = Shader.Find (ShaderName.Value);
			BasicMat = new Material (CustomShader);

			// Both color slots get the same shadow color.
			BasicMat.SetColor ("_ColorR", ShadowColor.Value);
			BasicMat.SetColor ("_ColorB", ShadowColor.Value);

			StoreObj = StoreGOVal.Value;
			StoreObj.name = Example.name + "_Siluette";

			GameObject ParentTransf;
				// The silhouette is built on a copy; the example object is left untouched.
				ParentTransf = GameObject.Instantiate(Example);
				ParentTransf.transform.parent = StoreObj.transform;
            MakeObjSiluette(ParentTransf.transform);
			Finish();
		}

		void CreateSiluette (GameObject gObj)
		{
			// Pupils and orbits are hidden by zero scale instead of getting a silhouette material.
			if (gObj.name.Contains ("PUPIL_") || gObj.name.Contains ("ORBIT_")) {
                gObj.transform.localScale = Vector3.zero;
            	return;
        	}
			GameObject _gObj = gObj;
			_gObj.name += "_siluette";
			// Textures are read before the material swap so the silhouette keeps the original
			// shape and alpha mask.
			Texture Tex1 = _gObj.GetComponent<Renderer> ().sharedMaterial.mainTexture;
			Texture Tex2 = _gObj.GetComponent<Renderer> ().sharedMaterial.GetTexture ("_AlphaMap");

			Material NewMaterial = new Material (BasicMat);
			NewMaterial.name += "_sil";
			_gObj.GetComponent<Renderer> ().material = NewMaterial;

			_gObj.GetComponent<Renderer> ().material.mainTexture = Tex1;
			_gObj.GetComponent<Renderer> ().material.SetTexture ("_AlphaMap", Tex2);

			_gObj.GetComponent<Renderer> ().material.color = ShadowColor.Value;

			// Colliders are removed at once so the silhouette cannot take clicks meant for the
			// real object.
			if (!!_gObj.GetComponent<BoxCollider> ())
				UnityEngine.Object.DestroyImmediate (_gObj.GetComponent<BoxCollider> ());
	        if (!!_gObj.GetComponent<MeshCollider> ())
				UnityEngine.Object.DestroyImmediate (_gObj.GetComponent<MeshCollider> ());
		}

		void MakeObjSiluette (Transform Parent)
		{
			ObjCntr++;
			// Only renderers with a main texture are converted; children are visited regardless.
			if (Parent.GetComponent<Renderer> () != null && Parent.GetComponent<Renderer> ().sharedMaterial != null && Parent.GetComponent<Renderer> ().sharedMaterial.mainTexture != null)
				this.CreateSiluette (Parent.gameObject);
			foreach (Transform child in Parent) {
				MakeObjSiluette (child);
			}
		}
	}
}
