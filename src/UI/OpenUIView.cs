using FullInspector;
using UnityEngine;

/// <summary>
/// Opens a UI view: the view prefab is created under AppState's UI container, scaled by
/// scaleUIView, and its mode is added to AppState.uiViewMode. The message
/// "CyreDorUIViewEvent.CloseUIView" with that mode closes it. Refuses while any view is shown.
/// With modeUIView BuyFullVersionView it asks GFVController for its view ("mg_gfvCreateUIView").
/// </summary>
public class OpenUIView : ButtonWidget
{
	[InspectorCategory("Action")]
	public GameObject prefabUIView;
	[InspectorCategory("Action")]
	public CyreDorUIViewMode modeUIView = CyreDorUIViewMode.InfoView;
	[InspectorCategory("Action")]
	public Vector3 scaleUIView = Vector3.one;

	GameObject _uiView;

	/// <summary>
	/// The prefab of the view to open.
	/// </summary>
	protected virtual GameObject uiViewPrefab
	{
		get { return prefabUIView; }
	}

	/// <summary>
	/// Whether the view takes its prefab's name; otherwise it keeps its clone's "name(Clone)".
	/// </summary>
	protected virtual bool viewTakesPrefabName
	{
		get { return true; }
	}

	void CreateUIView()
	{
		if (modeUIView == CyreDorUIViewMode.BuyFullVersionView)
		{
			Messenger.Broadcast<GameObject, GameObject>("mg_gfvCreateUIView", AppState.instance.uiContainer, gameObject);
			return;
		}
		var prefab = uiViewPrefab;
		if (prefab == null || _uiView != null)
			return;

		var appState = AppState.instance;
		_uiView = Instantiate(prefab);
		if (viewTakesPrefabName)
			_uiView.name = prefab.name;
		if (appState.uiContainer != null)
		{
			_uiView.transform.parent = appState.uiContainer.transform;
			_uiView.transform.localPosition = prefab.transform.localPosition;
		}
		_uiView.transform.localScale = Vector3.Scale(prefab.transform.localScale, scaleUIView);
		appState.uiViewMode |= modeUIView;
	}

	void OnCloseUIView(CyreDorUIViewMode mode)
	{
		if (_uiView == null || (mode & modeUIView) == 0)
			return;
		// Cleared first: destroying the view may send this message again.
		var uiView = _uiView;
		_uiView = null;
		AppState.instance.uiViewMode &= ~modeUIView;
		Destroy(uiView);
	}

	protected override void DoAwake()
	{
		Messenger.AddListener<CyreDorUIViewMode>("CyreDorUIViewEvent.CloseUIView", OnCloseUIView);
	}

	protected override bool DoBreakTouch()
	{
		return base.DoBreakTouch() || AppState.instance.isShowUIView;
	}

	protected override void DoTouch()
	{
		RunThroughParentalGate(CreateUIView);
	}

	protected override void DoDestroy()
	{
		if (Messenger.eventTable.ContainsKey("CyreDorUIViewEvent.CloseUIView"))
			Messenger.RemoveListener<CyreDorUIViewMode>("CyreDorUIViewEvent.CloseUIView", OnCloseUIView);
		// The view goes with the scene; only its mode has to be given back.
		if (_uiView != null)
			AppState.instance.uiViewMode &= ~modeUIView;
	}
}
