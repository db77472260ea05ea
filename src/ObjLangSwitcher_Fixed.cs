using System.Collections.Generic;
using FullInspector;
using UnityEngine;

/// <summary>
/// Унифицированный вид классов-компонентов, отвечающих за смену языка.
/// Компоненты следят за сменой языка. Объекты, в которые вшит компонент связаны с
/// явно заданным объектом, для дочернего языка.
/// </summary>
[DisallowMultipleComponent]
public class ObjLangSwitcher_Fixed : MonoBehaviour
{
    [System.Serializable]
    public class ObjectLangSwitcherSettings : BaseObject
    {
		[InspectorComment("словарь локализации объектов")]
		[InspectorMargin(18)]
		public Dictionary<CyreDorUILang, GameObject> langObjects;

    }
    public ObjectLangSwitcherSettings settings;
	CyreDorUILang? _curentLang;

	/// <summary>
	/// Deactivates the object for the current language and activates all others; a language missing
	/// from the dictionary falls back to the default language.
	/// </summary>
	private void OnChangeLangUI(CyreDorUILang newLang)
	{
		// Если словарь объектов не задан - возвращаемся.
		if(settings.langObjects == null)
		{	
			return;
		}
		// Skips repeat calls for the same language; on the first call _curentLang is still unset.
		if(_curentLang == newLang)
		{	
			return;
		}
		_curentLang = !settings.langObjects.ContainsKey(newLang)?AppSettings.instance.ui.defaultLang:newLang;

		// Выключаем объект текущего языка и включаем все остальные.
		foreach (var lang in settings.langObjects.Keys)
		{
			// Null entries are skipped so a partially filled dictionary still works.
			if (settings.langObjects[lang] != null) 
			{
				settings.langObjects[lang].SetActive (_curentLang!=lang);
			}
		}
	}

	// CALLBACKS
    void Awake()
    {
        // Applies the current language first, then listens for later changes.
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
