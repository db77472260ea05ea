/*
 * Added to a downloaded banner, it fits the banner out from an AdditionalBannerSettings asset in
 * Resources. It adds a cancel button under the scene object named by cancelButtonPrefabName, a
 * tinted lock screen child, and an OpenAppLinkButton on the open-app button. It marks the banner
 * as active at Start. On disable it clears the active banner and its tag.
 */
using RENNOVIA.Services.DynamicLinks;
using RemoteAssets.CrossManagement.Runtime;
using UnityEngine;
using UnityEngine.UI;

namespace RemoteAssets.CrossManagement.Utils
{
    public class AdditionalBanerComponentsBehaviour : MonoBehaviour
    {
        AdditionalBannerSettings _settings;

        void Awake()
        {
            // prefabs loaded from resources for platfom specific compression
            _settings = Resources.Load<AdditionalBannerSettings>(Constants.additionalBannerComponentsPath);
        }

        void Start()
        {
            var closeButton = GameObject.Find(Constants.cancelButtonPrefabName);
            // The custom cancel prefab is used when it is set; otherwise the default one is.
            GameObject.Instantiate(_settings.CustomCancelButton == null ? _settings.DefaultCancelButton : _settings.CustomCancelButton, closeButton.transform);
            // This sets the color on sharedMaterial before the prefab is instantiated, so it
            // changes the material shared by every renderer that uses it.
            _settings.LockScreenPrefab.GetComponent<Renderer>().sharedMaterial.color = AppSettings.instance.effect.crossPromoBannerBackScreen.color;
            GameObject.Instantiate(_settings.LockScreenPrefab, transform);

            var openAppButton = GameObject.Find(Constants.bannerOpenAppLinkName);
            var openAppLinkScript = openAppButton.AddComponent<OpenAppLinkButton>();
            openAppLinkScript.widgetSettings.parentalGate = true;
            // The name must contain "(". For "app_banner(Clone)", appKey is "app_banner".
            openAppLinkScript.appKey = gameObject.name.Substring(0, gameObject.name.IndexOf("("));
            ActivePromosBehaviour.Instance.SetActiveBanner(gameObject, true);
        }

        void OnDisable()
        {
            if (ActivePromosBehaviour.Instance == null) return;
            ActivePromosBehaviour.Instance.ActiveBannerTag = string.Empty;
            ActivePromosBehaviour.Instance.SetActiveBanner(gameObject, false);
        }
    }
}
