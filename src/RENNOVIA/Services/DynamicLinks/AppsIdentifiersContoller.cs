/*
 * Tracks which related apps, identified by tag, are installed on this device, and opens them or
 * their store pages. DoAwake loads the identifiers state from the local file or bundled resource,
 * builds the per-tag installed cache through UpdateAppLinks, and subscribes to RemoteSettings
 * updates. When remote settings report a positive code version different from the loaded one, a
 * newer state is downloaded from Azure storage, saved locally, and the cache is rebuilt. The paid
 * variant of a tag is the tag plus -paid and is always tried before the free tag.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System;
using System.Collections.Generic;
using System.Collections;
using Unity3dAzure.StorageServices;

namespace RENNOVIA.Services.DynamicLinks
{
	public class AppsIdentifiersContoller : GlobalSingletonBehaviour<AppsIdentifiersContoller>
	{
        /// <summary>
        /// Analytics event name used by OpenApp, with action set to request, open, openStore or
        /// requestFailed.
        /// </summary>
        public const string uaAppLinkEvent = "0-DynamicTag-OpenAppLink";

        /// <summary>
        /// Appended to a tag to form its paid variant; for example, "game" becomes "game-paid".
        /// </summary>
        const string paidAppSufix = "-paid";
        /// <summary>
        /// Maps each tag to its identifiers; on every UpdateAppLinks with a state, it is replaced
        /// by that state's dictionary.
        /// </summary>
        Dictionary<string, AppIdentifierInfo> _tagAppsInfo = new Dictionary<string, AppIdentifierInfo>();
		/// <summary>
		/// Cached installed result per tag. Keys are added only by UpdateAppLinks for tags in the
		/// state's list; other methods only overwrite existing keys.
		/// </summary>
		Dictionary<string, bool> _appLinksInDevice = new Dictionary<string, bool>();

		/// <summary>
		/// Prefix for the remote settings key, taken from the state type in DoAwake.
		/// </summary>
		public string _playerPrefPrefix;

		AppsIdentifiersState _state;
		/// <summary>
		/// Receives the current state on each UpdateAppLinks; OneSignalPushController reads the
		/// identifier list from there.
		/// </summary>
		AppSettings.DynamicLinksSettings _dls;
		UnityEngine.RemoteSettings.UpdatedEventHandler remoteUpdateHandler;

        /// <summary>
        /// Returns false for an empty tag or a tag missing from _tagAppsInfo; otherwise asks the
        /// platform whether the app's platform id is installed.
        /// </summary>
        bool CheckAppLinkInDevice(string tag)
        {
            if (string.IsNullOrEmpty(tag)) return false;
            AppIdentifierInfo appInfo = null;
            if (_tagAppsInfo.TryGetValue(tag, out appInfo))
            {
                return MgCommonUtils.IsAppInstalled(appInfo.appId);
            }
            return false;
        }

        void UpdateAppLinks()
        {
            // The state is published and the cache is cleared even when the state is null, which
            // leaves no tags cached.
            _dls.appsIndetifersState = _state;
            _appLinksInDevice.Clear();
            if (_state == null) return;
            // The dictionary is shared by reference with the state, so later RefreshTags calls on
            // that state change this lookup too.
            _tagAppsInfo = _state.tagIdentifiers;

            var idList = _state.identifiers;
            string thisAppShortBundle = AppSettings.instance.appInfo.shortBundleId;
            // An app tag is assigned only when settings have none; the first identifier whose
            // shortBundleId matches this app's wins.
            bool isLookingForActiveTag = string.IsNullOrEmpty(AppSettings.instance.appInfo.appTag);
            string tagName = null;
            string thisAppTag = null;
            if (idList != null)
            {
                for (int i = 0; i < idList.Count; ++i)
                {
                    tagName = idList[i].tag;
                    // A tag that appears twice in the list is checked only once, and its first
                    // entry is kept.
                    if(!_appLinksInDevice.ContainsKey(tagName))
                    {
                        _appLinksInDevice.Add(tagName, CheckAppLinkInDevice(tagName));
                    }
                    if (isLookingForActiveTag && thisAppTag == null && idList[i].shortBundleId == thisAppShortBundle)
                    {
                        thisAppTag = idList[i].tag;
                        AppSettings.instance.appInfo.UpdateAppTag(thisAppTag);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the paid variant first: for "game" it checks "game-paid" and then "game", while a
        /// tag already ending in -paid is checked once. With forceCheck, each cached entry it
        /// reaches is queried again and stored; without it, only cached values are read. Tags
        /// absent from the cache give false.
        /// </summary>
        public bool IsInstalled(string tag, bool forceCheck = true)
        {
            if (_state == null) return false;
            string paidTag = tag.EndsWith(paidAppSufix) ? tag : tag + paidAppSufix;
            bool isInstalled = false;
            if (forceCheck)
            {
                if (_appLinksInDevice.ContainsKey(paidTag))
                {
                    isInstalled = CheckAppLinkInDevice(paidTag);
                    _appLinksInDevice[paidTag] = isInstalled;
					if(isInstalled)
					{
                        return isInstalled;
					}
                }

                // Reached when the paid variant is not cached or not installed; the free tag's
                // result is then the answer.
                if (paidTag != tag && _appLinksInDevice.ContainsKey(tag))
                {
                    isInstalled = CheckAppLinkInDevice(tag);
                    _appLinksInDevice[tag] = isInstalled;
                    return isInstalled;
                }
                return false;
            }
            else
            {
                // Example: a cache of {game-paid: false, game: true} returns true through the free
                // tag.
                if (_appLinksInDevice.TryGetValue(paidTag, out isInstalled))
                {
                    if(isInstalled)
                    {
                        return true;
                    }
                }

                if (paidTag != tag && _appLinksInDevice.TryGetValue(tag, out isInstalled))
                {
                    return isInstalled;
                }
                return false;
            }
        }

        /// <summary>
        /// Tries the installed paid app, then the installed free app, then the free app's store
        /// page, and returns true when one of these was launched. Analytics logs the request first
        /// and then the outcome.
        /// </summary>
        public bool OpenApp(string tag)
        {
            if (_state == null) return false;
            string paidTag = tag.EndsWith(paidAppSufix) ? tag : tag + paidAppSufix;
            AppIdentifierInfo info;
            string scheme = null;

            var dic = new Dictionary<string, object>()
            {
                { "action", "request" },
                { "app", tag },
                { "tag", tag }
            };
            Analytics.CustomEvent(uaAppLinkEvent, dic);

            // The paid app is opened only when it is installed; its store page is never offered.
            if (_tagAppsInfo.TryGetValue(paidTag, out info) && MgCommonUtils.IsAppInstalled(info.appId))
            {
                scheme = MgCommonUtils.GetAppLocalUri(info.appId);
                dic["action"] = "open";
                // The app field reports the paid tag, while the tag field keeps the requested tag.
                dic["app"] = paidTag;
                Analytics.CustomEvent(uaAppLinkEvent, dic);
                SysUtilsProxy.OpenApp(scheme, false);
                return true;
            }
            else if (_tagAppsInfo.TryGetValue(tag, out info))
            {
                if (MgCommonUtils.IsAppInstalled(info.appId))
                {
                    scheme = MgCommonUtils.GetAppLocalUri(info.appId);
                    dic["action"] = "open";
                    Analytics.CustomEvent(uaAppLinkEvent, dic);
                    SysUtilsProxy.OpenApp(scheme, false);
                    return true;
                }
                else
                {
                    dic["action"] = "openStore";
                    Analytics.CustomEvent(uaAppLinkEvent, dic);
                    MgCommonUtils.GetAppInStore(info.appId);
                    // Marks the free tag as not installed, so cached IsInstalled calls return
                    // false for it until its entry is checked again.
                    if (_appLinksInDevice.ContainsKey(tag))
                    {
                        _appLinksInDevice[tag] = false;
                    }
                    return true;
                }
            }
            // Reached when neither the paid tag nor the free tag has identifiers.
            dic["action"] = "requestFailed";
            Analytics.CustomEvent(uaAppLinkEvent, dic);
            return false;
        }

        public void RefreshAppLinks()
        {
            if (_appLinksInDevice == null) return;
            // The keys are copied first, since assigning while enumerating Keys may throw.
            foreach (string tag in new List<string>(_appLinksInDevice.Keys))
            {
                // The cache is refreshed only for existing tags; no tags are added or removed.
                _appLinksInDevice[tag] = CheckAppLinkInDevice(tag);
            }
        }

		/// <summary>
		/// Runs on each RemoteSettings update. The key is the prefix plus _codeVersion, and a
		/// missing, zero or negative value leaves the state as it is. A download starts only when
		/// the remote version differs from the loaded state's version.
		/// </summary>
		void HandleRemoteUpdate()
		{
            int remoteCodeVersion = -1;
            string paramKey = _playerPrefPrefix + "_codeVersion";
			bool hasKey = UnityEngine.RemoteSettings.HasKey(paramKey);
			if (hasKey)
            {
                remoteCodeVersion = UnityEngine.RemoteSettings.GetInt(paramKey);
            }
            if(remoteCodeVersion > 0)
			{
                if (_state.isEqualVersion(remoteCodeVersion)) return;
                StartCoroutine(AsyncRemoteUpdateAppLinks());
			}
		}

        /// <summary>
        /// Downloads the state's JSON blob at remoteResource with an authorized GET request.
        /// </summary>
        IEnumerator AsyncRemoteUpdateAppLinks()
        {
            string fileName = AppsIdentifiersState.assetName + ".json";
            string configResource = AppsIdentifiersState.remoteResource;
            StorageServiceClient client = new StorageServiceClient("storage-account", "<storage-access-key>");
            
            string url = UrlHelper.BuildQuery("https://storage-account.example/", string.Empty, configResource);
            int contentLength = 0;
            var headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "json");
            headers.Add("x-ms-blob-content-disposition", string.Format("attachment; filename=\"{0}\"", fileName));

            StorageRequest request = Auth.CreateAuthorizedStorageRequest(client, Method.GET, configResource, null, headers, contentLength);

            yield return request.request.Send();

            // Any request error leaves the current state in place.
            if (request.request.isDone && string.IsNullOrEmpty(request.request.error))
            {
                var newState = AppsIdentifiersState.CreateFromString(request.request.downloadHandler.text);
                // The new state is kept only if it parses, has a different code version and saves
                // to the local file, so that the next CreateDefaultInstance loads it.
                if (newState != null && !_state.isEqualVersion(newState) && newState.SaveToFile())
                {
                    _state = newState; 
                    // The tag dictionary is rebuilt before UpdateAppLinks takes it over as the
                    // lookup.
                    _state.RefreshTags();
                    UpdateAppLinks();
                }
            }
        }

		/// <summary>
		/// _dls must be set before UpdateAppLinks, because that method writes the state into it.
		/// </summary>
		protected override void DoAwake()
        {
            _state = AppsIdentifiersState.CreateDefaultInstance();
            _dls = AppSettings.instance.dynamicLinks;
			_playerPrefPrefix = MgCommonUtils.GetTypeToPlayerPrefs<AppsIdentifiersState>();
			UpdateAppLinks();
			remoteUpdateHandler = new UnityEngine.RemoteSettings.UpdatedEventHandler(HandleRemoteUpdate);
            UnityEngine.RemoteSettings.Updated += remoteUpdateHandler;
        }

        protected override void DoDestroy()
        {
            // Removes the handler added in DoAwake so RemoteSettings no longer calls into this
            // destroyed object.
            if (remoteUpdateHandler != null) UnityEngine.RemoteSettings.Updated -= remoteUpdateHandler;
        }		
    }
}
