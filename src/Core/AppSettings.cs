using System;
using System.Collections.Generic;
using FullInspector;
using RENNOVIA.Services.DynamicLinks;
using UnityEngine;

/// <summary>
/// App-wide settings asset, loaded once from Resources under Settings/AppSettings.asset: scene
/// indexes, UI defaults, the in-app purchase and get-full-version views, this app's identity, the
/// sister apps by key, push and effect settings.
/// </summary>
public class AppSettings : BaseScriptableObject<FullSerializerSerializer>
{
    private const string assetName = "AppSettings";
    private const string subPath = "Settings/";

    private static AppSettings _instance;

    public static AppSettings instance
    {
        get
        {
            if (_instance == null)
                _instance = MgUnityHelper.CreateFromResources<AppSettings>(subPath, assetName, ".asset");
            return _instance;
        }
    }

    public SceneSettings scene;
    public UISettings ui;
    public IAPSettings iap;
    public AppInfoSettings appInfo;

    /// <summary>
    /// Sister apps by app key (StringConstants.*AppKey).
    /// </summary>
    public Dictionary<string, AppDomainSettings> appDomain;

    /// <summary>
    /// When true, the installed state of the sister apps is checked again on resume.
    /// </summary>
    public bool refreshAppLinksWhenOnPause;

    public DynamicLinksSettings dynamicLinks;
    public PushSettings pns;
    public EffectSettings effect;

    [Serializable]
    public class SceneSettings
    {
        public int mainIndex;
        public int pushBannerIndex;
    }

    [Serializable]
    public class UISettings
    {
        /// <summary>
        /// The language at start, and the fallback of per-language settings.
        /// </summary>
        public CyreDorUILang defaultLang;
    }

    [Serializable]
    public class IAPSettings
    {
        /// <summary>
        /// Resources paths of the in-app purchase view prefab by language.
        /// </summary>
        public Dictionary<CyreDorUILang, string> uriPrefabs;
        public CyreDorUIViewMode uiViewMode;
        /// <summary>
        /// When true, closing a view also broadcasts PlayMaker events.
        /// </summary>
        public bool broadcastPMEvents;
        /// <summary>
        /// Seconds between the before-close and the close of a view.
        /// </summary>
        public float timeWaitBeforeClose;
        /// <summary>
        /// Resources paths of the get-full-version view prefab by language.
        /// </summary>
        public Dictionary<CyreDorUILang, string> getFullVersionUriPrefabs;
        public CyreDorUIViewMode getFullVersionViewMode;
    }

    [Serializable]
    public class AppInfoSettings
    {
        public CyreDorType activeAppType;
        /// <summary>
        /// When true, the get-full-version button first checks whether the full version is installed.
        /// </summary>
        public bool trackFullVersion;
        /// <summary>
        /// This app's tag among the sister apps; when empty, it is taken from the app identifiers.
        /// </summary>
        public string appTag;
        public string shortBundleId;
        public string googleProjectNumber;
        /// <summary>
        /// App id (package name) of the full version.
        /// </summary>
        public string fullVersionAppId;
        /// <summary>
        /// The publisher's name in the stores, for the developer page.
        /// </summary>
        public string developerName;

        public string activeAppTypeStr { get { return activeAppType.ToString(); } }

        /// <summary>
        /// The local URI that opens the full version on the device.
        /// </summary>
        public string GetFullVersionAppUrl()
        {
            return MgCommonUtils.GetAppLocalUri(fullVersionAppId);
        }

        /// <summary>
        /// The full version's page in the store.
        /// </summary>
        public string GetFullVersionUri()
        {
            return MgCommonUtils.GetAppStoreUri(fullVersionAppId);
        }

        public void UpdateAppTag(string tag)
        {
            appTag = tag;
        }
    }

    [Serializable]
    public class AppDomainSettings
    {
        /// <summary>
        /// The sister app's builds by type (freemium, paid, free).
        /// </summary>
        public Dictionary<CyreDorType, AppLinkSettings> appLinks;
        /// <summary>
        /// When true, a paid build of this app sends to the paid build of the sister app.
        /// </summary>
        public bool paidToPaid;
    }

    [Serializable]
    public class AppLinkSettings
    {
        public string appId;
    }

    [Serializable]
    public class DynamicLinksSettings
    {
        /// <summary>
        /// The app identifiers in use, set by AppsIdentifiersContoller; empty until then.
        /// </summary>
        [NonSerialized]
        public AppsIdentifiersState appsIndetifersState = new AppsIdentifiersState();
    }

    [Serializable]
    public class PushSettings
    {
        public bool enabled;
        public string oneSignalAppId;
        /// <summary>
        /// Seconds to wait before push notifications are set up.
        /// </summary>
        public float timeWaitPushInit;
    }

    [Serializable]
    public class EffectSettings
    {
        public BackScreenSettings crossPromoBannerBackScreen;
    }

    [Serializable]
    public class BackScreenSettings
    {
        public Color color;
    }
}
