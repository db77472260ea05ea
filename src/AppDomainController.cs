/*
 * Tracks, for each app domain key from AppSettings, whether a linked app is installed, and opens
 * that app or its store page on request. DoAwake seeds _appLinkLocal with false for every
 * configured domain and probes each one through CheckAppLink. Start, and each resume when the
 * setting allows it, schedule RefreshAppLinks, which probes all keys again and broadcasts
 * mg_adChangeStateAppLink for any key whose state flipped. CheckAppLink and GoAppLink use the same
 * lookup order: a freemium link first, then paid with a free fallback, then free. GoAppLink also
 * writes what it saw back into the cache, so AppIsInstalled reflects the last open attempt.
 */
using System.Collections.Generic;

using Alvevan;
using UnityEngine;
using RENNOVIA.Services.DynamicLinks;
using UnityEngine.Analytics;

public class AppDomainController : GlobalSingletonBehaviour<AppDomainController>
{
    /// <summary>
    /// Domain settings keyed by app key, taken from AppSettings in DoAwake; a key missing here
    /// makes CheckAppLink, GoAppLink and UseParentalGateToPaidApp return false.
    /// </summary>
    Dictionary<string, AppSettings.AppDomainSettings> _appDomains;
    /// <summary>
    /// Cached install state per app key; DoAwake adds every domain key, and later writes only
    /// happen after a key passes the _appDomains check.
    /// </summary>
    Dictionary<string, bool> _appLinkLocal;
    /// <summary>
    /// Copy of refreshAppLinksWhenOnPause; when false, resuming the app triggers no refresh.
    /// </summary>
    bool _refreshStatus;
    /// <summary>
    /// Type of the running app, captured once in DoAwake and read only by UseParentalGateToPaidApp.
    /// </summary>
    CyreDorType _appType;

    public bool AppIsInstalled(string appKey, bool forceCheck = false)
    {
        // CheckAppLink does not add an empty or unknown key, so the ContainsKey guard below then
        // returns false instead of throwing.
        if (forceCheck) CheckAppLink(appKey);

        return _appLinkLocal.ContainsKey(appKey) && _appLinkLocal[appKey];
    }

    public void RefreshAppLinks()
    {
        // Iterates over a copy of the keys because CheckAppLink writes into _appLinkLocal while
        // the loop runs.
        foreach (string key in new List<string>(_appLinkLocal.Keys))
        {
            bool oldValue = _appLinkLocal[key];
            CheckAppLink(key);

            // Only a real change is announced, e.g. false before and true after the user installed
            // the app; nothing is sent when the messenger table has no entry for the event.
            if (oldValue != _appLinkLocal[key] && Messenger.eventTable.ContainsKey("mg_adChangeStateAppLink"))
                Messenger.Broadcast("mg_adChangeStateAppLink", key, _appLinkLocal[key]);
        }
    }

    public bool UseParentalGateToPaidApp(string appKey)
    {
        if (string.IsNullOrEmpty(appKey)) return false;
        if (!_appDomains.ContainsKey(appKey)) return false;

        AppSettings.AppDomainSettings appDomain = _appDomains[appKey];
        Dictionary<CyreDorType, AppSettings.AppLinkSettings> appLinks = _appDomains[appKey].appLinks;

        // Example traces: links {paid} give true; {paid, free} give true only when the domain sets
        // paidToPaid and this app runs as paid; {free} or {freemium, free} give false.
        if (appLinks.Keys.Count == 1 && appLinks.ContainsKey(CyreDorType.paid)) return true;

        if (appLinks.ContainsKey(CyreDorType.paid)) 
            return appDomain.paidToPaid && _appType == CyreDorType.paid;

        return false;
    }

