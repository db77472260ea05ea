/*
 * On destroy, sends a FirstMode_Init analytics event whose Mode is "Letters" when the stored
 * OneCharMode is 1, and "Sounds/Syllables" otherwise, including when it is unset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class BOX_Send_Mode_Event : MonoBehaviour 
{
	void OnDestroy()
	{
		Dictionary<string, object> lParameters = new Dictionary<string, object>
		{
			{"Mode", PlayerPrefs.GetInt("OneCharMode",0) == 1?"Letters":"Sounds/Syllables"}
		};
		Analytics.CustomEvent("FirstMode_Init", lParameters);
	}
}
