/*
 * Tracks the promo GameObjects of the scene, keyed by GameObject.GetHashCode. It keeps a parallel
 * tag dictionary and a list of keys in registration order. Instance is set on enable, and the
 * component then listens for language changes. On a change, every registered promo is destroyed.
 * PromosWillDissappear fires before the objects are destroyed, and PromosDidDissappear fires at
 * the end of the frame. The component also holds the banner currently shown and its app tag.
 */
using System;
using System.Collections.Generic;
using RENNOVIA.Services.CrossPromotion;
using RemoteAssets.CrossManagement.Utils;
using UnityEngine;

namespace RemoteAssets.CrossManagement.Runtime
{
    /// <summary>
    /// Handles all active promos for current scene.
    /// Use <see cref="Instance"/> to get ref to class
    /// </summary>
    public class ActivePromosBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Provides ref to created instance.
        /// </summary>
        public static ActivePromosBehaviour Instance
        {
            get
            {
                return _instance;
            }
            private set
            {
                _instance = value;
            }
        }

		private static ActivePromosBehaviour _instance;


        public event Action<List<GameObject>> PromosWillDissappear;
        public event Action<List<GameObject>> PromosDidDissappear;

        public GameObject ActiveBanner{
            get{
                return _currentActiveBanner;
            }
        }

        public string ActiveBannerTag { get; set; }

        private GameObject _currentActiveBanner;

        /// <summary>
        /// _activePromos, _activePromoTags and _hashes share the same keys. RegisterPromo and
        /// UnregisterPromo change all three together.
        /// </summary>
        private Dictionary<int, GameObject> _activePromos = new Dictionary<int, GameObject>();

        private List<int> _hashes = new List<int>();

        private Dictionary<int, string> _activePromoTags = new Dictionary<int, string>();

        public void SetActiveBanner(GameObject owner, bool active )
        {
            // Only an owner with a DefaultBannerButtonBehaviour or
            // AdditionalBanerComponentsBehaviour in its hierarchy affects the active banner.
            // Passing false clears it even if another banner was the one set.
            if(owner.GetComponentInChildren<DefaultBannerButtonBehaviour>() != null || owner.GetComponentInChildren<AdditionalBanerComponentsBehaviour>() != null)
            {
                _currentActiveBanner = active ? owner : null;
            }
        }

        public void RegisterPromo(GameObject promo, string appTag)
        {
            var hashCode = promo.GetHashCode();
            // Registering the same object again is ignored, and its first tag is kept.
            if (!_activePromos.ContainsKey(hashCode))
            {
                _activePromos.Add(hashCode, promo);
                _activePromoTags.Add(hashCode, appTag);
                _hashes.Add(hashCode);
            }
        }
        public void UnregisterPromo(GameObject promo)
        {
            var hashCode = promo.GetHashCode();
            if (_activePromos.ContainsKey(hashCode))
            {
                _activePromos.Remove(hashCode);
                _activePromoTags.Remove(hashCode);
                _hashes.Remove(hashCode);
            }
        }

        public bool IsActive(string tag){
            // A linear scan over the tags. It returns true if any registered promo has this tag.
            return _activePromoTags.ContainsValue(tag);
        }

        
        void OnEnable()
        {
            Instance = this;
            // AppState.instance must already exist when this component is enabled.
            AppState.instance.AppLanguageChanged += OnAppLanguageChanged;
        }
        void OnDisable()
        {
            Instance = null;
            AppState.instance.AppLanguageChanged -= OnAppLanguageChanged;
        }

        void OnAppLanguageChanged(LanguageChangedEventArgs args)
        {
            var toRemove = new List<GameObject>();
            // The objects are collected first, so listeners get the full list before any of them
            // is destroyed.
            foreach(var hash in _hashes)
            {
                toRemove.Add(_activePromos[hash]);
            }

            if (PromosWillDissappear != null)
                PromosWillDissappear(toRemove);
                
            foreach(var go in toRemove)
            {
                Destroy(go);
            }
            // Unity runs Destroy after the current update, so by the end of the frame the listed
            // objects are gone.
            StartCoroutine(MgCoroutineHelper.WaitEndOfFrameThenCallback((() => {
                if (PromosDidDissappear != null) {
                    PromosDidDissappear (toRemove);
                }
            })));
        }
    }
}
