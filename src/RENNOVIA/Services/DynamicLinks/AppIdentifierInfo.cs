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
                // The Android-specific value wins whenever it is set; otherwise the generic one is
                // used.
                if (!string.IsNullOrEmpty(_androidShortBundleId)) return _androidShortBundleId;
                return _shortBundleId;
            }
        }
        public string bundleId
        {
            get
            {
                if (!string.IsNullOrEmpty(_androidPackageName)) return _androidPackageName;
                return _bundleId;
            }
        }
        public string appleId { get { return _appleId; } }
        /// <summary>
        /// appId always resolves through bundleId, so Android package names take precedence.
        /// </summary>
        public string appId { get { return bundleId; } }
        public string tag { get { return _tag; } }
    }
}
