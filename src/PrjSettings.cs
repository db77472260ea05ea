/*
 * Project-wide settings asset, loaded from Resources under Settings/PrjSettings and cached in a
 * static field. It stores a brand and a dictionary of PrjPlatformSettings keyed by
 * CyreDorPlatform. activePlatformSettings reads and writes the entry for the platform that
 * MgUnityHelper reports at run time, and GetAssetNameToActivePlatform builds asset names from that
 * platform and its store. The nested class is a set of serialized private fields, each shown in
 * the inspector through a public property ordered just after it.
 */
using FullInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrjSettings : BaseScriptableObject<FullSerializerSerializer>  {
 
	private const string assetName = "PrjSettings";
	private const string subPath = "Settings/";

	private static PrjSettings _instance;

    public static PrjSettings instance {
        get {
			try {
				// Loads on first access, and again on any later access that still finds null;
				// otherwise it returns the cached object.
				if( _instance == null ) {
					_instance = MgUnityHelper.CreateFromResources<PrjSettings>(subPath, assetName, ".asset" );
				}
			} catch(System.Exception e) {
				// If loading throws, an in-memory instance with only the field defaults is cached
				// instead, so callers get a non-null object without the asset's saved values.
				_instance = CreateInstance<PrjSettings>();
			} 
			
			return _instance; 
		}
    }

    /// <summary>
    /// Joins the given base name, the converted running platform and the converted store of the
    /// active entry with underscores, so a base X yields X_, then the platform text, an underscore
    /// and the store text.
    /// </summary>
    public static string GetAssetNameToActivePlatform(string assetName) {
        CyreDorStore appStore = PrjSettings.instance.activePlatformSettings.appStore;
        return assetName + "_" + MgUnityHelper.platform.ConvertToString() + "_" + appStore.ConvertToString();
    }

    [ShowInInspector]
    [InspectorOrder(1.1)]
    public CyreDorBrand brand {
        get { return _brand; }
        private set { _brand = value; }
    }

    [ShowInInspector]
    [InspectorOrder(1.2)]
    [NotSerialized]
    public CyreDorPlatform activeRuntimePlatform {
        // Read live from MgUnityHelper and marked NotSerialized, so it is shown in the inspector
        // for reference and never saved.
        get { return MgUnityHelper.platform; }
    }

    [SerializeField]
    [InspectorOrder(2d)]
    [InspectorHidePrimary]
	private Dictionary<CyreDorPlatform, PrjPlatformSettings> _platformSettings;

    [SerializeField]
    [InspectorOrder(1d)]
    [InspectorHidePrimary]
	private CyreDorBrand _brand = CyreDorBrand.ALVEVAN;

	[SerializeField]
    [InspectorOrder(0.05)]
    [InspectorHidePrimary]
    [InspectorMargin(16)]
    private PrjPlatformSettings _defaultSettings = new PrjPlatformSettings();

    [InspectorDivider]
    [ShowInInspector]
    [InspectorOrder(2.1)]
    [InspectorMargin(16)]
    [InspectorHeader("Platform dependency settings")]
    public PrjPlatformSettings activePlatformSettings {
        get {
            var activePlatform = MgUnityHelper.platform;
            // Indexing a Dictionary directly throws KeyNotFoundException when the running platform
            // has no entry, so each target platform needs one in the asset.
            return _platformSettings[activePlatform];
        } private set {
            var activePlatform = MgUnityHelper.platform;            
            // The setter is private, so only PrjSettings itself can replace the running platform's
            // entry.
            _platformSettings.SafeSet(activePlatform, value);
        }
    }

    /// <summary>
    /// One platform's store choice and package and debug switches; the ALVEVAN_* names in the tooltips
    /// label the switch each flag controls.
    /// </summary>
    [System.Serializable]
    public class PrjPlatformSettings
    {
        [SerializeField]
        [InspectorOrder(1d)]
        [InspectorHidePrimary]
        private CyreDorStore _appStore = CyreDorStore.std;

        [ShowInInspector]
        [InspectorOrder(1.1d)]
        public CyreDorStore appStore {
            get { return _appStore; }
            set { _appStore = value; }
        }

        [SerializeField]
        [InspectorOrder(3d)]
        [InspectorHidePrimary]
        [InspectorMargin(8)]
        private bool _usingInputMT = true;
        /// <summary>
        /// ALVEVAN_MT - InputMT для поддержки мультитач в проектах без мультитач
        /// </summary>
        [ShowInInspector]
        [InspectorOrder(3.01)]
        [InspectorMargin(8)]
        [InspectorHeader("Alvevan packages")]
        [InspectorTooltip("ALVEVAN_MT - InputMT для поддержки мультитач в проектах без мультитач")]
        public bool usingInputMT {
            get { return _usingInputMT; }
            private set { _usingInputMT = value; }
        }

        [SerializeField]
        [InspectorOrder(3.1)]
        [InspectorHidePrimary]
        private bool _usingPush;
        [ShowInInspector]
        [InspectorOrder(3.11)]
        public bool usingPush {
            get { return _usingPush; }
            private set { _usingPush = value; }
        }

        [SerializeField]
        [InspectorOrder(3.2)]
        [InspectorHidePrimary]
        private bool _usingAds;
        /// <summary>
        /// ALVEVAN_ADS - On/off Ads
        /// </summary>
        [ShowInInspector]
        [InspectorOrder(3.21)]
        [InspectorTooltip("ALVEVAN_ADS - On/off Ads")]
        public bool usingAds {
            get { return _usingAds; }
            private set { _usingAds = value; }
        }

        [SerializeField]
        [InspectorOrder(6.1)]
        [InspectorHidePrimary]
        private bool _usingIAP;
        [ShowInInspector]
        [InspectorOrder(6.11)]
        [InspectorMargin(8)]
        [InspectorHeader("3rd party packages")]
        [InspectorName("using IAP")]
        public bool usingIAP {
            get { return _usingIAP; }
            private set { _usingIAP = value; }
        }

        [SerializeField]
        [InspectorOrder(6.2)]
        [InspectorHidePrimary]
        private bool _usingPlayMaker = true;
        [ShowInInspector]
        [InspectorOrder(6.21)]
        public bool usingPlayMaker {
            get { return _usingPlayMaker; }
            private set { _usingPlayMaker = value; }
        }

		[SerializeField]
		[InspectorOrder(6.3)]
		[InspectorHidePrimary]
		bool _usingUni2d = true;
		[ShowInInspector] [InspectorOrder(6.31)]
		public bool usingUni2d {
			get { return _usingUni2d; } private set { _usingUni2d = value; }
		}

		[SerializeField]
		[InspectorOrder(6.5)]
		[InspectorHidePrimary]
        private bool _usingGalleryScreenshot;
        [ShowInInspector] [InspectorOrder(6.51)]
		public bool usingGalleryScreenshot {
			get { return _usingGalleryScreenshot; }
			private set { _usingGalleryScreenshot = value; }
		}

        [SerializeField]
        [InspectorOrder(6.6)]
        [InspectorHidePrimary]
        private bool _usingOBB;
        [ShowInInspector]
        [InspectorOrder(6.61)]
        [InspectorName("using OBB")]
        public bool usingOBB {
            // Unlike most flags here, code outside this class can turn OBB use on or off through
            // the public setter.
            get { return _usingOBB; }
            set { _usingOBB = value; }
        }


        [SerializeField]
        [InspectorOrder(20d)]
        [InspectorHidePrimary]
        private bool _fileLog;
        /// <summary>
        /// Opens the Debug settings header in the inspector; the flags from here to the end of the
        /// class share the 20.x order range.
        /// </summary>
        [ShowInInspector]
        [InspectorOrder(20.01)]
        [InspectorMargin(8)]
        [InspectorHeader("Debug settings")]
        [InspectorTooltip("ALVEVAN_FILE_LOG - запись сообщений unity console в файл Application.persistentDataPath/AppLogs.txt")]
        public bool fileLog {
			get { return _fileLog; }
			private set { _fileLog = value; }
		}

        [SerializeField]
        [InspectorOrder(20.1)]
        [InspectorHidePrimary]
        private bool _alvevanDebug;
        /// <summary>
        /// ALVEVAN_DEBUG - расширенный вывод сообщений в консоль
        /// </summary>
        [ShowInInspector]
        [InspectorOrder(20.11)]
        [InspectorTooltip("ALVEVAN_DEBUG - расширенный вывод сообщений в консоль")]
        public bool alvevanDebug {
            get { return _alvevanDebug; }
            private set { _alvevanDebug = value; }
        }

        [SerializeField]
        [InspectorOrder(20.2)]
        [InspectorHidePrimary]
        private bool _iapDebug;
        /// <summary>
        /// ALVEVAN_IAP_DEBUG - тестовый режим для проверки IAP
        /// </summary>
        [ShowInInspector]
        [InspectorOrder(20.21)]
        [InspectorName("IAP Debug")]
        [InspectorTooltip("ALVEVAN_IAP_DEBUG - тестовый режим для проверки IAP")]
        public bool iapDebug {
            get { return _iapDebug; }
            private set { _iapDebug = value; }
        }

        [SerializeField]
        [InspectorOrder(20.3)]
        [InspectorHidePrimary]
        private bool _dlcDebug;
        /// <summary>
        /// ALVEVAN_DLC_DEBUG - тестовый режим для проверки DLC
        /// </summary>
        [ShowInInspector]
        [InspectorOrder(20.31)]
        [InspectorName("DLC Debug")]
        [InspectorTooltip("ALVEVAN_DLC_DEBUG - тестовый режим для проверки DLC")]
        public bool dlcDebug {
            get { return _dlcDebug; }
            private set { _dlcDebug = value; }
        }

        [SerializeField]
        [InspectorOrder(20.4)]
        [InspectorHidePrimary]
        private bool _pushDebug;
        /// <summary>
        /// ALVEVAN_PUSH_DEBUG - тестовый режим для проверки push notification
        /// </summary>
        [ShowInInspector]
        [InspectorOrder(20.41)]
        [InspectorTooltip("ALVEVAN_PUSH_DEBUG - тестовый режим для проверки push notification")]
        public bool pushDebug {
            get { return _pushDebug; }
            private set { _pushDebug = value; }
        }

        [SerializeField]
        [InspectorOrder(20.5)]
        [InspectorHidePrimary]
        private bool _tvDebug;
        /// <summary>
        /// ALVEVAN_TV_DEBUG - test mode for TV
        /// </summary>
        [ShowInInspector]
        [InspectorOrder(20.51)]
        [InspectorTooltip("ALVEVAN_TV_DEBUG - test mode for TV")]
        [InspectorName("TV Debug")]
        public bool tvDebug {
            get { return _tvDebug; }
            private set { _tvDebug = value; }
        }

        /// <summary>
        /// Ordered at 20.62, with its property at 20.63, so it appears after the TV pair at 20.5
        /// and 20.51.
        /// </summary>
        [SerializeField]
        [InspectorOrder(20.62)]
        [InspectorHidePrimary]
        private bool _prefsDebug;
        [ShowInInspector]
        [InspectorOrder(20.63)]
        [InspectorMargin(4)]
        [InspectorName("Prefs Debug")]
        [InspectorTooltip("ALVEVAN_PREFS_DEBUG - test mode for local prefs")]
        public bool prefsDebug {
            get { return _prefsDebug; }
            private set { _prefsDebug = value; }
        }

		public PrjPlatformSettings ShallowCopy()
		{
			// MemberwiseClone copies each field's value, so changing a bool flag on the copy
			// leaves this object's flag unchanged.
			return (PrjPlatformSettings)this.MemberwiseClone();
		}
	}
}
