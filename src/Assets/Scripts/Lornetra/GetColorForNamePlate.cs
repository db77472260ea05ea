/*
 * Gives this object's Border child a palette color that differs from the colors already on the
 * Border children of PODVESKA_1_CONTROL to PODVESKA_4_CONTROL. Start fills the palette, reads
 * those four colors, and draws again until the pick matches none of them. It then writes the pick
 * into the "_Color" property of its own Border's material.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Assets.Scripts.Lornetra
{
	public class GetColorForNamePlate : MonoBehaviour 
	{
		/// <summary>
		/// A color that is not read keeps its default of (0,0,0,0); no palette entry equals that,
		/// because every entry has alpha 1.
		/// </summary>
		Color _firstColor;
		Color _secondColor;
		Color _thirdColor;
		Color _backColor;

		/// <summary>
		/// The list is public, so any entries set in the inspector remain and Start appends the ten
		/// defaults after them.
		/// </summary>
		public List<Color> colorList = new List<Color> ();

		void Start ()
		{
			InitializeColorList ();

			GameObject nameObject = GameObject.Find ("PODVESKA_1_CONTROL");
			GameObject borderObject = nameObject.FindChild ("Border");
			if (borderObject != null) 
			{
				_firstColor = GetRendererColor (borderObject);
			}

			nameObject = GameObject.Find ("PODVESKA_2_CONTROL");
			borderObject = nameObject.FindChild ("Border");
			if (borderObject != null)
			{
				_secondColor = GetRendererColor (borderObject);
			}

			nameObject = GameObject.Find ("PODVESKA_3_CONTROL");
			borderObject = nameObject.FindChild ("Border");
			if (borderObject != null)
			{
				_thirdColor = GetRendererColor (borderObject);
			}

			nameObject = GameObject.Find ("PODVESKA_4_CONTROL");
			borderObject = nameObject.FindChild ("Border");
			if (borderObject != null)
			{
				_backColor = GetRendererColor (borderObject);
			}

			Color tempColor = GetColor();

			if(_firstColor == tempColor || _secondColor == tempColor ||
				_thirdColor == tempColor || _backColor == tempColor)
			{
				// The loop ends on the first draw that matches none of the four. The palette has
				// ten distinct entries and at most four are taken, so at least six choices remain.
				while(_firstColor == tempColor || _secondColor == tempColor ||
					   _thirdColor == tempColor || _backColor == tempColor)
				{
					tempColor = GetColor();
				}
			}
			Renderer gameObjectRenderer = gameObject.FindChild("Border").GetComponent<Renderer>();
			// Renderer.material gives this renderer its own material instance, so other objects
			// that share the asset keep their color.
			gameObjectRenderer.material.SetColor("_Color", tempColor);
		}

		public Color GetColor()
		{
			// With int arguments, Random.Range excludes the upper bound, so the index runs from 0
			// to Count-1. The list must not be empty.
			int tempIndex = Random.Range(0, colorList.Count);
			return colorList[tempIndex];
		}

		void InitializeColorList()
		{
			colorList.Add(new Color(1f, 0.94f, 0f, 1f));
			colorList.Add(new Color(1f, 0f, 0f, 1f));
			colorList.Add(new Color(1f, 0.45f, 0f, 1f));
			colorList.Add(new Color(1, 0.63f, 0, 1f));
			colorList.Add(new Color(0.5f, 0f, 1f, 1f));
			colorList.Add(new Color(0f, 0.78f, 1f, 1f));
			colorList.Add(new Color(0f, 0.13f, 1f, 1f));
			colorList.Add(new Color(0.43f, 0f, 0.43f, 1f));
			colorList.Add(new Color(0f, 1f, 0f, 1f));
			colorList.Add(new Color(0f, 0.86f, 0f, 1f));
		}

		Color GetRendererColor(GameObject gameObject)
		{
			// Returns (0,0,0,0) when the object has no Renderer.
			Color tempColor = new Color ();
			Renderer gameObjectRenderer = gameObject.GetComponent <Renderer> ();
			if (gameObjectRenderer != null) {
				tempColor = gameObjectRenderer.material.GetColor ("_Color");
			}
			return tempColor;
		}
	}
}
