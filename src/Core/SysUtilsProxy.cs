using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device side: which apps are installed, opening apps, whether the device is a TV. Apps are
/// named by their local URI (MgCommonUtils.GetAppLocalUri).
/// </summary>
public static class SysUtilsProxy
{
    /// <summary>
    /// The apps installed on the device. Nothing fills it in the game: a test adds the apps it
    /// wants installed (and clears it).
    /// </summary>
    public static readonly HashSet<string> installedApps = new HashSet<string>();

    public static bool isTV
    {
        get { return Application.platform == RuntimePlatform.tvOS; }
    }

    public static bool AppIsInstalled(string appLocalUri)
    {
        return installedApps.Contains(appLocalUri);
    }

    /// <summary>
    /// Opens the app through its URI; with checkInstalled, only if it is installed. True when
    /// opened.
    /// </summary>
    public static bool OpenApp(string appLocalUri, bool checkInstalled = true)
    {
        if (checkInstalled && !AppIsInstalled(appLocalUri)) return false;
        Application.OpenURL(appLocalUri);
        return true;
    }
}
