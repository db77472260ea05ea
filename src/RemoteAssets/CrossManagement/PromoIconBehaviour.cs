/*
 * Component on a promo icon that holds the banner to show for one app tag. Init must run before
 * Start, because Start passes _tag to CrossBannerDownloader. Start puts the default banner from
 * Resources in place, then replaces it when the downloaded banner arrives. Reading LoadedBanner
 * also records this tag as the active banner tag. On disable, the component unregisters its
 * GameObject from ActivePromosBehaviour and reports it through the callback.
 */
using System;
using RENNOVIA.Services.DynamicLinks;
using RENNOVIA.Services.CrossPromotion;
using RemoteAssets.CrossManagement.Runtime;
using RemoteAssets.CrossManagement.Utils;
using UnityEngine;
using Random = UnityEngine.Random;
using RemoteAssets.Utils;

namespace RemoteAssets.CrossManagement
{
    public class PromoIconBehaviour : MonoBehaviour
    {
        GameObject _loadedBanner = null;

        System.Action<GameObject> _callback;
       
        string _tag;

        public string AppTag {
           get {
               return _tag;
           }
        }

        public GameObject LoadedBanner {
            get {
                // The getter has a side effect. DefaultBannerButtonBehaviour later reads this tag
                // when it is enabled. ActivePromosBehaviour.Instance must exist here.
                ActivePromosBehaviour.Instance.ActiveBannerTag = _tag;
                return _loadedBanner;
            }
        }

        void Start()
        {
            InitWithDefaultBanner();
            CrossBannerDownloader downloader = new CrossBannerDownloader();

            downloader.GetBannerForPromoWithCallback(_tag, (loadedPromo)=>{
                if( loadedPromo != null ){
                    _loadedBanner = loadedPromo;
                    // Only a non-null downloaded banner replaces the default.
                    // ReApplyShadersBehaviour is added on every load.
                    loadedPromo.AddComponent<ReApplyShadersBehaviour>();
                }
            } );

        }

        public void Init(string appTag, int priorityIndex, Action<GameObject> bannerPromoChangedCallback = null)
        {
            _tag = appTag;
            _callback = bannerPromoChangedCallback;
        }        

        void OnDisable()
        {
            // When no ActivePromosBehaviour is enabled, both the unregister step and the callback
            // are skipped.
            if (ActivePromosBehaviour.Instance != null){
                ActivePromosBehaviour.Instance.UnregisterPromo(gameObject);
                if( _callback != null ){
                    _callback( gameObject );
                }
            }
        }

        /// <summary>
        /// Sets content to banner
        /// </summary>
        void InitWithDefaultBanner()
        {
            // Resources.Load returns null when nothing is at that path. _loadedBanner then stays
            // null until a download arrives.
            _loadedBanner = Resources.Load<GameObject>(Utils.Constants.crossDefaultBannerPath);
        }

    }
}