    /// <summary>
    /// Logs an AppLink analytics event either way. Returns true when a freemium or paid link was
    /// handled; the free-only branch still opens something but falls through to false, as does an
    /// empty or unknown key.
    /// </summary>
    public bool GoAppLink(string appKey)
    {
        if (string.IsNullOrEmpty(appKey)) return false;
        if (!_appDomains.ContainsKey(appKey)) return false;

        AppSettings.AppDomainSettings appDomain = _appDomains[appKey];
        Dictionary<CyreDorType, AppSettings.AppLinkSettings> appLinks = appDomain.appLinks;
        bool paidToPaid = appDomain.paidToPaid;

        // A freemium link takes precedence over any paid or free entry of the same domain.
        if (appLinks.ContainsKey(CyreDorType.freemium))
        {
            string appId = appLinks[CyreDorType.freemium].appId;
            string appLink = MgCommonUtils.GetAppLocalUri(appId);

            if (SysUtilsProxy.AppIsInstalled(appLink))
            {
                _appLinkLocal[appKey] = true;
				Analytics.CustomEvent ("AppLink", new Dictionary<string, object>
				{
					{ "action", "open" },
					{ "app", appKey }
				});
                SysUtilsProxy.OpenApp(appLink);
            }
            else
            {
                _appLinkLocal[appKey] = false;
				Analytics.CustomEvent ("AppLink", new Dictionary<string, object>
				{
					{ "action", "openStore" },
					{ "app", appKey }
				});
                MgCommonUtils.GetAppInStore(appId);
            }

            return true;
        }

        if (appLinks.ContainsKey(CyreDorType.paid))
        {
            string appId = appLinks[CyreDorType.paid].appId;
            string appLink = MgCommonUtils.GetAppLocalUri(appId);

            if (SysUtilsProxy.AppIsInstalled(appLink))
            {
				Analytics.CustomEvent ("AppLink", new Dictionary<string, object>
				{
					{ "action", "open" },
					{ "app", appKey }
				});
                
				_appLinkLocal[appKey] = true;
                SysUtilsProxy.OpenApp(appLink);
            }
            else if (appLinks.ContainsKey(CyreDorType.free))
            {
                // The paid app is missing but a free variant exists, so the free app is tried
                // next; appIdPaid keeps the paid id for the store choice below.
                string appIdPaid = appId;

                appId = appLinks[CyreDorType.free].appId;
                appLink = MgCommonUtils.GetAppLocalUri(appId);

                if (SysUtilsProxy.AppIsInstalled(appLink))
                {
					Analytics.CustomEvent ("AppLink", new Dictionary<string, object>
					{
						{ "action", "open" },
						{ "app", appKey }
					});

                    _appLinkLocal[appKey] = true;
                    SysUtilsProxy.OpenApp(appLink);
                }
                else
                {
					Analytics.CustomEvent ("AppLink", new Dictionary<string, object>
					{
						{ "action", "openStore" },
						{ "app", appKey }
					});


                    _appLinkLocal[appKey] = false;
                    // With paidToPaid set and the app type read from AppSettings at call time
                    // being paid, the paid app's store page opens; otherwise the free app's store
                    // page opens.
                    if (paidToPaid && AppSettings.instance.appInfo.activeAppType == CyreDorType.paid) 
                        MgCommonUtils.GetAppInStore(appIdPaid);
                    else 
                        MgCommonUtils.GetAppInStore(appId);
                }
            }
            else
            {
				Analytics.CustomEvent ("AppLink", new Dictionary<string, object>
				{
					{ "action", "openStore" },
					{ "app", appKey }
				});

                _appLinkLocal[appKey] = false;
                MgCommonUtils.GetAppInStore(appId);
            }

            return true;
        }

        if (appLinks.ContainsKey(CyreDorType.free))
        {
            string appId = appLinks[CyreDorType.free].appId;
            string appLink = MgCommonUtils.GetAppLocalUri(appId);

            if (SysUtilsProxy.AppIsInstalled(appLink))
            {
				Analytics.CustomEvent ("AppLink", new Dictionary<string, object>
				{
					{ "action", "open" },
					{ "app", appKey }
				});

                _appLinkLocal[appKey] = true;
                SysUtilsProxy.OpenApp(appLink);
            }
            else
            {
				Analytics.CustomEvent ("AppLink", new Dictionary<string, object>
				{
					{ "action", "openStore" },
					{ "app", appKey }
				});

                _appLinkLocal[appKey] = false;
                MgCommonUtils.GetAppInStore(appId);
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true only when a freemium or paid link existed; a free-only domain is still updated
    /// but returns false, and a domain with none of these link types keeps its cached value.
    /// </summary>
    bool CheckAppLink(string appKey)
    {
        if (string.IsNullOrEmpty(appKey)) return false;
        if (!_appDomains.ContainsKey(appKey)) return false;

        AppSettings.AppDomainSettings appDomain = _appDomains[appKey];
        Dictionary<CyreDorType, AppSettings.AppLinkSettings> appLinks = appDomain.appLinks;
        string appId = string.Empty;

        if (appLinks.ContainsKey(CyreDorType.freemium))
        {
            appId = appLinks[CyreDorType.freemium].appId;
            string appLink = MgCommonUtils.GetAppLocalUri(appId);
            _appLinkLocal[appKey] = SysUtilsProxy.AppIsInstalled (appLink);

            return true;
        }

        if (appLinks.ContainsKey(CyreDorType.paid))
        {
            appId = appLinks[CyreDorType.paid].appId;
            string appLink = MgCommonUtils.GetAppLocalUri(appId);

            if (SysUtilsProxy.AppIsInstalled(appLink))
                _appLinkLocal[appKey] = true;

            else if (appLinks.ContainsKey(CyreDorType.free))
            {
                appId = appLinks[CyreDorType.free].appId;
                appLink = MgCommonUtils.GetAppLocalUri(appId);
                _appLinkLocal[appKey] = SysUtilsProxy.AppIsInstalled(appLink);
            }
            else 
                _appLinkLocal[appKey] = false;

            return true;
        }

        if (appLinks.ContainsKey(CyreDorType.free))
        {
            appId = appLinks[CyreDorType.free].appId;
            string appLink = MgCommonUtils.GetAppLocalUri(appId);
            _appLinkLocal[appKey] = SysUtilsProxy.AppIsInstalled (appLink);
        }

        return false;
    }

    protected override void DoAwake()
    {
        base.DoAwake();
        _appDomains = AppSettings.instance.appDomain;
        _appLinkLocal = new Dictionary<string, bool>();
        _refreshStatus = AppSettings.instance.refreshAppLinksWhenOnPause;
        _appType = AppSettings.instance.appInfo.activeAppType;

        // Each key starts as false so it is in the cache even if CheckAppLink finds no usable
        // link, which lets RefreshAppLinks and AppIsInstalled see it.
        foreach (string appKey in _appDomains.Keys)
        {
            _appLinkLocal.Add(appKey, false);
            CheckAppLink(appKey);
        }
    }

    void Start()
    {
        // The first full refresh runs 7 seconds after Start, on top of the probes DoAwake already
        // made.
        StartCoroutine(MgCoroutineHelper.WaitThenCallback(7f, () => RefreshAppLinks()));
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Only a resume (pauseStatus false) with the refresh setting on schedules a refresh, 3
        // seconds later.
        if (pauseStatus || !_refreshStatus)
            return;

        StartCoroutine(MgCoroutineHelper.WaitThenCallback(3f, () => RefreshAppLinks()));
    }
}
