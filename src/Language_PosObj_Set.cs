/*
 * Moves this object to supportedLangPos when the language is English, German or Russian, and to
 * unsupportedLangPos otherwise. Awake places it for the current language, LangUI messages move it
 * later, and the context-menu items preview both spots with English and Italian.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Language_PosObj_Set : MonoBehaviour
{
	public Vector3 supportedLangPos;
	public Vector3 unsupportedLangPos;

	List <CyreDorUILang> supportedLangs;

	public Language_PosObj_Set ()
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
	
		if(supportedLangs.Contains(newLang))
		{
			// Both positions are local, so they are relative to the parent.
			transform.localPosition = supportedLangPos;
		}
		else
		{
			transform.localPosition = unsupportedLangPos;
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
		// Places the object for the language current at Awake, before any message arrives.
		OnChangeLangUI(GlobalSingletonBehaviour<AppState>.instance.currentLang);
		Messenger.AddListener<CyreDorUILang>("CyreDorUIViewEvent.LangUI", OnChangeLangUI);
	}
	
	void OnDestroy()
	{
		if (Messenger.eventTable.ContainsKey("CyreDorUIViewEvent.LangUI"))
		{
			Messenger.RemoveListener<CyreDorUILang>("CyreDorUIViewEvent.LangUI", OnChangeLangUI);
		}
	}
}
