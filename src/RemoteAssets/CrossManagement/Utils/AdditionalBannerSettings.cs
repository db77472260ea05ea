/*
 * ScriptableObject holding the lock screen prefab and the default and custom cancel-button
 * prefabs. AdditionalBanerComponentsBehaviour loads it from Resources. On enable it logs a warning
 * when no custom cancel button is set.
 */
using RENNOVIA.Services.CrossPromotion;
using UnityEngine;

namespace RemoteAssets.CrossManagement.Utils
{
    [CreateAssetMenu(fileName = "Additional settings for banner", menuName = "CrossPromotion/Utils/Additional banner settings")]
    public class AdditionalBannerSettings : ScriptableObject
    {
        /// <summary>
        /// This prefab needs a Renderer, because its sharedMaterial color is set before it is
        /// instantiated.
        /// </summary>
        public GameObject LockScreenPrefab;

        [Header("Cancel banner prefabs")]
        [Tooltip("Will be picked, if CustomCancelButton is null")]
        [SerializeField] public GameObject DefaultCancelButton;
        [SerializeField] public GameObject CustomCancelButton;

        void OnEnable()
        {
            if (CustomCancelButton == null)
            {
                Debug.LogWarning(Constants.noCustomCancelButtongSetWarning);
            }
        }
    } 
}
