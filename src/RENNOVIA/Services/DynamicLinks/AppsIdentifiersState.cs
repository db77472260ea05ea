/*
 * A serializable list of app identifiers with a code version. It is loaded from a copy in
 * persistent data, otherwise from a bundled resource, otherwise created empty. A non-serialized
 * tag-to-info dictionary is rebuilt by RefreshTags after loading or after the list is replaced.
 * File names and paths are derived from the type name and the revision.
 */
using System.IO;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace RENNOVIA.Services.DynamicLinks
{
    [System.Serializable]
    public class AppsIdentifiersState : MgBaseJSONData<AppsIdentifiersState>
    {
        /// <summary>
        /// Feeds both the asset name and the default code version, which is 1000 for revision 1.
        /// </summary>
        public const int revision = 1;
        public const string nestedFolder = "svc-dynamic-links";

        static string _assetName;

        [SerializeField]
        private string _schemaVersion = "20170723";
        /// <summary>
        /// Compared with the remote settings value and with downloaded states to decide whether to
        /// update.
        /// </summary>
        [SerializeField]
        private int _codeVersion = revision * 1000;
        [SerializeField]
        List<AppIdentifierInfo> _identifiers = new List<AppIdentifierInfo>();

        [System.NonSerialized]
        private Dictionary<string, AppIdentifierInfo> _tagIdentifiers = new Dictionary<string, AppIdentifierInfo>();

        public static string assetName
        {
            get
            {
                if (_assetName == null)
                {
                    // For revision 1 this gives "appsidentifiersstate-1".
                    _assetName = typeof(AppsIdentifiersState).Name.ToLower() + "-" + revision.ToString();
                }
                return _assetName;
            }
        }

        static string _localResource = null;
        public static string localResource
        {
            get
            {
                if (_localResource == null)
                {
                    // Example: persistentDataPath/svc-dynamic-links/appsidentifiersstate-1.json.
                    _localResource = Application.persistentDataPath + "/" +
                        nestedFolder + "/" + assetName + ".json";
                }
                return _localResource;
            }
        }

        static string _remoteResource;
        public static string remoteResource
        {
            get
            {
                if(string.IsNullOrEmpty(_remoteResource))
                {
                    // Relative blob path, for example app-config/appsidentifiersstate-1.json.
                    _remoteResource = "app-config/" + assetName + ".json";
                }
                return _remoteResource;
            }
        }
        
        public static AppsIdentifiersState CreateDefaultInstance()
        {
            return CreateInstance(localResource);
        }

        /// <summary>
        /// If the file is missing or yields no state, the Resources asset is tried. If both fail, a
        /// new instance with an empty list is returned.
        /// </summary>
        public static AppsIdentifiersState CreateInstance(string uri)
        {
            AppsIdentifiersState state = null;
            if (!string.IsNullOrEmpty(uri) && System.IO.File.Exists(uri))
            {
                state = CreateFromFile(uri);
            }
            if (state == null)
            {
                // Resources.Load takes the path without its extension, relative to a Resources
                // folder.
                var asset = Resources.Load<TextAsset>(nestedFolder + "/" + assetName);
                if (asset != null)
                {
                    state = CreateFromString(Encoding.UTF8.GetString(asset.bytes));
                }
            }
            if(state == null)
            {
                return new AppsIdentifiersState();
            }
            state.RefreshTags();
            return state;
        }

        public List<AppIdentifierInfo> identifiers 
        { 
            get
            {
                return _identifiers;
            }

            // Assigning a list rebuilds the tag dictionary straight away.
            set
            {
                _identifiers = value;
                RefreshTags();
            }
        }

        public Dictionary<string, AppIdentifierInfo> tagIdentifiers { get { return _tagIdentifiers; } }

        public int codeVersion
        {
            get { return _codeVersion; }
        }

        public bool isEqualVersion(int otherCodeVersion)
        {
            return _codeVersion == otherCodeVersion;
        }

        public bool isEqualVersion(AppsIdentifiersState otherState)
        {
            return _codeVersion == otherState._codeVersion;
        }

        public bool SaveToFile()
        {
            var directory = Application.persistentDataPath + "/" + nestedFolder;
            // The folder is created first so that writing the file into it can succeed.
            if (!Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }

            return SaveToFile(localResource, true);
        }

        /// <summary>
        /// Each tag must be non-null and unique, because Dictionary.Add throws on a null or
        /// repeated key.
        /// </summary>
        public void RefreshTags()
        {
            _tagIdentifiers.Clear();
            if(_identifiers == null) return;
            for(int i = 0; i < _identifiers.Count; ++i)
            {
                _tagIdentifiers.Add(_identifiers[i].tag, _identifiers[i]);
            }
        }

    }
}
