using UnityEngine;
using System.Collections.Generic;
namespace Assets.Scripts.Lornetra
{
	/// <summary>
	/// At Start, puts one of six fixed colors, chosen at random, into the "_Color" property of this
	/// object's own material instance.
	/// </summary>
	public class SetRandomColor : MonoBehaviour 
	{
		List<Color> _colorList = new List<Color> ();
		void Start () 
		{
			InitializeColorList ();
			Color tempRandomColor = GetColor ();
			Renderer gameObjectRenderer = gameObject.GetComponent<Renderer>();
			gameObjectRenderer.material.SetColor ("_Color", tempRandomColor);
		}
		
		public Color GetColor()
		{
			// The list is filled only in Start. Called earlier, the list is empty, Range returns
			// 0, and indexing it throws.
			int tempIndex = Random.Range(0, _colorList.Count);
			return _colorList[tempIndex];
		}

		void InitializeColorList()
		{
			_colorList.Add(new Color(1f, 0.94f, 0f, 1f));
			_colorList.Add(new Color(1f, 0f, 0f, 1f));
			_colorList.Add(new Color(1f, 0.45f, 0f, 1f));
			_colorList.Add(new Color(1, 0.63f, 0, 1f));

			_colorList.Add(new Color(0f, 1f, 0f, 1f));
			_colorList.Add(new Color(0f, 0.86f, 0f, 1f));
		}
	}
}
