/*
 * Holds one app's identifiers as read from JSON and resolves the short bundle id and bundle id for
 * the running platform. The platform-specific value is used whenever it is set, and the generic
 * value otherwise.
 */
using UnityEngine;

namespace RENNOVIA.Services.DynamicLinks
{
    [System.Serializable]
    public class AppIdentifierInfo : MgBaseJSONData<AppIdentifierInfo>
    {
        [SerializeField]
        private string _tag;
        [SerializeField]
        private string _shortBundleId;
        [SerializeField]
        private string _androidShortBundleId;
        [SerializeField]
        private string _iosShortBundleId;
        [SerializeField]
        private string _bundleId;
        /// <summary>
        /// On Android the full id is the package name, and on iOS it is _iosBundleId.
        /// </summary>
        [SerializeField]
        private string _androidPackageName;
        [SerializeField]
        private string _iosBundleId;
        [SerializeField]
        private string _appleId;

        public string shortBundleId
        {
            get
            {
                // The running platform's value (iOS or Android) wins whenever it is set; otherwise
                // the generic one is used.
                string platformId = MgUnityHelper.platform == CyreDorPlatform.ios ? _iosShortBundleId : _androidShortBundleId;
                if (!string.IsNullOrEmpty(platformId)) return platformId;
                return _shortBundleId;
            }
        }
        public string bundleId
        {
            get
            {
                // Example: on iOS with _iosBundleId empty and _bundleId set, the generic _bundleId
                // is returned.
                string platformId = MgUnityHelper.platform == CyreDorPlatform.ios ? _iosBundleId : _androidPackageName;
                if (!string.IsNullOrEmpty(platformId)) return platformId;
                return _bundleId;
            }
        }
        /// <summary>
        /// Returned as stored, with no platform fallback.
        /// </summary>
        public string appleId { get { return _appleId; } }
        /// <summary>
        /// appId always resolves through bundleId, so the running platform's id takes precedence.
        /// </summary>
        public string appId { get { return bundleId; } }
        /// <summary>
        /// The tag is the key used by AppsIdentifiersState.RefreshTags and by the controller's
        /// lookups, including the paid variant formed by adding -paid.
        /// </summary>
        public string tag { get { return _tag; } }
    }
}
