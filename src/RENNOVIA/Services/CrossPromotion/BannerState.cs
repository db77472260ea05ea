/*
 * Holds the cross-promotion config and finds where to load it from. The config is two arrays of
 * promoted app entries plus version and bundle numbers, serialized as JSON. CreateInstance tries a
 * file on disk first, then a text asset in Resources under the same folder and asset name, and
 * otherwise returns a new empty instance, so it never returns null. The asset name, local path and
 * remote URL are each built on first access from nestedFolder and revision, then cached in static
 * fields. SaveToFile writes to the same local path that CreateDefaultInstance reads.
 */
using System.Linq;
using System;
using UnityEngine;
using RENNOVIA.Services.DynamicLinks;
using System.IO;

namespace RENNOVIA.Services.CrossPromotion
{
    public class BannerState : MgBaseJSONData<BannerState>
    {
        public const string nestedFolder = "svc-cross-promotion";
        public const int revision = 1;

        private static string _assetName;
        public static string assetName
        {
            get
            {
                if( _assetName == null ) {
                    // Type.Name is "BannerState", so with revision 1 this becomes "bannerstate-1".
                    // That is the same name CrossConfigManager downloads as "bannerstate-1.json".
                    _assetName = typeof(BannerState).Name.ToLower () + "-" + revision.ToString();
                }
                return _assetName;
            }
        }

        private static string _defaultLocalUri;
        public static string defaultLocalUri
        {
            get
            {
                if (_defaultLocalUri == null)
                {
                    // Application.persistentDataPath is read only on the first access, and the
                    // result is reused afterwards. CrossConfigManager writes the downloaded config
                    // to this path.
                    _defaultLocalUri = Application.persistentDataPath + "/" + nestedFolder + "/" + assetName + ".json";
                }
                return _defaultLocalUri;
            }
        }

        private static string _defaultRemoteUri;
        public static string defaultRemoteUri
        {
            get
            {
                if( _defaultRemoteUri == null ){
                    _defaultRemoteUri = "https://promo-storage.example/" + "/" + nestedFolder + "/" + assetName + ".json";
                }
                return _defaultRemoteUri;
            }
        }

        public static BannerState CreateDefaultInstance()
        {
            return CreateInstance(defaultLocalUri);
        }
        public static BannerState CreateInstance(string uri )
        {
            BannerState entityState = null;

            // A null, empty or missing path skips the file. If reading the file gives null, the
            // Resources fallback below still runs.
            if( !string.IsNullOrEmpty( uri ) && File.Exists(uri) ){
                entityState = BannerState.CreateFromFile( uri );
            }
            if( entityState == null ){
                // Resources.Load takes a path without extension, so this looks for a text asset at
                // "svc-cross-promotion/bannerstate-1" under a Resources folder.
                TextAsset asset = Resources.Load<TextAsset>( nestedFolder + "/" + assetName );
                if( asset != null ){
                    entityState = BannerState.CreateFromString( System.Text.Encoding.UTF8.GetString( asset.bytes ) );
                }
            }
            if( entityState == null ){
                return new BannerState();
            }
            return entityState;
        }

        [Serializable]
        public class BannerPlaceInfo
        {
            [SerializeField] int _assetBundleCode = 1000;
            public int assetBundleCode{
                get{return _assetBundleCode;}
            }

            [SerializeField] string _tagApp;
            public string tagApp
            {
                get
                {
                    return _tagApp;
                }
            }
            /// <summary>
            /// Checked in IsLegit against AppState's current language, with == on CyreDorUILang
            /// values.
            /// </summary>
            [SerializeField] public CyreDorUILang[] languages;

            /// <summary>
            /// True only for another app that IsInstalled(tagApp, true) does not report and whose
            /// languages include the current language. languages must not be null, since Any throws on null.
            /// </summary>
            public bool IsLegit()
            {
				string currentAppAppTag = AppSettings.instance.appInfo.appTag;
                // An entry for the running app itself is rejected before the install and language
                // checks run.
                if(_tagApp == currentAppAppTag){
                    return false;
                }
                
                bool isInstalled = AppsIdentifiersContoller.instance.IsInstalled(tagApp, true);
                bool langExsists = languages.Any(lang => lang == AppState.instance.currentLang);
                bool isEntityReady = false;

                return !isInstalled && langExsists && !isEntityReady;
            }
        }
        [SerializeField] private int _assetBundleRevision;
        public int assetBundleRevision{
            get{
                return _assetBundleRevision;
            }
        }
        [SerializeField] private string _schemaVersion = "20170725";
        [SerializeField] private string _configVersion = "1.0.0";
        [SerializeField] private int _assetBundleCode = 1000;
        public int assetBundleCode{
            get{
                return _assetBundleCode;
            }
        }
      
        /// <summary>
        /// Deserialized config replaces these arrays; empty by default.
        /// </summary>
        public BannerPlaceInfo[] primaryTags = new BannerPlaceInfo[0];
        public BannerPlaceInfo[] slaveTags = new BannerPlaceInfo[0];

        /// <summary>
        /// Compares only _configVersion, using ordinal string equality. _schemaVersion takes no
        /// part in this comparison.
        /// </summary>
        public bool isEqualVersion(string configVersionString)
        {
            return this._configVersion == configVersionString;
        }
        public bool isEqualVersion( BannerState otherState )
        {
            // otherState is dereferenced, so it must not be null.
            return this._configVersion == otherState._configVersion;
        }
        

        public bool SaveToFile()
        {
            // The folder must exist because defaultLocalUri points to a file inside it.
            string path = Application.persistentDataPath + "/"+nestedFolder;
            if(!Directory.Exists(path))
                Directory.CreateDirectory(path);

            return this.SaveToFile(defaultLocalUri, true);
        }
    }
}
