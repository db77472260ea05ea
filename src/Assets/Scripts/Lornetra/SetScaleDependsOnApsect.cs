using UnityEngine;

namespace Assets.Scripts.Lornetra
{
	/// <summary>
	/// Picks one of three scale and position sets from the main camera's aspect in Awake.
	/// </summary>
	public class SetScaleDependsOnApsect : MonoBehaviour 
	{
		public Vector3 iPhoneScale = Vector3.one;
		public Vector3 iPhonePosition = new Vector3(0f, 0f, -9950f);

		public Vector3 iPhone5Scale = Vector3.one;
		public Vector3 iPhone5Position = new Vector3(0f, 0f, -9950f);

		public Vector3 iPadScale = Vector3.one;
		public Vector3 iPadPosition = new Vector3(0f, 0f, -9950f);

		void Awake()
		{
			float tempCameraAspect = Camera.main.aspect;
			// Aspect 1.75 and above, for example 16:9 at 1.78, uses the iPhone5 set; 1.5 (3:2) to 1.75
			// the iPhone set; anything narrower, such as 4:3 at 1.33, the iPad set.
			if(tempCameraAspect >= 1.75f) 
			{
				transform.localScale = iPhone5Scale;
				transform.localPosition = iPhone5Position;
			} 
			else if(tempCameraAspect >= 1.5f) 
			{
				transform.localScale = iPhoneScale;
				transform.localPosition = iPhonePosition;
			}
			else
			{
				transform.localScale = iPadScale;
				transform.localPosition = iPadPosition;
			}
		}
		void OnDestroy()
		{
			// Closing a menu or settings view shows the stamp again.
			if(name.Contains("_Menu") || name.Contains("Settings"))
			{
				StampHide.EnabledStamp(true);
			}
		}
	}
}
