/*
 * Loads cross-promotion configuration and turns its promo tags into instantiated, clickable promo
 * objects. Init creates a CrossConfigManager whose completion callback marks the manager
 * initialised, raises Initialised and starts downloading the icon bundle and all banner bundles.
 * Init runs again on a remote config version change, on a language change, or 10 seconds after any
 * bundle download fails. GetCrossForPriorityIndexWithCallback picks a tag for a priority index,
 * downloads the locale's icon bundle, instantiates the tag's prefab with promo behaviours attached
 * and hands it to the caller. All state is static, so every caller shares one configuration.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using RemoteAssets.Utils;
using RemoteAssets.CrossManagement.Utils;
using RemoteAssets.CrossManagement.Runtime;
using RENNOVIA.Services.CrossPromotion;

namespace RemoteAssets.CrossManagement
{

    public class CrossManager
    {

        /// <summary>
        /// Raised each time a configuration finishes loading, so subscribers can receive it again
        /// after a re-initialisation.
        /// </summary>
        public static event Action Initialised;
        /// <summary>
        /// Cleared when any bundle download fails and set again when the next configuration loads.
        /// </summary>
        public static bool IsInitialised { get; private set; }

        private static CrossConfigManager _configManager;
        /// <summary>
        /// Tag storage loaded from Resources; PredownloadBannerBundles records each tag whose
        /// banner downloaded.
        /// </summary>
        private static CrossEntitesStorage _storage;


        public static void Init()
        {
            _storage = GetEntitesStorage();
            // download and configurate prefabs

            Action<BannerState> didDownloadConfiguration = (state) =>
            {
                IsInitialised = true;
                if (Initialised != null)
                {
                    Initialised();
                }
                DownloadICOBundle(state);
                PredownloadBannerBundles(state);
            };
            _configManager = new CrossConfigManager(didDownloadConfiguration);

            // Each handler is removed before it is added, so repeated Init calls leave one
            // subscription per event.
            UnityEngine.RemoteSettings.Updated -= OnRemoteSettingsUpdate;
            UnityEngine.RemoteSettings.Updated += OnRemoteSettingsUpdate;

			AppState.instance.AppLanguageChanged -= OnLangugageChanged;
			AppState.instance.AppLanguageChanged +=  OnLangugageChanged;
			RuntimeBundleManager.GetInstance().DownloadFailed -= OnDownloadBundleFailed;
			RuntimeBundleManager.GetInstance().DownloadFailed += OnDownloadBundleFailed;
        }

        private static void OnDownloadBundleFailed(BundleDownloadEventArgs args)
		{
			IsInitialised = false;
			WaitForSecondsAndRestart(10f);
		}

        private static void OnRemoteSettingsUpdate()
        {
            string remoteConfigVersion = UnityEngine.RemoteSettings.GetString("\u200BBannerState_configVersion");
			// The remote version is compared with a default BannerState, and a mismatch reloads
			// everything through Init.
			BannerState state = BannerState.CreateDefaultInstance();
			if (!state.isEqualVersion(remoteConfigVersion))
            {
                Init();
            }            
        }

        /// <summary>
        /// Icon bundles are chosen per locale, so a language change reloads configuration and
        /// bundles.
        /// </summary>
        private static void OnLangugageChanged(LanguageChangedEventArgs args)
        {
            Init();
        }

		/// <summary>
		/// Tags already handed out whose icon bundle has not arrived yet; they are passed to
		/// StringUtility when the next tag is chosen, and each handler removes its own tag once the
		/// bundle is delivered.
		/// </summary>
		static List<string> _requestedTags = new List<string>();
        public static void GetCrossForPriorityIndexWithCallback(int priorityIndex, Action<GameObject> callback, Action<GameObject> iconChangedCallback = null)
        {
            // Before the first Init there is no configuration, so the callback receives null at
            // once.
            if (_configManager == null)
            {
                if (callback != null)
                {
                    callback(null);
                }
                return;
            }
            BannerState state = _configManager.State;
            string requiredAppTag = StringUtility.TagNameForPriorityIndex(state, priorityIndex, _requestedTags);
            _requestedTags.Add(requiredAppTag);

            if (string.IsNullOrEmpty(requiredAppTag))
            {                
                if (callback != null)
                {
                    callback(null);
                    return;
                }
            }

            string iconBundleName = StringUtility.IcoBundleNameForLocale(AppState.instance.currentLang, state, requiredAppTag);
            BundleDownloadEventHandler handler = (args) =>
			{
				AssetBundle bundle = args.Bundle;
				string loadedTag = requiredAppTag;
				_requestedTags.Remove(requiredAppTag);
				
				if (string.IsNullOrEmpty(loadedTag))
                {
                    if (callback != null) {
                        callback.Invoke(null);
                        return;
					} 
					else 
					{
                        throw new System.InvalidOperationException(Utils.Constants.noCallbackError);
                    }
                }

                GameObject promoPrefab = bundle.LoadAsset<GameObject>(loadedTag);
				// The prefab itself gets an OpenUIViewPromo with fresh settings and no parental
				// gate when it lacks one, so every later instance already carries it.
				if (promoPrefab.GetComponent<OpenUIViewPromo>() == null)
				{
					OpenUIViewPromo openPromoButton = promoPrefab.AddComponent<OpenUIViewPromo>();
					openPromoButton.widgetSettings = new ButtonWidget.ButtonWidgetSettings();
					openPromoButton.widgetSettings.touchEffect = new TouchEffectParameters();
					openPromoButton.widgetSettings.parentalGate = false;
					openPromoButton.enabled = true;
				}
                GameObject promoObject = GameObject.Instantiate(promoPrefab);
                if (promoObject == null)
                {
                    return;
                }

                promoObject.AddComponent<ReApplyShadersBehaviour>();
                promoObject.AddComponent<LoopedAnimationBehaviour>();
                PromoIconBehaviour iconBehaviour = promoObject.AddComponent<PromoIconBehaviour>();     
				OpenUIViewPromo cpBtn = promoObject.GetComponent<OpenUIViewPromo>();
				// Each instance opens the cross-promotion view at half scale in x and y.
				cpBtn.modeUIView = CyreDorUIViewMode.CrossPromotionView;
				cpBtn.scaleUIView = new Vector3(0.5f, 0.5f, 1f);
                iconBehaviour.Init(requiredAppTag, priorityIndex, iconChangedCallback);

                if (promoObject != null) {
                    if (callback != null) {
						// The registry object is created on first use; the promo is registered
						// only when a callback exists to receive it.
						if(ActivePromosBehaviour.Instance == null)
                    	{
                    	    GameObject managerGO = new GameObject(Utils.Constants.activePromosName);
							managerGO.AddComponent<ActivePromosBehaviour>();
                    	}
						
                        ActivePromosBehaviour.Instance.RegisterPromo(promoObject, requiredAppTag);
                        callback(promoObject);
                    }
                }
            };

			// Download failures are reported through DownloadFailed, which Init routes to
			// OnDownloadBundleFailed and a delayed restart.
			RuntimeBundleManager.GetInstance().GetAssetBundleWithCallback(iconBundleName, handler);
        }

        private static void DownloadICOBundle(BannerState state)
        {
            CrossBundleLoader loader = new CrossBundleLoader();
            AppState appStateInstance = AppState.instance;
            loader.DownloadIconsBundleForLocale(appStateInstance.currentLang, state);            
        }

        private static void PredownloadBannerBundles(BannerState state)
        {
            // Primary and slave tags are handled alike; only tags passing IsLegit are requested.
            List<BannerState.BannerPlaceInfo> allTags = state.primaryTags.ToList();
            allTags.AddRange(state.slaveTags.ToList());
            for (int i = 0; i < allTags.Count; i++)
            {
                if (allTags[i].IsLegit())
                {
                    // The tag is captured per iteration instead of reading allTags[i] inside the
                    // callback, where i would already have moved on.
                    string tagCopy = (string)(allTags[i].tagApp.Clone());
                    CrossBannerDownloader downloader = new CrossBannerDownloader();
                    downloader.GetBannerForPromoWithCallback(allTags[i].tagApp, (obj) => {
                        if (obj != null)
                        {
                            _storage.AddEntry(tagCopy);
                        }
                    });
                }
            }
        }

        private static void WaitForSecondsAndRestart(float seconds)
        {
            // WaitHelper runs on a new GameObject and calls Init after the delay.
            GameObject holder = new GameObject();
            WaitHelper helper = holder.AddComponent<WaitHelper>();
			helper.WaitForSeconds(seconds, () => {
				Init();
			});
        }

        private static CrossEntitesStorage GetEntitesStorage()
        {
            string entitesStoragePath = "CrossSettings/cross_entities_storage";
            // Resources.Load returns null when no asset of this type exists at the path.
            return Resources.Load<CrossEntitesStorage>(entitesStoragePath);
        }
        private static System.Threading.ManualResetEvent resetEvent = new System.Threading.ManualResetEvent(false);
    }

}
