/*
 * Enables this object's BoxCollider and MeshRenderer only when the language is English, German or
 * Russian. It applies the current language in Awake, then follows LangUI messages until destroyed.
 * The context-menu items preview the two states using English and Italian.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Language_Enabled_Set : MonoBehaviour
{
	List <CyreDorUILang> supportedLangs;

	/// <summary>
	/// Fills the list in the constructor, so it already exists when Awake makes the first call.
	/// </summary>
	public Language_Enabled_Set ()
	{
		List<CyreDorUILang> lSupportedLangs = new List<CyreDorUILang> ();
		lSupportedLangs.Add (CyreDorUILang.en);
		lSupportedLangs.Add (CyreDorUILang.de);
		lSupportedLangs.Add (CyreDorUILang.ru);
		// Добавить новый этот язык в поддерживаемые.
		supportedLangs = lSupportedLangs;
	}

	private void OnChangeLangUI(CyreDorUILang newLang)
	{
		BoxCollider lColl = GetComponent<BoxCollider>(); 
		// Either component may be absent; each is toggled only when present.
		if(lColl)
		{
			lColl.enabled = supportedLangs.Contains(newLang);
		}
		MeshRenderer lRend = GetComponent<MeshRenderer>();
		if(lRend)
		{
			lRend.enabled = supportedLangs.Contains(newLang);
		}
	}

	[ContextMenu("SUP")]
	public void goSup()
	{
		OnChangeLangUI(CyreDorUILang.en);
	}

	[ContextMenu("UNSUP")]
	public void goUnSup()
	{
		OnChangeLangUI(CyreDorUILang.it);
	}

	void Awake()
	{
		OnChangeLangUI(GlobalSingletonBehaviour<AppState>.instance.currentLang);
		Messenger.AddListener<CyreDorUILang>("CyreDorUIViewEvent.LangUI", OnChangeLangUI);
	}
	
	void OnDestroy()
	{
		if (Messenger.eventTable.ContainsKey("CyreDorUIViewEvent.LangUI"))
		{
			// Removal is attempted only while the event key is still in the Messenger table.
			Messenger.RemoveListener<CyreDorUILang>("CyreDorUIViewEvent.LangUI", OnChangeLangUI);
		}
	}
}
