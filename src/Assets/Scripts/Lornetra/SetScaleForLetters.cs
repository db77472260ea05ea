using UnityEngine;

namespace Assets.Scripts.Lornetra
{
	/// <summary>
	/// Sets the position and scale at Start by camera aspect. For example, 16:9 (1.78) takes the
	/// first branch and 3:2 (1.5) the second. 4:3 (1.33) takes the third, which changes only the
	/// scale.
	/// </summary>
	public class SetScaleForLetters : MonoBehaviour 
	{
		void Start ()
		{
			if(Camera.main.aspect >= 1.7)
			{
				transform.localPosition = new Vector3(4f, 15f, -1000f);
				transform.localScale = new Vector3(1.25f, 1.11f, 1f);
			}
			else if(Camera.main.aspect >= 1.5)
			{
				transform.localPosition = new Vector3(3f, 10f, -1000f);
				transform.localScale = new Vector3(1.2f, 1.13f, 1f);
			}
			else
			{
				transform.localScale = new Vector3(1.08f, 1f, 1f);
			}
		}
	}
}
