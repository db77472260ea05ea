/*
 * Owns the single Get Full Version view and answers three Messenger events registered in DoAwake.
 * mg_gfvCreateUIView builds the view from a prefab chosen by language and replies with
 * mg_gfvShowUIView; mg_gfvCloseUIView starts a delayed release; mg_fvtAction opens the installed
 * full-version app. The view's mode bits are ORed into AppState.uiViewMode while the view exists
 * and are cleared on release. isClosingView and senderEvent let buttons refuse repeat taps and tag
 * analytics with the object that asked for the view.
 */
using UnityEngine;

/// <summary>
/// Создает и закрывает Get Full Version ui view
/// (достаточно добавить этот компонент в сцену)
/// </summary>
public class GFVController : GlobalSingletonBehaviour<GFVController>
{
    private GameObject _gfvUIViewInstance;
    private CyreDorUIViewMode _gfvUIViewMode;
    private GameObject _senderEvent;
    private bool __isclosing;

    private bool CreateUIView(GameObject parentUIView, GameObject sender)
    {
        // Only one view can exist at a time: a live instance, or a mode still set from an earlier
        // create, makes the request fail, and the reply then carries false.
        if (_gfvUIViewInstance != null || _gfvUIViewMode != CyreDorUIViewMode.none)
            return false;

        var gfvPrefabs = AppSettings.instance.iap.getFullVersionUriPrefabs;
        // The prefab path is looked up with the current language as the key and the default UI
        // language as the second key. If no resource loads, the method returns false before any
        // state changes.
        var prefabName = gfvPrefabs.SafeGetByDefKey(AppState.instance.currentLang, AppSettings.instance.ui.defaultLang);
        var gfvUIPrefab = Resources.Load(prefabName) as GameObject;
        if (gfvUIPrefab == null)
            return false;

        _gfvUIViewInstance = (GameObject)Instantiate(gfvUIPrefab);

        _gfvUIViewMode = AppSettings.instance.iap.getFullVersionViewMode;
        AppState.instance.uiViewMode |= _gfvUIViewMode;
        _gfvUIViewInstance.name = gfvUIPrefab.name;
        _senderEvent = sender;

        // Родить дочерним элементом
        if (parentUIView) {
            // Setting parent keeps world position and scale, so the prefab's local values are
            // copied back afterwards to place the view as authored under its parent.
            _gfvUIViewInstance.transform.parent = parentUIView.transform;

            _gfvUIViewInstance.transform.localPosition = gfvUIPrefab.transform.localPosition;
            _gfvUIViewInstance.transform.localScale = gfvUIPrefab.transform.localScale;
        }

        return true;
    }

    void OnCreateUIView(GameObject parentUIView, GameObject sender = null)
    {
        var result = CreateUIView(parentUIView, sender);
        Messenger.Broadcast("mg_gfvShowUIView", result);
    }

    public bool isClosingView {
        get { return __isclosing; }
    }

    void OnCloseUIView()
    {
        // A second close request during the wait, or one made with no view, is ignored; the flag
        // is cleared only when the delayed callback finishes.
        if (__isclosing || _gfvUIViewInstance == null)
            return;

        __isclosing = true;

        var settings = AppSettings.instance.iap;
        if (settings.broadcastPMEvents)
            PlayMakerFSM.BroadcastEvent("MG_GFV_BEFORE_CLOSE_UIVIEW");

        StartCoroutine(MgCoroutineHelper.WaitThenCallback(settings.timeWaitBeforeClose, () =>
        {
            if (RealaseUIView())
            {                
                Messenger.Broadcast("mg_gfvAfterCloseUIView");
                if (settings.broadcastPMEvents)
                    PlayMakerFSM.BroadcastEvent("MG_GFV_CLOSE_UIVIEW");
            }

            __isclosing = false;
        }));
    }

    public bool RealaseUIView()
    {
        _senderEvent = null;

        var appState = AppState.instance;
        appState.uiViewMode &= ~_gfvUIViewMode;
        // True only if a mode was still set, so a second release returns false and the after-close
        // events are not sent twice. Example: with uiViewMode A|B and mode B, the AND-NOT leaves
        // A.
        var result = _gfvUIViewMode != CyreDorUIViewMode.none;
        _gfvUIViewMode = CyreDorUIViewMode.none;

        if (_gfvUIViewInstance != null) {
            Destroy(_gfvUIViewInstance);
            _gfvUIViewInstance = null;
        }

        return result;
    }

    public GameObject senderEvent {
        get {
            return _senderEvent;
        }
    }

    /// <summary>
    /// The full version is installed: its view is the installed app itself.
    /// </summary>
    void OnFVTAction(FVTAction action)
    {
        if (action == FVTAction.CreateUIView || action == FVTAction.OpenApp)
            SysUtilsProxy.OpenApp(AppSettings.instance.appInfo.GetFullVersionAppUrl());
    }

    protected override void DoAwake()
    {
        Messenger.AddListener<GameObject, GameObject>("mg_gfvCreateUIView", OnCreateUIView);
        Messenger.AddListener("mg_gfvCloseUIView", OnCloseUIView);
        Messenger.AddListener<FVTAction>("mg_fvtAction", OnFVTAction);
    }

    protected override void DoDestroy()
    {
        // Each listener is removed only while its event name is still present in
        // Messenger.eventTable.
        if (Messenger.eventTable.ContainsKey("mg_gfvCreateUIView")) {
            Messenger.RemoveListener<GameObject, GameObject>("mg_gfvCreateUIView", OnCreateUIView);
        }
        if (Messenger.eventTable.ContainsKey("mg_gfvCloseUIView")) {
            Messenger.RemoveListener("mg_gfvCloseUIView", OnCloseUIView);
        }
        if (Messenger.eventTable.ContainsKey("mg_fvtAction")) {
            Messenger.RemoveListener<FVTAction>("mg_fvtAction", OnFVTAction);
        }
    }
}
