using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using ZalteRex.Services.Push;

/// <summary>
/// The push banner's open button: opens the pushed app (its paid version when that is installed)
/// or else its store page, then goes back to the first scene.
/// </summary>
[DisallowMultipleComponent]
public class AlvevanPushOpenButton : ButtonWidget
{
	/// <summary>
	/// Set while the banner is being left; both banner buttons refuse touches then.
	/// </summary>
	[System.NonSerialized]
	public bool inProcess;

	protected override bool DoBreakTouch()
	{
		// Like the close button, not held by the widget lock, which the banner scene does not own.
		return inProcess || !widgetSettings.canExecute;
	}

	protected override void DoTouch()
	{
		inProcess = true;
		RunThroughParentalGate(OpenApp, () => inProcess = false);
	}

	void OpenApp()
	{
		var appID = MgCommonUtils.IsAppInstalled(PushNotificationState.paidAppID) ?
			PushNotificationState.paidAppID :
			PushNotificationState.appID;
		var installed = MgCommonUtils.IsAppInstalled(appID);
		Analytics.CustomEvent(OneSignalPushController.eventPushName, new Dictionary<string, object>
		{
			{ "bundleID", appID },
			{ "state", "banner_open" }
		});
		if (installed)
			SysUtilsProxy.OpenApp(MgCommonUtils.GetAppLocalUri(appID));
		else
			MgCommonUtils.GetAppInStore(appID);
		AppState.instance.LoadScene(0);
	}
}
