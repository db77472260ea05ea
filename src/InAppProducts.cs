/*
 * Holds the product catalogue as a settings asset and tracks which products are unlocked. Every
 * read of instance loads the asset once and rebuilds the id caches through _InitCache, which then
 * reloads bought flags from MgLocalPrefs and PlayerPrefs. A purchase-all id and per-language tier
 * ids form a group: buying any one of them marks every listed product as bought. The purchase
 * proxy reads the id list and the tier settings from here and reports purchases back through
 * UpdateBoughtProduct. GetUnlock is what the UI uses to decide whether a product is open.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;


public class InAppProducts : BaseScriptableObject<FullSerializerSerializer> {
	
	/// <summary>
	/// The asset name is resolved per platform through PrjSettings before loading from Resources
	/// under subPath.
	/// </summary>
	private const string assetName = "InAppProducts";
	private const string subPath = "Settings/";
	/// <summary>
	/// Only an initial capacity for the tier collections; more tiers still fit.
	/// </summary>
	private const int countTier = 7;

	private static InAppProducts _instance = null;
	public static InAppProducts instance {
		get {
			if (_instance == null) {
				// Loaded once and kept in a static field for later reads.
				_instance = MgUnityHelper.CreateFromResources<InAppProducts>(subPath, PrjSettings.GetAssetNameToActivePlatform(assetName), ".asset");
			}
			// Runs on every read, not just the first, so the caches and bought flags are rebuilt
			// each time instance is used.
			_instance._InitCache();
			return _instance;
		}
	}
	
	[System.Obsolete("use InAppProducts.instance")]
	public static InAppProducts Instance {
		get {
			return instance;
		}
	}

	[System.Serializable]
	protected class ProductInfo {
		public string productId = null;
		/// <summary>
		/// Free products are left out of the store registration in GetInAppProductIds and count as
		/// unlocked in GetUnlock.
		/// </summary>
		[InspectorTooltip("Если isFree, ТО ПРОДУКТ НЕ РЕГИСТРИРУЕМ в iTunesConnect или GooglePlay!")]
		public bool isFree = false;
		/// <summary>
		/// Not serialized, so the flag exists only at runtime and is restored from local prefs by
		/// _GetProductsFromCache.
		/// </summary>
		[System.NonSerialized]
		[InspectorHidePrimary]
		public bool isBought = false;
	}

	/// <summary>
	/// Maps productId to its entry for GetUnlock and UpdateBoughtProduct; it is filled by
	/// _InitCache.
	/// </summary>
	private Dictionary<string, ProductInfo> _productsDic = null;

	// кешим только при запросах
	List<string> __iapProductIds = null;

	/// <summary>
	/// The keys are the purchase-all id and every distinct non-empty tier id; the bool values are
	/// never read.
	/// </summary>
	Dictionary<string, bool> _productIdTiers = null;
	
	[InspectorHeader("Список единичных продуктов")]
	[InspectorMargin(20)]
	[InspectorOrder(1.0f)]
	[ShowInInspector]
	[SerializeField]
	List<ProductInfo> _products = new List<ProductInfo>();
	
	[InspectorComment(CommentType.Warning, "Оптовая покупка через InApp")]
	[SerializeField]
    [ShowInInspector]
	[InspectorOrder(2.0f)]
	bool _canIapPurchaseAll = false;
	/// <summary>
	/// Turns on the purchase-all and tier path in every method here; when false, only single
	/// products are handled.
	/// </summary>
	public bool CanIapPurchaseAll { get { return _canIapPurchaseAll; } }
	
	[InspectorHeader("ProductId оптововой покупки (купить все)")]
	[InspectorMargin(20)]
	[InspectorShowIf("_canIapPurchaseAll")]
    [ShowInInspector]
	[InspectorOrder(2.5f)]
	[SerializeField]
	string _productIdPurchaseAll = string.Empty;
	public string ProductIdPurchaseAll { get { return _productIdPurchaseAll; } }

	[InspectorHidePrimary]
	[SerializeField]
	Dictionary<CyreDorUILang, string> _productTiersByLang = null;
	[InspectorHeader("Tiers by lang: ProductIds оптововой покупки(купить все) по специальной цене")]
	[InspectorMargin(20)]
	[InspectorShowIf("_canIapPurchaseAll")]
	[ShowInInspector]
	[InspectorOrder(2.6f)]
	public Dictionary<CyreDorUILang, string> productTiersByLang {
		// Only when the field is null, it builds a map with an empty id for every language except
		// none. A serialized map is returned unchanged, so languages missing from it stay missing.
		get {
			if (_productTiersByLang == null) {
				if (_productTiersByLang == null) {
					_productTiersByLang = new Dictionary<CyreDorUILang, string>();
				}
				foreach (CyreDorUILang lang in System.Enum.GetValues(typeof(CyreDorUILang))) {
					if (lang == CyreDorUILang.none)
						continue;
					
					if (!_productTiersByLang.ContainsKey(lang)) {
						_productTiersByLang.Add(lang, string.Empty);
					}
				}
			}
			return _productTiersByLang;
		}
		private set {
			// A null assignment is ignored, so the field keeps its current map.
			if (value != null)
				_productTiersByLang = value;
		}
	}


	[InspectorMargin(12)]
	[InspectorOrder(3.0f)]
	[InspectorTooltip("Мин. свободное место(Mb) на устройстве, необходимое для запуска диалога встроеных покупок!")]
	[InspectorDivider]
	public int minFreeSpace = 15;
	

	/// <summary>
	/// Builds both lookups into local variables and assigns them only at the end. A duplicate or
	/// null productId in _products throws from Dictionary.Add. It then reads the bought state from
	/// storage.
	/// </summary>
	void _InitCache() {
		int countProducts = _products.Count;

		Dictionary<string, ProductInfo> productsDic = new Dictionary<string, ProductInfo>(countProducts);
		for(int i=0; i<countProducts; i++) {
			productsDic.Add(_products[i].productId, _products[i]);
		}

		Dictionary<string, bool> tmpTiers = new Dictionary<string, bool>(countTier);
		// Tier ids are collected only when purchase-all is enabled and its id is set; empty and
		// repeated ids are skipped.
		if (_canIapPurchaseAll && !string.IsNullOrEmpty(_productIdPurchaseAll)) {
			tmpTiers.Add(_productIdPurchaseAll, false);
			foreach(var p in _productTiersByLang) {
				var productId = p.Value;
				if (string.IsNullOrEmpty(productId) || tmpTiers.ContainsKey(productId))
					continue;

				tmpTiers.Add(productId, false);
			}
		}

		this._productIdTiers = tmpTiers;
		this._productsDic = productsDic;

		this._GetProductsFromCache();
	}

	/// <summary>
	/// Group ids come first: the first one stored with a value above zero in MgLocalPrefs or
	/// PlayerPrefs unlocks everything and ends the method. Otherwise each single product is checked
	/// in both stores and the hits are applied together. Flags are only ever set to true here.
	/// </summary>
	private void _GetProductsFromCache() {
		List<string> boughtProducts = new List<string>();
		
		var mgStore = MgLocalPrefs.instance;
		var recValue = 0;
		var productId = string.Empty;
		
		if (_canIapPurchaseAll) {
			if (!string.IsNullOrEmpty(_productIdPurchaseAll)) {
				if (this._productIdTiers != null) {
					foreach(var p in this._productIdTiers) {
						productId = p.Key;
						if (string.IsNullOrEmpty(productId))
							continue;

						recValue = 0;
						// GetInt fills recValue through ref and returns whether it could read it;
						// only a value above zero counts as bought.
						if (mgStore.GetInt(productId, ref recValue) && recValue > 0) {
							boughtProducts.Add(productId);
							UpdateBoughtProducts(boughtProducts);
							boughtProducts.Clear();
							return;
						}

						// проверяем в Playerprefs
						if (PlayerPrefs.GetInt(productId) > 0) {
							// PlayerPrefs is checked as a second source, and one hit there unlocks
							// everything as well.
							boughtProducts.Add(productId);
							UpdateBoughtProducts(boughtProducts);
							boughtProducts.Clear();
							return;
						}
					}
				}

				// The purchase-all id is checked again explicitly, also covering the case where
				// _productIdTiers is null.
				if (mgStore.HasKey(_productIdPurchaseAll)) {
					recValue = 0;
					if (mgStore.GetInt(_productIdPurchaseAll, ref recValue) && recValue > 0) {
						boughtProducts.Add(_productIdPurchaseAll);
						UpdateBoughtProducts(boughtProducts);
						boughtProducts.Clear();
						return;
					}
				}
				
				// проверяем в Playerprefs
				if (PlayerPrefs.HasKey(_productIdPurchaseAll) && PlayerPrefs.GetInt(_productIdPurchaseAll) > 0) {
					boughtProducts.Add(_productIdPurchaseAll);
					UpdateBoughtProducts(boughtProducts);
					boughtProducts.Clear();
					return;
				}
			}
		}

		if (this._products == null) {
			return;
		}
		
		foreach(ProductInfo _product in this._products) { 
			if (string.IsNullOrEmpty(_product.productId))
				continue;

			if (mgStore.HasKey(_product.productId)) {
				recValue = 0;
				if (mgStore.GetInt(_product.productId, ref recValue) && recValue > 0) {
					boughtProducts.Add(_product.productId);
				}
			}

			// проверяем в Playerprefs
			if (PlayerPrefs.HasKey(_product.productId) && PlayerPrefs.GetInt(_product.productId) > 0 && !boughtProducts.Contains(_product.productId)) {
				// The Contains check keeps an id found in both stores from being added twice.
				boughtProducts.Add(_product.productId);
			}
		}

		// Runs even when the list is empty, which leaves every flag as it was.
		UpdateBoughtProducts(boughtProducts);
		boughtProducts.Clear();
	} // private void _GetProductsFromCache() {
	
	/// <summary>
	/// A paid app unlocks every id, even an empty one. Otherwise an empty or unknown id is locked,
	/// and a known one is open when it is free or bought.
	/// </summary>
	public bool GetUnlock(string productId) {
		if (AppSettings.instance.appInfo.activeAppType == CyreDorType.paid)
			return true;

		if (string.IsNullOrEmpty(productId))
			return false;

		ProductInfo p;
		if (_productsDic.TryGetValue(productId, out p)) {
			return p.isFree || p.isBought;
		}
		return false;
	}

	/// <summary>
	/// Returns true: если это покупка за tier
	/// </summary>
	public bool IsTierByLang(string productId) {
		// The purchase-all id counts as a tier; every tier id is false while purchase-all is
		// disabled.
		if (!_canIapPurchaseAll || string.IsNullOrEmpty(_productIdPurchaseAll))
			return false;

		if (productId == _productIdPurchaseAll)
			return true;

		if (_productIdTiers == null || string.IsNullOrEmpty(productId))
			return false;

		// внутри Tiers
		return _productIdTiers.ContainsKey(productId);
	}
	
	
	/// <summary>
	/// The cache is filled on the first call that finds it empty, so an empty result is rebuilt on
	/// every call. Group ids come first, then every non-free single product. A copy is returned, so
	/// callers can't change the cache.
	/// </summary>
	public List<string> GetInAppProductIds() {
		// серелизаия поля не нужно на просто лишэ больше памяти потреблять
		if (__iapProductIds == null) {
			__iapProductIds = new List<string>(_products.Count + countTier);
		}
		
		// только при первом запросе, дальше из кеша
		if (__iapProductIds.Count < 1) {
			if (_canIapPurchaseAll && !string.IsNullOrEmpty(_productIdPurchaseAll)) {
				__iapProductIds.Add(_productIdPurchaseAll);
				string productId = string.Empty;
				// Reads the serialized field, not the property, so languages are never added here.
				foreach(var p in _productTiersByLang) {
					productId = p.Value;
					if (string.IsNullOrEmpty(productId) || __iapProductIds.Contains(productId))
						continue;
					
					__iapProductIds.Add(productId);
				}
			}
			
			if (_products != null) {
				foreach (var product in _products) {
					// и если не бесплатный, то включаем в список покупок InApp Store
					if (!product.isFree) {
						// Single products are not checked for duplicates, so an id listed twice is
						// registered twice.
						__iapProductIds.Add(product.productId);
					}
				}
			}
		} // if (__iapProductIds.Count < 1) {

		// iapProductIds постоянно кеширует все единичные предложения
		// еще и предложения по тарифам цен, хотя при покупке за tier, нужно создавать разные продукты
		return new List<string>(__iapProductIds);
	} // public List<string> GetInAppProductIds() {

	/// <summary>
	/// Counts only runtime flags; a purchase-all unlock sets every flag, so it counts every
	/// product.
	/// </summary>
	public int GetCountBoughtProducts() {
		int retVal = 0;
		for (int i=0; i<_products.Count; i++) {
			if (_products[i].isBought) {
				retVal += 1;
			}
		}
		return retVal;
	}

	/// <summary>
	/// A purchase-all or tier id marks every product and stores only that group id in local prefs.
	/// Any other id marks just its own product. Unknown ids change nothing. Each write is saved at
	/// once.
	/// </summary>
	public void UpdateBoughtProduct(string productId) {
		if (_products == null) {
			return;
		}
		if (_canIapPurchaseAll && !string.IsNullOrEmpty(_productIdPurchaseAll)) {
			if (productId == _productIdPurchaseAll) {
				for(int i=0; i<_products.Count; i++) {
					_products[i].isBought = true;
				}
				MgLocalPrefs.instance.SetInt(_productIdPurchaseAll, 1);
				MgLocalPrefs.instance.Save(true);

			} else {
				// A tier purchase stores the tier id, not the purchase-all id, and
				// _GetProductsFromCache finds it again through _productIdTiers.
				if (_productIdTiers != null && _productIdTiers.ContainsKey(productId)) {
					for(int i=0; i<_products.Count; i++) {
						_products[i].isBought = true;
					}
					MgLocalPrefs.instance.SetInt(productId, 1);
					MgLocalPrefs.instance.Save(true);
					return;
				}

				ProductInfo product;
				if (_productsDic.TryGetValue(productId, out product)) {
					product.isBought = true;
					MgLocalPrefs.instance.SetInt(product.productId, 1);
					MgLocalPrefs.instance.Save(true);
				}
			}
			
		} else {
			ProductInfo product;
			if (_productsDic.TryGetValue(productId, out product)) {
				product.isBought = true;
				MgLocalPrefs.instance.SetInt(product.productId, 1);
				MgLocalPrefs.instance.Save(true);
			}
		}
	}

	/// <summary>
	/// Group ids win: if the list holds the purchase-all id or any tier id, only that one is
	/// applied, which unlocks everything. Otherwise the single products found in the list are
	/// marked and written, with one Save at the end.
	/// </summary>
	public void UpdateBoughtProducts(List<string> productIds) {
		if (_products == null) {
			return;
		}

		if (_canIapPurchaseAll && !string.IsNullOrEmpty(_productIdPurchaseAll)) {
			if (productIds.Exists(p => p == _productIdPurchaseAll)) {
				UpdateBoughtProduct(_productIdPurchaseAll);
				return;
			}

			if (_productIdTiers != null) {
				foreach(var p in _productIdTiers) {
					if (productIds.Exists(item => item == p.Key)) {
						UpdateBoughtProduct(p.Key);
						return;
					}
				}
			}
		}
		
		// Example: for ids ["a","x"] where only "a" is listed, "a" is marked and stored and "x" is
		// ignored.
		foreach (var product in _products) {
			if (productIds.Exists(p => p == product.productId)) {
				product.isBought = true;
				MgLocalPrefs.instance.SetInt(product.productId, 1);
			}
		}
		MgLocalPrefs.instance.Save(true);
	}
}
