/*
 * Swaps this object's material and mesh between a supported and an unsupported pair, depending on
 * whether the language is English, German or Russian. Awake applies the current language, LangUI
 * messages reapply it later, and the context-menu items preview each pair with English and
 * Italian.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Language_Mesh_Mat_Set : MonoBehaviour
{
	public Material supMat;
	public Material unsupMat;

	public Mesh supMesh;
	public Mesh unsupMesh;

	List <CyreDorUILang> supportedLangs;

	/// <summary>
	/// A language added to this list must also be added to the same list in the other two language
	/// components to keep them in agreement.
	/// </summary>
	public Language_Mesh_Mat_Set ()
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
		MeshRenderer lRend = GetComponent<MeshRenderer>();
		MeshFilter lFilt = GetComponent<MeshFilter>();
		// Renderer and filter are each updated only when present, so an object with just one of
		// them still works.
		if(lRend)
		{
			lRend.material = supportedLangs.Contains(newLang)?supMat:unsupMat;
		}
		if(lFilt)
		{
			lFilt.mesh = supportedLangs.Contains(newLang)?supMesh:unsupMesh;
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
			Messenger.RemoveListener<CyreDorUILang>("CyreDorUIViewEvent.LangUI", OnChangeLangUI);
		}
	}
}
