/*
 * Sends the player to the store page for the full version, or to the full-version app when it is
 * installed. DoBreakTouch first refuses the tap if the widget cannot execute, widgets are locked,
 * or a view is showing, and it can then divert the tap through mg_fvtAction. DoTouch logs touch
 * and open analytics events, opens the store URI and broadcasts mg_gfvCloseUIView, optionally
 * behind the parental gate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using FullInspector;
using UnityEngine.Analytics;

[DisallowMultipleComponent]
public class GetFullVersionButton : ButtonWidget
{
    [InspectorMargin(16)]
    [InspectorHeader("Переход в стор на полную версию приложения")]
    [InspectorCategory("Action")]
    public bool checkShowUIView = false;

    /// <summary>
    /// Отпралять сообщение в PM: MG_GFV_BUTTON_DO_TOUCH
    /// </summary>
    [InspectorShowIf("usingPlayMaker")]
    [InspectorCategory("Action")]
    [InspectorTooltip("Отпралять сообщение в PM: MG_GFV_BUTTON_DO_TOUCH")]
    public bool broadcastDoTouchPMEvent = false;

    [InspectorCategory("Action")]
    public bool checkFullVersion = true;

    [InspectorCategory("Action")]
    [InspectorTooltip("Если false то позволяет блокировать обработку Touch через AppState.instance.lockWidgets")]
    public bool ignoreLockWidget = false;

    bool StartFVT()
    {
        var appSettings = AppSettings.instance;

        if (!appSettings.appInfo.trackFullVersion)
            return false;

        // When the full version is installed, GFVController handles this action by opening that
        // app, and returning true stops the store flow.
        if (SysUtilsProxy.AppIsInstalled(AppSettings.instance.appInfo.GetFullVersionAppUrl())) {
            Messenger.Broadcast("mg_fvtAction", FVTAction.CreateUIView);
            return true;
        }

        return false;
    }

    protected override bool DoBreakTouch()
    {
        var appState = AppState.instance;

        var result = !widgetSettings.canExecute
            || (checkShowUIView && appState.isShowUIView)
            || (appState.lockWidgets && !ignoreLockWidget)
        ;

        if (result)
            return true;

        // When checkFullVersion is off, result is already false here, so the touch proceeds.
        if (checkFullVersion)
            return StartFVT();

        return result;        
    }

    protected override void DoTouch()
    {
        var eventName = GetType().Name;
        var senderEvent = GFVController.instance.senderEvent;
        var senderName = string.Empty;
        var targetName = name;
        // senderEvent is the object that asked GFVController for the view; when it is set, its
        // converted name is appended after a hyphen, which splits events by caller.
        if (senderEvent != null) {
            senderName = senderEvent.name.ToUnityAnalytics();
            eventName += "-" + senderName;
        }
        targetName = targetName.ToUnityAnalytics();

        Analytics.CustomEvent(eventName, new Dictionary<string, object>() { { "target", targetName }, { "action", "touch" } });

        if (widgetSettings.parentalGate) {
            // Behind the gate, the open event, the store launch, the close broadcast and the
            // PlayMaker event run only inside the callback that the gate service invokes.
            AppState.instance.parentalGateSvc.CreateUIView(p =>
            {                
                Analytics.CustomEvent(eventName, new Dictionary<string, object>() { { "target", targetName }, { "action", "open" } });

                MgCommonUtils.OpenUriWithAudit(this, AppSettings.instance.appInfo.GetFullVersionUri());
                Messenger.Broadcast("mg_gfvCloseUIView");
                if (broadcastDoTouchPMEvent)
                    PlayMakerFSM.BroadcastEvent("MG_GFV_BUTTON_DO_TOUCH");
            });
        } else {
            Analytics.CustomEvent(eventName, new Dictionary<string, object>() { { "target", targetName }, { "action", "open" } });
            MgCommonUtils.OpenUriWithAudit(this, AppSettings.instance.appInfo.GetFullVersionUri());
            Messenger.Broadcast("mg_gfvCloseUIView");
            if (broadcastDoTouchPMEvent)
                PlayMakerFSM.BroadcastEvent("MG_GFV_BUTTON_DO_TOUCH");
        }
    }
}
