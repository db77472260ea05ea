using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Lornetra
{
	/// <summary>
	/// Keeps AppState.breakScroll set while this object exists and clears both breakScroll and
	/// lockWidgets when it is destroyed.
	/// </summary>
	public class InterfaceUnlockOnDestroy : MonoBehaviour 
	{
		void OnDestroy()
		{
			GlobalSingletonBehaviour<AppState>.instance.breakScroll = false;
			GlobalSingletonBehaviour<AppState>.instance.lockWidgets = false;
		}

		void Awake()
		{
			GlobalSingletonBehaviour<AppState>.instance.breakScroll = true;
		}

		void Update()
		{
			// This is an exact name match, so a name with a "(Clone)" suffix does not clear
			// lockWidgets.
			if(gameObject.name == "InAppUIViewControl")
			{
				GlobalSingletonBehaviour<AppState>.instance.lockWidgets = false;
			}
		}
	}
}
