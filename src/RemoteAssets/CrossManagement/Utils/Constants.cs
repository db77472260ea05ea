/*
 * Shared names, Resources paths, format templates and log messages for the cross-promotion code.
 * Entries with placeholders are filled by string.Format.
 */
using UnityEngine;

namespace RemoteAssets.CrossManagement.Utils
{
    public class Constants
    {
        /// <summary>
        /// {0} receives BannerState.revision, giving "bannerstate-1.json", which is
        /// BannerState.assetName plus ".json".
        /// </summary>
        public static readonly string azureConfigFileName = "bannerstate-{0}.json";
        /// <summary>
        /// Blob container name. CrossConfigManager prefixes it to the file name to build the
        /// resource path.
        /// </summary>
        public static readonly string azureConfigContainer = "app-config";
        public static readonly string resourcesPath = "TESTFORM";
        public static readonly string defaultIcoBundleName = "prefab";
        public static readonly string defaultBannerBundleName = "banner";
        public static readonly string defaultBannerPrefabName = "{0}_banner";
        public static readonly string configDownloaderGameobjectName = "promo_config_downloader";
        public static readonly string kDefaultIcoPrefabName = "apple-prefab-{0}-ico-{1}-{2}-{3}";
        /// <summary>
        /// Looked up with GameObject.Find. The cancel button is instantiated as a child of this
        /// object.
        /// </summary>
        public static readonly string cancelButtonPrefabName = "close_control";
        /// <summary>
        /// Path in Resources, without extension, of the AdditionalBannerSettings asset. It matches
        /// the fileName set in that class's CreateAssetMenu.
        /// </summary>
        public static readonly string additionalBannerComponentsPath = "Additional settings for banner";
        public static readonly string defaultTimelineAssetName = "_timeline";
        public static readonly string bannerOpenAppLinkName = "button_open_app_link";
        public static readonly string crossEntitiesFileName = "promo_entities_state";
        public static readonly string crossEntitiesFileExtension = ".json";
        public static readonly string crossEntitiesFilePath = "Configuration/Promo/";
        /// <summary>
        /// Path in Resources of the placeholder banner that PromoIconBehaviour shows before a
        /// download arrives.
        /// </summary>
        public static readonly string crossDefaultBannerPath = "default_banner_for_cross";
        public static readonly string icoBundleDownloadedMessage = "CrossManager::Downloaded ico bundle with name {0}";
        public static readonly string noCustomCancelButtongSetWarning = "AdditionalBannerSettings::No custom cancel button was set.";
        public static readonly string noPrefabError = "CrossManager::No prefab {0} in bundle {1}";
        public static readonly string noCallbackError = "CrossManager::No callback was provided.";
        public static readonly string initWasNotCalledError = "CrossManager::Init was not called.";
        public static readonly string activePromosName = "active_promo_instance";
        public static readonly string noDefaultCancelButtongSetError = "AdditionalBannerSettings::No default cancel button was set.";

        public const float waitTillCrossLoadConstant = 0.5f;
    }
}
