/*
 * Reports the rate window's lifecycle to Unity Analytics as RateThisApp custom events: Create at
 * Start, Close on destroy and Touch on mouse down, each tagged with a menu type.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class RateThisApp_Anal : MonoBehaviour 
{
	string RateMenuType;

	void Start()
	{
		bool IsDangerMode = (PlayerPrefs.GetInt ("DangerMode") == 1);
		bool IsZeroState = (PlayerPrefs.GetInt ("ZeroRateAppMenu") == 1);

		// DangerMode takes precedence over ZeroRateAppMenu; absent keys read as 0, which gives
		// First.
		RateMenuType = IsDangerMode ? "Danger" : (IsZeroState ? "Zero" : "First");

		Analytics.CustomEvent ("RateThisApp", new System.Collections.Generic.Dictionary<string, object>    
		{
			{ "MenuType", RateMenuType},
			{ "Action", "Create" }
		});
	}

	void OnDestroy()
	{
		Analytics.CustomEvent ("RateThisApp", new System.Collections.Generic.Dictionary<string, object>    
		{
			{ "MenuType", RateMenuType},
			{ "Action", "Close" }
		});
	}

	void OnMouseDown()
	{
		Analytics.CustomEvent ("RateThisApp", new System.Collections.Generic.Dictionary<string, object>    
		{
			{ "MenuType", RateMenuType},
			{ "Action", "Touch" }
		});
	}
}
