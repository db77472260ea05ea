/*
 * Sets up OneSignal push notifications and turns an opened notification into an in-app banner.
 * Start waits an optional delay, initialises OneSignal, sends the appType tag when it has changed,
 * and sends one tag per known app saying whether that app is installed. An opened notification is
 * logged and broadcast through Messenger, and its banner image is downloaded. On success,
 * PushNotificationState is filled and a scene is loaded to show the banner. Each outcome is
 * reported as an analytics event with a state value, and _bannerInProcess stops a second download
 * from starting while one is running.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;

namespace ZalteRex.Services.Push
{
	public class OneSignalPushController : GlobalSingletonBehaviour<OneSignalPushController>
	{
		/// <summary>
		/// PlayerPrefs key holding the last appType tag sent, so the tag is sent again only when it
		/// changes.
		/// </summary>
		public const string tagAppTypeKey = "rennovia_push_tag_apptype";
        const string prefixBannerKey = "banner_";

		static string _eventPushName;
		public static string eventPushName
		{
            get
            {
				if(_eventPushName == null) _eventPushName = typeof(OneSignalPushController).FullName;
				return _eventPushName;
            }
		}

        bool _bannerInProcess;

        static string GetAppIdToUA(Dictionary<string, object> data)
        {
            // Gives the payload's bundleID converted for analytics; it is empty when the data is
            // null or lacks that key.
            return GetAppId("bundleID", data).ToUnityAnalytics();
        }

        static string GetAppId(string key, Dictionary<string, object> data)
        {
            var appId = string.Empty;
            object value;
            if (data != null && data.TryGetValue(key, out value))
            {
                appId = value.ToString();
            }
            return appId;
        }
        
        /// <summary>
        /// Cached delegate so that OneSignal is always given the same instance.
        /// </summary>
        static OneSignal.NotificationOpened _HandleNotificationOpened;        
        public static void HandleNotificationOpened(OSNotificationOpenedResult result)
		{
			var payload = result.notification.payload;
            Analytics.CustomEvent(_eventPushName, new Dictionary<string, object>
            {
                { "bundleID", GetAppIdToUA(payload.additionalData)},
                { "state", "push_opened" }
            });
			// With no live instance, the opened notification is only logged.
			if(_instance != null)
			{
				_instance.OnNotificationOpened(payload.body, payload.additionalData);
				_instance.OnShowBanner(payload);
			}
		}

        protected 	void OnNotificationOpened(string message, Dictionary<string, object> additionalData)
        {
			Messenger.Broadcast<string, Dictionary<string, object>>("mg_pnsNotification", message, additionalData);
        }

        IEnumerator ShowBannerAsync(OSNotificationPayload payload)
        {
            // Gives up silently while a download is running or while in-app UI is showing.
            if (_bannerInProcess) yield break;
			if(GlobalSingletonBehaviour<AppState>.instance.isShowInAppUIView) yield break;
            string appIdUA = GetAppIdToUA(payload.additionalData);
            if (payload.additionalData == null)
            {
                PushNotificationState.ClearData();
                Analytics.CustomEvent(_eventPushName, new Dictionary<string, object>
                {
                    { "bundleID", appIdUA},
                    { "state", "data_is_null" }
                });
                yield break;
            }

            // localized buildup
            var uri = payload.additionalData.SafeGet(prefixBannerKey + AppState.instance.currentLang.ToISO639_1(), string.Empty).ToString();
            if (string.IsNullOrEmpty(uri))
            {
                // use the default language
                uri = payload.additionalData.SafeGet(prefixBannerKey + CyreDorUILang.none.ToISO639_1(), string.Empty).ToString();
            }
            if (string.IsNullOrEmpty(uri))
            {
                uri = payload.additionalData.SafeGet("banner", payload.bigPicture)?.ToString();
            }
            if (string.IsNullOrEmpty(uri))
            {
                Analytics.CustomEvent(_eventPushName, new Dictionary<string, object>
                {
                    { "bundleID", appIdUA},
                    { "state", "banner_path_is_null" }
                });
                yield break;
            }

            // Set only after a URI has been found, so the earlier exits never leave the flag set.
            _bannerInProcess = true;

            using (var www = new WWW(uri))
            {
                yield return www;
                // A download with an error, or of 16384 bytes or fewer, does not replace the
                // banner.
                if(string.IsNullOrEmpty(www.error) && www.bytesDownloaded > 16384)
                {
                    // The 4x4 size is replaced by the size of the loaded image.
                    Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                    www.LoadImageIntoTexture(texture);
                    PushNotificationState.banner = texture == null ? Texture2D.blackTexture : texture;
                }
            }

            // Cleared before the checks below, so every later exit leaves the flag off.
            _bannerInProcess = false;

            // The black texture is the empty marker that ClearData sets.
            if (PushNotificationState.banner != null && PushNotificationState.banner != Texture2D.blackTexture)
            {
                PushNotificationState.title = payload.title;
                PushNotificationState.subtitle = payload.subtitle;
                PushNotificationState.body = payload.body;
                PushNotificationState.bundleID = GetAppId("bundleID", payload.additionalData);
                PushNotificationState.paidBundleID = GetAppId("bundleID_paid", payload.additionalData);
                // appID is the bundleID just read, so a push without a bundleID is dropped and the
                // state is cleared.
                if(string.IsNullOrEmpty(PushNotificationState.appID))
                {
                    PushNotificationState.ClearData();
                    Analytics.CustomEvent(_eventPushName, new Dictionary<string, object>
                    {
                        { "bundleID", appIdUA},
                        { "state", "appID_is_null" }
                    });
                    yield break;
                }
                OneSignal.ClearOneSignalNotifications();
                Analytics.CustomEvent(_eventPushName, new Dictionary<string, object>
                {
                    { "bundleID", PushNotificationState.appID},
                    { "state", "banner_loaded" }
                });
                // Checked again because in-app UI may have opened during the download.
                if(!GlobalSingletonBehaviour<AppState>.instance.isShowInAppUIView)
                GlobalSingletonBehaviour<AppState>.instance.LoadScene(true);
            }
            else
            {
                PushNotificationState.ClearData();
                Analytics.CustomEvent(_eventPushName, new Dictionary<string, object>
                {
                    { "bundleID", appIdUA},
                    { "state", "banner_is_null" }
                });
            }
        }
        
        /// <summary>
        /// A banner request that arrives while a download runs is logged as push_rejected and
        /// dropped.
        /// </summary>
        public 	void OnShowBanner(OSNotificationPayload payload)
        {
            // block consecutive attemps
            if (_bannerInProcess) 
            {
                Analytics.CustomEvent(_eventPushName, new Dictionary<string, object>
                {
                    { "bundleID", GetAppIdToUA(payload.additionalData)},
                    { "state", "push_rejected" }
                });
                return;
            }

            StartCoroutine(ShowBannerAsync(payload));
        }

		void Shutdown()
        {
            // Invoked after 7 seconds when push is disabled or has no OneSignal app id.
            Release(false);
        }

        bool __pushInit = false;

        // Use this for initialization
        IEnumerator Start()
		{
			// Set before the handler is registered, because HandleNotificationOpened reads the
			// field directly.
			_eventPushName = eventPushName;
            
			var pnsSettings = AppSettings.instance.pns;
			if (pnsSettings.enabled && !string.IsNullOrEmpty (pnsSettings.oneSignalAppId)) 
			{
				// Delays of 0.05 seconds or less are skipped.
				if(pnsSettings.timeWaitPushInit > 0.05f)
				{
					yield return new WaitForSeconds(pnsSettings.timeWaitPushInit);
				}

                if(_HandleNotificationOpened == null)
                {
                    _HandleNotificationOpened = new OneSignal.NotificationOpened(HandleNotificationOpened);
                }

				OneSignal.StartInit (pnsSettings.oneSignalAppId, AppSettings.instance.appInfo.googleProjectNumber).
                HandleNotificationOpened(_HandleNotificationOpened).
				InFocusDisplaying (OneSignal.OSInFocusDisplayOption.Notification).EndInit ();
                yield return null;
				__pushInit = true;
                // The tag is sent when no value is stored or the stored value differs from the
                // current app type.
                bool updatingTag = !PlayerPrefs.HasKey(tagAppTypeKey);
                if(!updatingTag)
                {
					updatingTag = (PlayerPrefs.GetString(tagAppTypeKey, string.Empty) == AppSettings.instance.appInfo.activeAppTypeStr) ? false : true;
                }
                if(updatingTag)
                {
                    PlayerPrefs.SetString(tagAppTypeKey, AppSettings.instance.appInfo.activeAppTypeStr);
                    OneSignal.SendTag("appType", AppSettings.instance.appInfo.activeAppTypeStr);
                }
                yield return null;
                // Reads the identifiers that AppsIdentifiersContoller published into settings.
                var idList = AppSettings.instance.dynamicLinks.appsIndetifersState.identifiers;
                Dictionary<string,string> tags = new Dictionary<string,string>();    
                
                // Example: a tag "game" whose app id is installed becomes game=1, and an empty app
                // id gives 0; empty tags are skipped, and a repeated tag keeps its first value.
                int isInstall = 0;
                if(idList != null)
                {
                    for(int i = 0; i < idList.Count; ++i)
                    {
                        string tagName = idList[i].tag;
                        if (!string.IsNullOrEmpty(tagName))
                        {
                            string appId = idList[i].appId;
                            if(string.IsNullOrEmpty(appId))
                            {
                                isInstall = 0;
                            }
                            else
                            {
                                isInstall = MgCommonUtils.IsAppInstalled(appId) ? 1 : 0;
                            }
                            if(!tags.ContainsKey(tagName))
                            {
                                tags.Add(tagName, isInstall.ToString());
                            }
                        }
                    }
                    if(tags.Count > 0)
                    {
                        OneSignal.SendTags(tags);
                    }
                }
            } 
			else 
			{
				this.Invoke ("Shutdown",7);
			}
		}
	}
}
