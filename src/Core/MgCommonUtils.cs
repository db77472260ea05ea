using UnityEngine;

/// <summary>
/// Sister apps on the device and in the store, by app id (the package name).
/// </summary>
public static partial class MgCommonUtils
{
    public static bool IsAppInstalled(string appId)
    {
        return SysUtilsProxy.AppIsInstalled(GetAppLocalUri(appId));
    }

    /// <summary>
    /// The URI that opens the app on the device: its id as a URL scheme.
    /// </summary>
    public static string GetAppLocalUri(string appId)
    {
        return appId + "://";
    }

    /// <summary>
    /// Opens the app's page in the store.
    /// </summary>
    public static void GetAppInStore(string appId)
    {
        Application.OpenURL(GetAppStoreUri(appId));
    }

    /// <summary>
    /// The publisher's page in the store (AppSettings appInfo.developerName).
    /// </summary>
    public static string GetAppsDevUri()
    {
        var developer = System.Uri.EscapeDataString(AppSettings.instance.appInfo.developerName);
        return isAppleStore ? "itms-apps://itunes.apple.com/developer/" + developer : "market://search?q=pub:" + developer;
    }

    /// <summary>
    /// A PlayerPrefs and Remote Settings key prefix for the type: its name.
    /// </summary>
    public static string GetTypeToPlayerPrefs<T>()
    {
        return typeof(T).Name;
    }

    /// <summary>
    /// The app's page in the store.
    /// </summary>
    internal static string GetAppStoreUri(string appId)
    {
        return isAppleStore ? "itms-apps://itunes.apple.com/app/" + appId : "market://details?id=" + appId;
    }

    static bool isAppleStore
    {
        get { return MgUnityHelper.platform == CyreDorPlatform.ios || MgUnityHelper.platform == CyreDorPlatform.tvos; }
    }
}
