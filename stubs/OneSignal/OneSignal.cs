// Stand-in for the OneSignal push SDK (global OneSignal class and its notification types): it keeps the
// settings, handlers and tags for tests to read; a test delivers an opened notification with DeliverOpened.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
#pragma warning disable CA2255 // [ModuleInitializer] hooks Host.Reset; the stand-ins belong to the application

/// <summary>The push service: initialisation through StartInit(...)...EndInit(), tags, and notifications.</summary>
public static class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public enum OSInFocusDisplayOption { Notification }

    /// <summary>The app id and Google project number of the last EndInit; null before.</summary>
    public static string AppId { get; private set; }
    public static string GoogleProjectNumber { get; private set; }
    /// <summary>The opened-notification handler set by the last EndInit.</summary>
    public static NotificationOpened OpenedHandler { get; private set; }
    public static OSInFocusDisplayOption inFocusDisplayType { get; private set; }
    /// <summary>Tags sent, by key.</summary>
    public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

    [ModuleInitializer]
    internal static void HookReset() => Host.ResetHooks += () =>
    {
        AppId = GoogleProjectNumber = null; OpenedHandler = null; inFocusDisplayType = default; Tags.Clear();
    };

    public static Builder StartInit(string appId, string googleProjectNumber) => new Builder(appId, googleProjectNumber);

    public static void SendTag(string key, string value) => Tags[key] = value;
    public static void SendTags(Dictionary<string, string> tags) { foreach (var t in tags) Tags[t.Key] = t.Value; }
    public static void ClearOneSignalNotifications() => Debug.Log("OneSignal: notifications cleared");

    /// <summary>Test side: the user opens a notification; the opened handler gets it. False when none is set.</summary>
    public static bool DeliverOpened(OSNotificationOpenedResult result)
    {
        if (OpenedHandler == null) return false;
        OpenedHandler(result);
        return true;
    }

    /// <summary>Collects the settings of StartInit; EndInit applies them.</summary>
    public sealed class Builder
    {
        readonly string _appId, _googleProjectNumber;
        NotificationOpened _opened;
        OSInFocusDisplayOption _display;
        internal Builder(string appId, string googleProjectNumber) { _appId = appId; _googleProjectNumber = googleProjectNumber; }

        public Builder HandleNotificationOpened(NotificationOpened handler) { _opened = handler; return this; }
        public Builder InFocusDisplaying(OSInFocusDisplayOption display) { _display = display; return this; }
        public void EndInit()
        {
            AppId = _appId; GoogleProjectNumber = _googleProjectNumber; OpenedHandler = _opened; inFocusDisplayType = _display;
            Debug.Log("OneSignal: initialised " + _appId);
        }
    }
}

/// <summary>A notification the user opened.</summary>
public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

/// <summary>The content of a notification.</summary>
public class OSNotificationPayload
{
    public string title, subtitle, body, bigPicture;
    public Dictionary<string, object> additionalData;
}
