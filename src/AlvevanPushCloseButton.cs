/*
 * Closes the push banner screen. A touch, or releasing Escape, logs a banner_close analytics event
 * and loads scene 0. The inProcess flag, shared with the linked open button, blocks further input
 * while either button is acting.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

[DisallowMultipleComponent]
public class AlvevanPushCloseButton : ButtonWidget
{
    [FullInspector.InspectorCategory("Action")]
    public AlvevanPushOpenButton openButton;

    protected override bool DoBreakTouch()
	{
        // Touches are refused when no open button is linked or when it has already started an
        // action, so opening and closing cannot both run.
        return openButton == null || openButton.inProcess;
	}

    protected override void DoTouch()
    {
        if (openButton == null) return;
		// The event reports the paid app id when that app is installed, otherwise the free one.
		var bundleID = MgCommonUtils.IsAppInstalled(ZalteRex.Services.Push.PushNotificationState.paidAppID) ? 
			ZalteRex.Services.Push.PushNotificationState.paidAppID : 
			ZalteRex.Services.Push.PushNotificationState.appID;
        Analytics.CustomEvent(ZalteRex.Services.Push.OneSignalPushController.eventPushName, new Dictionary<string, object>
        {
            { "bundleID", bundleID},
            { "state", "banner_close" }
        });
		// Set before loading so that Update and DoBreakTouch ignore further input during the scene
		// change.
		openButton.inProcess = true;
        AppState.instance.LoadScene(0);
    }

	// Update is called once per frame

	void Update()
	{
        // rest of the time, ignore
        if (openButton == null) return;
        if (openButton.inProcess) return;

		if (Input.GetKeyUp("escape")) 
		{
			// Resetting all input for this frame keeps other scripts from also seeing this Escape
			// release.
			Input.ResetInputAxes();
			this.Touch();
		}
	}
}
