/*
 * Button that writes its activeButton flag to the OneCharMode preference and broadcasts
 * OneCharMode_ReInit. Every listening instance then shows oneCharTrue or oneCharFalse to match. On
 * destroy it stops listening and forces OneCharMode to 1 for fr, es, pt, it and tr.
 */
using UnityEngine;
using System;

[DisallowMultipleComponent]
public class LettersGameModeButton : ButtonWidget
{
	[FullInspector.InspectorCategory("Action")]
	public GameObject oneCharTrue;
	[FullInspector.InspectorCategory("Action")]
	public GameObject oneCharFalse;
	[FullInspector.InspectorCategory("Action")]
	public bool activeButton;

	protected override void DoAwake()
	{
		ReInit();
		Messenger.AddListener ("OneCharMode_ReInit",ReInit);
	}
	
	private void ReInit()
	{
		// An unset preference counts as 0, so oneCharFalse is shown.
		bool lState = PlayerPrefs.GetInt ("OneCharMode", 0) == 1;
		oneCharTrue.SetActive (lState);
		oneCharFalse.SetActive (!lState);
	}
	
	protected override void DoTouch()
	{
		// activeButton true stores 1; false stores 0.
		PlayerPrefs.SetInt ("OneCharMode", !activeButton ? 0 : 1);

		// Broadcasts only while the event has a table entry, which this button's own listener
		// creates in DoAwake.
		if(Messenger.eventTable.ContainsKey("OneCharMode_ReInit")) 
		{
			Messenger.Broadcast ("OneCharMode_ReInit");
		}
	}

	protected override void DoDestroy()
	{
		if(Messenger.eventTable.ContainsKey("OneCharMode_ReInit")) 
		{
			Messenger.RemoveListener ("OneCharMode_ReInit",ReInit);
		}
		// Runs on every destroy, so for the listed languages the forced 1 replaces whatever the
		// player picked.
		ChangeMode();
			
	}

	/// <summary>
	/// Для определённых языков принудительно задавать режим с фоном, так как для такого языка нужны правила.
	/// </summary>
	private void ChangeMode()
	{
		string lLang = GlobalSingletonBehaviour<AppState>.instance.currentLangStr;
		if(lLang == "fr" || lLang == "es" || lLang == "pt" || lLang == "it" || lLang == "tr")		
			PlayerPrefs.SetInt("OneCharMode",1);
	}
}
