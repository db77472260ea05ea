/*
 * Loads the banner prefab for one app tag from a runtime asset bundle. The bundle name is built
 * from the current language, the default BannerState and the tag. When the bundle arrives, it
 * activates the loaded asset, adds the banner helper behaviours and passes the banner to the
 * callback.
 */
using System;
using RENNOVIA.Services.CrossPromotion;
using RemoteAssets.CrossManagement.Utils;
using UnityEngine;

namespace RemoteAssets.CrossManagement
{
    public class CrossBannerDownloader
    {
        public void GetBannerForPromoWithCallback(string tagName, Action<GameObject> callback)
        {
            var bundleName = StringUtility.BannerBundleNameForLocale(AppState.instance.currentLang, BannerState.CreateDefaultInstance(), tagName);
            RuntimeBundleManager.GetInstance().GetAssetBundleWithCallback(bundleName, (args) =>
            {
                // With a null callback the bundle is still requested, but nothing is loaded from
                // it.
                if (callback != null)
                {
                    GameObject banner = args.Bundle.LoadAsset<GameObject>(string.Format(tagName));
                    banner.SetActive(true);

                    // This check stops the two behaviours from being added a second time when the
                    // same asset comes back again.
                    if (banner.GetComponent<AdditionalBanerComponentsBehaviour>() == null)
                    {
                        banner.AddComponent<AdditionalBanerComponentsBehaviour>();
                        banner.AddComponent<LoopedAnimationBehaviour>();
                    }

                    callback(banner);
                }
            });
        }
    }
}
