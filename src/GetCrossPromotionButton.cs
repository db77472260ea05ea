/*
 * Button that opens the cross-promotion UIView, or sends the user to the developer's store page
 * instead. The store page is used when that is configured, when the current language has no
 * localization, or when no apps are listed for it. A touch passes DoTouch's guards, then an
 * optional parental gate, then OnAction. OnAction disables canExecute and broadcasts
 * mg_cpCreateUIView with UIContainer, either at once or between a fade-out and a fade-in.
 * canExecute comes back only through the mg_cpShowUIView (hide) and mg_cpAfterCloseUIView messages
 * registered in DoAwake, so touches are ignored while the view is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RENNOVIA.Services.DynamicLinks;
using Alvevan;
using Alvevan.Effects;
using UnityEngine;
using FullInspector;
using HutongGames.PlayMaker;
using UnityEngine.Analytics;

[DisallowMultipleComponent]
public class GetCrossPromotionButton : ButtonWidget
{
    /// <summary>
    /// When true and UIContainer is left empty, DoAwake fills it with AppState's uiContainer.
    /// </summary>
    [InspectorCategory("Action")]
    [InspectorName("Auto Bind UIContainer")]
    public bool autoBindUIContainer = true;

    [InspectorHeader("Настройки создания UIView")]
    [InspectorTooltip("Родительский объект для загружаемого префаба UIView")]
    [InspectorCategory("Action")]
    [InspectorName("UIContainer")]
    public GameObject UIContainer = null;

    [InspectorTooltip("Отпралять сообщение в PM: MG_CP_OPEN_UIVIEW")]
    [InspectorCategory("Action")]
    [InspectorShowIf("usingPlayMaker")]
    public bool broadcastDoTouchPMEvent = false;

    /// <summary>
    /// With fading off, OnAction creates the view at once and the two fade times are not used.
    /// </summary>
    [InspectorComment(CommentType.None, "Эффект перехода")]
    [InspectorCategory("Action")]
    public bool fading = true;
    [InspectorCategory("Action")]
    [InspectorShowIf("fading")]
    public float fadingOutTime = 0.5f;
    [InspectorCategory("Action")]
    [InspectorShowIf("fading")]
    public float fadingInTime = 0.5f;

    /// <summary>
    /// Decides whether the developer-page fallback, used for an unsupported language or an empty
    /// app list, goes through the parental gate.
    /// </summary>
    [InspectorCategory("Action")]
    [InspectorComment(CommentType.None, "Parental Gate на банере для других языков")]
    public bool useParentalGateForNoneSupportLang = true;

    /// <summary>
    /// Takes precedence over every other path in DoTouch and is always placed behind the parental
    /// gate.
    /// </summary>
    [InspectorComment(CommentType.None, "Всегда переходить на страницу разработчика")]
    [InspectorCategory("Action")]
    public bool allwaysOpenDeveloperPage = false;

    AppState _appState;
	/// <summary>
	/// Analytics event name, set in DoAwake to the concrete type's full name so that subclasses
	/// report under their own name.
	/// </summary>
	string _eventName = string.Empty;
    
    bool isUIContainer { get { return UIContainer != null || autoBindUIContainer; }}

    /// <summary>
    /// Вызывается когда показывается и скрывается UIView
    /// </summary>
    /// <param name="isShow">Если true то UIView показывается</param>
    void OnShowUIView(bool isShow)
    {
           // Hiding the view enables again the button that OnAction disabled.
           if (!isShow && !widgetSettings.canExecute) widgetSettings.canExecute = true;
    }

    protected void OnActiveMainObjects(bool isActive)
    {
    }

    /// <summary>
    /// Вызывается после того как UIView полностью скрылася
    /// </summary>
    void OnAfterCloseUIView()
    {
        widgetSettings.canExecute = true;
    }

    protected void OnAction()
    {
        // Blocks further touches until the view is hidden or closed.
        widgetSettings.canExecute = false;

		Analytics.CustomEvent(_eventName, new Dictionary<string, object>
        {
			{ "action", "open" }
        });

        if (broadcastDoTouchPMEvent) 
            PlayMakerFSM.BroadcastEvent("MG_CP_OPEN_UIVIEW");

        if (!fading)
        {
            Messenger.Broadcast<GameObject>("mg_cpCreateUIView", UIContainer);
            return;
        }

		MgScreenFaderController.Run(Alvevan.Effects.CyreDorFadingMode.OutContinued, fadingOutTime);
        StartCoroutine(RoutineAction());
    }

    IEnumerator RoutineAction()
    {
        // Timing with the default 0.5 s values: the fade-out starts, the view is created 0.6 s
        // later, and after another 0.1 s the fade-in runs for 0.5 s.
        yield return new WaitForSeconds(fadingOutTime + 0.1f);
        Messenger.Broadcast<GameObject>("mg_cpCreateUIView", UIContainer);
        yield return new WaitForSeconds(0.1f);
		MgScreenFaderController.Run(CyreDorFadingMode.In, fadingInTime);
    }


    #region BUTTON WIDGET
    protected override void DoAwake()
    {
        base.DoAwake();
        _appState = AppState.instance;
        
        if (UIContainer == null && autoBindUIContainer)
            UIContainer = _appState.uiContainer;

        // These listeners are removed again in DoDestroy.
        Messenger.AddListener<bool>("mg_cpShowUIView", OnShowUIView);
        Messenger.AddListener("mg_cpAfterCloseUIView", OnAfterCloseUIView);
        Messenger.AddListener<bool>("mg_uiActiveMSObjects", OnActiveMainObjects);

		_eventName = this.GetType().FullName;
    }

    protected override bool DoBreakTouch()
    {
		return !widgetSettings.canExecute ||  _appState.isShowUIView || _appState.lockWidgets;
    }

    protected override void DoTouch()
    {
		// Repeats the DoBreakTouch conditions, so DoTouch itself stops while the button is
		// disabled, a view is shown or widgets are locked.
		if (!widgetSettings.canExecute || _appState.isShowUIView || _appState.lockWidgets) 
            return;

		Analytics.CustomEvent (_eventName, new Dictionary<string, object>
		{
			{ "action", "touch" }
		});

        if (allwaysOpenDeveloperPage)
        {
            _appState.parentalGateSvc.CreateUIView((p) => 
            {
				Analytics.CustomEvent (_eventName, new Dictionary<string, object>
				{
					{ "action", "openStore" }
				});
                Application.OpenURL(MgCommonUtils.GetAppsDevUri());
            });
            return;
        }

        CyreDorUILang lang = _appState.currentLang;
        // A language that CPStateController has no localization for goes to the developer page
        // instead of the promotion view.
        if (!CPStateController.isLocalization(lang))
        {
            if (useParentalGateForNoneSupportLang)
            {
                _appState.parentalGateSvc.CreateUIView(p =>
                {
			        Analytics.CustomEvent (_eventName, new Dictionary<string, object>
			        {
				        { "action", "openStore" }
			        });
                    Application.OpenURL(MgCommonUtils.GetAppsDevUri());
                });
            }
            else
            {
                Analytics.CustomEvent (_eventName, new Dictionary<string, object>
		        {
			        { "action", "openStore" }
		        });
                Application.OpenURL(MgCommonUtils.GetAppsDevUri());
            }

            return;
        }

        // The same fallback applies when the current language has no apps to promote.
        if (CPStateController.instance.isEmptyAppListForCurrentLang)
        {
            if (useParentalGateForNoneSupportLang)
            {
                _appState.parentalGateSvc.CreateUIView(p =>
                {
			        Analytics.CustomEvent (_eventName, new Dictionary<string, object>
			        {
				        { "action", "openStore" }
			        });
                    Application.OpenURL(MgCommonUtils.GetAppsDevUri());
                });
            }
            else
            {
                Analytics.CustomEvent (_eventName, new Dictionary<string, object>
		        {
			        { "action", "openStore" }
		        });
                Application.OpenURL(MgCommonUtils.GetAppsDevUri());
            }

            return;
        }


        // Sent before any gate is shown; if the gate is cancelled, mg_cpCancelCreateUIView
        // follows, but only when its event has an entry.
        Messenger.Broadcast("mg_cpBeforeCreateUIView");
        if (widgetSettings.parentalGate)
            _appState.parentalGateSvc.CreateUIView(p => OnAction(),
                r => { if (Messenger.eventTable.ContainsKey("mg_cpCancelCreateUIView")) Messenger.Broadcast("mg_cpCancelCreateUIView"); });
        else OnAction();
    }

    protected override void DoDestroy()
    {
        // Each listener is removed only when its event still has an entry in the messenger table.
        if (Messenger.eventTable.ContainsKey("mg_cpShowUIView"))
            Messenger.RemoveListener<bool>("mg_cpShowUIView", OnShowUIView);
        
		if (Messenger.eventTable.ContainsKey("mg_cpAfterCloseUIView"))
            Messenger.RemoveListener("mg_cpAfterCloseUIView", OnAfterCloseUIView);

		if (Messenger.eventTable.ContainsKey("mg_uiActiveMSObjects"))
            Messenger.RemoveListener<bool>("mg_uiActiveMSObjects", OnActiveMainObjects);
    }
    #endregion
}
