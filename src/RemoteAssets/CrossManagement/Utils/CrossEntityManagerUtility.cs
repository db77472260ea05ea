/*
 * Defines a name-and-language key for cross-promotion entities and a helper object that runs a
 * callback after a delay and then destroys itself.
 */
using System;



namespace RemoteAssets.CrossManagement.Utils
{
	using UnityEngine;
	using Unity3dAzure.StorageServices;
	using RENNOVIA.Services.CrossPromotion;

	[Serializable]
	public struct CrossEntity
	{
		public string Name;
		public CyreDorUILang Language;
		
		public CrossEntity(string name)
        {
			// The language is fixed at construction from the app's current language.
			this.Language = AppState.instance.currentLang;
			this.Name = name;
		}
		
		/// <summary>
		/// Entities are equal when their names match ignoring case and their languages match; an
		/// empty or null name on the other entity is never equal.
		/// </summary>
		public override bool Equals (object obj)
		{
			var ent = (CrossEntity)obj;
			if(string.IsNullOrEmpty(ent.Name)) return false;
			// The name match ignores case.
			return string.Compare(this.Name, ent.Name, StringComparison.OrdinalIgnoreCase) == 0 && ent.Language == this.Language;
        }
	}

	public class WaitHelper : MonoBehaviour
    {
		const string gameObjectName = "wait_helper";

        void Awake()
        {
            name = gameObjectName;
            // Keeps the pending wait alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// The helper's GameObject is destroyed after the callback, so each helper serves only one
        /// wait.
        /// </summary>
        public void WaitForSeconds(float seconds, Action callback)
        {
            StartCoroutine(MgCoroutineHelper.WaitThenCallback(seconds, () =>
            {
                if (callback != null) callback();
                Destroy(gameObject);
            }));
        }
    }
}
