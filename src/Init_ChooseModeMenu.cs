/*
 * Acts only while the stored ModeChoosed flag is not 1. It may randomize OneCharMode, shows the
 * mode menu unless ChooseModeMenu is 0, sets ModeChoosed, and removes itself on either path.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class Init_ChooseModeMenu : MonoBehaviour 
{
	public GameObject chooseModeMenu;

	// Use this for initialization
	void Start ()
	{
		bool lModeChoosed = PlayerPrefs.GetInt ("ModeChoosed", 0) == 1?true:false;
		bool lChooseModeMenu = PlayerPrefs.GetInt ("ChooseModeMenu", 1)==1?true:false;
		bool lModeRandomValue=PlayerPrefs.GetInt ("ModeRandomValue", 0)==1?true:false;

		if (lModeChoosed) 
		{
			Destroy (this);
			return;
		}
		if (lModeRandomValue)
		{
			// Random.Range with int bounds excludes the upper bound, so this stores 0 or 1.
			PlayerPrefs.SetInt ("OneCharMode", Random.Range(0,2));
		}

		if (lChooseModeMenu) 
		{
			Instantiate (chooseModeMenu);
		}
		PlayerPrefs.SetInt ("ModeChoosed", 1);
		Destroy (this);
	}
}
