/*
 * Button that opens an app by key through AppsIdentifiersContoller and shows localAppLink or
 * storeAppLink depending on whether that app is installed. The appIsInstalled setter toggles those
 * objects and applies again the parental-gate choice saved in DoStart, which is off on TV. The
 * state is set in DoStart, again before every touch, and, when addListenerRefreshAppLink is on,
 * whenever mg_adChangeStateAppLink reports a change for this key.
 */
using System;
using System.Collections.Generic;
using RENNOVIA.Services.DynamicLinks;
using Alvevan;
using UnityEngine;
using FullInspector;
using UnityEngine.Analytics;

public class OpenAppLinkButton : ButtonWidget
{
    AppsIdentifiersContoller _appsIdentifiersController;
   
    [InspectorCategory("Action")]public bool addListenerRefreshAppLink = true;

    [InspectorCategory("Action")][InspectorMargin(16)]
    public string appKey;

    [InspectorCategory("Action")]
    [InspectorTooltip("Сделать актиным GameObject, когда AppLink локальная(приложение установленно)")]
    public GameObject localAppLink;

    [InspectorTooltip("Сделать актиным GameObject, когда AppLink магазтна(приложение не установленно)")]
    [InspectorCategory("Action")]
    public GameObject storeAppLink;

    [InspectorTooltip("Если false то позволяет блокировать обработку Touch через AppState.instance.lockWidgets")]
    [InspectorCategory("Action")]
    [InspectorMargin(16)]
    public bool ignoreLockWidget;

    bool _appIsInstalled;
    /// <summary>
    /// Gate choice saved in DoStart; it stays true until then.
    /// </summary>
    bool _parentalGateState = true;

    protected bool appIsInstalled
    {
        set
        {
            _appIsInstalled = value;
            
            // Either object may be left empty in the inspector; the null checks let a button show
            // only one of them.
            if (localAppLink != null)
                localAppLink.SetActive(_appIsInstalled);
            
            if (storeAppLink != null)
                storeAppLink.SetActive(!_appIsInstalled);

            // This value is overwritten just below: the gate follows the setting saved in
            // DoStart, and is always off on TV.
            widgetSettings.parentalGate = !_appIsInstalled;

            if (!SysUtilsProxy.isTV) widgetSettings.parentalGate = _parentalGateState ? true : false;
            else widgetSettings.parentalGate = false;
        }
    }

    /// <summary>
    /// The broadcast reaches every button, so each one filters by its own appKey.
    /// </summary>
    void OnRefreshAppLink(string a_appKey, bool isInstalled)
    {
        if (appKey == a_appKey)
            appIsInstalled = isInstalled;
    }

    #region ButtonWidget
    protected override void DoAwake()
    {
        _appsIdentifiersController = AppsIdentifiersContoller.instance;

        if (addListenerRefreshAppLink)
            Messenger.AddListener<string, bool>("mg_adChangeStateAppLink", OnRefreshAppLink);
    }

    protected override void DoStart()
    {
        // Stores the gate choice (the designer's, or one set by code after AddComponent) before
        // the appIsInstalled setter starts overwriting widgetSettings.parentalGate.
        _parentalGateState = widgetSettings.parentalGate;
        // Forces a fresh install check instead of using a cached value.
        appIsInstalled = _appsIdentifiersController.IsInstalled(appKey, true);
    }

    protected override bool DoBreakTouch()
    {
        // ignoreLockWidget lets this button work while AppState locks widgets; a disabled
        // canExecute still blocks it.
        return (!ignoreLockWidget && AppState.instance.lockWidgets) || !widgetSettings.canExecute;
    }

    protected override void DoTouch()
    {
        // Checks again right before acting, so the gate decision below uses the current install
        // state.
        appIsInstalled = _appsIdentifiersController.IsInstalled(appKey, true);

		Analytics.CustomEvent ("AppLink", new Dictionary<string, object>
		{
			{ "action", "touch" },
			{ "app", appKey }
		});

        if (widgetSettings.parentalGate)
            AppState.instance.parentalGateSvc.CreateUIView((p) =>
            {
                _appsIdentifiersController.OpenApp(appKey);
            });
        else
            _appsIdentifiersController.OpenApp(appKey);
    }

    protected override void DoDestroy()
    {
        // Mirrors DoAwake: the listener is removed only if it was added and its event entry still
        // exists.
        if (addListenerRefreshAppLink && Messenger.eventTable.ContainsKey("mg_adChangeStateAppLink"))
            Messenger.RemoveListener<string, bool>("mg_adChangeStateAppLink", OnRefreshAppLink);
    }
    #endregion
}
