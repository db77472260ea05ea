/*
 * Connects Unity Purchasing to the game's Messenger event bus and to an optional in-app UIView.
 * Start passes the product ids from InAppProducts to Initialize as non-consumables. OnInitialized
 * stores the store references in static fields, replays existing receipts into InAppProducts and
 * tells listeners the proxy is ready. UI and PlayMaker send "mg_iapAction" messages, which
 * OnAction turns into purchase, restore or close calls; the store then answers through
 * ProcessPurchase or OnPurchaseFailed, which clear the in-progress flag and broadcast the outcome.
 * The controller owns at most one UIView instance and sets its mode flags on AppState while that
 * view is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;


public class IAPProxyController : GlobalSingletonBehaviour<IAPProxyController>, IStoreListener {
	#region Purchase & Restore
	
	/// <summary>
	/// Both references are static, and IsInitialized needs both to be set, so every store call
	/// first checks IsInitialized.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
	
	/// <summary>
	/// Stays true until the first OnInitialized has read the receipts, so later initializations
	/// don't replay them a second time.
	/// </summary>
	private bool __requestUpdatePurchase = true;
	
	public bool IsInitialized {
		get {
			// Only say we are initialized if both the Purchasing references are set.
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}
	}

	
	/// <summary>
	/// Returns null until both store references exist, so callers must check for null.
	/// </summary>
	private ProductCollection GetAllInitilizedProducts() {
		if (!IsInitialized)
			return null;
		
		return m_StoreController.products;
	}

	/// <summary>
	/// Returns the store-specific ids rather than definition ids. When onlyBoughtProducts is true,
	/// only products whose receipt is non-empty are kept. Returns null before initialization and an
	/// empty list if the store has no products.
	/// </summary>
	public List<string> GetAllInitilizedProducts(bool onlyBoughtProducts) {
		if (!IsInitialized)
			return null;
		
		// Sets the capacity to the number of store products, because at most every one of them is
		// added.
		List<string> ret = new List<string>(m_StoreController.products.all.Length);
        foreach (var item in m_StoreController.products.all) {
			if (onlyBoughtProducts) {
				if (!string.IsNullOrEmpty(item.receipt)) {
					ret.Add(item.definition.storeSpecificId);
				}
			} else {
				ret.Add(item.definition.storeSpecificId);
			}
		} // foreach (var item in m_StoreController.products.all) {
		return ret;
	}
	
	/// <summary>
	/// Does nothing once both references are set. Empty or null ids are skipped. With a store_name,
	/// each id is mapped to the same id for that store. Initialization runs asynchronously and
	/// reports to OnInitialized or OnInitializeFailed on this object.
	/// </summary>
	public void Initialize(List<string> purchase, string store_name = null) {
		// If we have already connected to Purchasing ...
		if (IsInitialized)
			return;
		
		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		
		if (string.IsNullOrEmpty(store_name)) {
			foreach (string p in purchase) {
				if (string.IsNullOrEmpty(p))
					continue;
				
				builder.AddProduct(p, ProductType.NonConsumable);
			}
		} else {
			foreach (string p in purchase) {
				if (string.IsNullOrEmpty(p))
					continue;
				
				// Example: for p "a" and store_name "s", the product "a" uses the id "a" on store
				// "s".
				builder.AddProduct(p, ProductType.NonConsumable, new IDs{
					{p, store_name}
				});
			}
		}
		
		UnityPurchasing.Initialize(this, builder);
	} // public void Initialize(List<string> purchase, string store_name = null) {
	
	// IStoreListener.cs impl...
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		
		// Replays receipts the store already holds, so purchases made before this launch unlock
		// their content before any listener hears of readiness.
		if (__requestUpdatePurchase) {
			List<string> boughtProducts = GetAllInitilizedProducts(true);
			if (boughtProducts != null) {
				// The references were assigned just above, so this list is never null here, and
				// the flag always clears on the first successful initialization.
				__requestUpdatePurchase = false;
				foreach(string p in boughtProducts) {
					SetProductBought(p);
				}
			} // if (boughtProducts != null) {

			if (Messenger.eventTable.ContainsKey("mg_iapIdleRestored")) {
				// The false flag and empty id announce the end of the startup receipt check rather
				// than a single restored product.
				Messenger.Broadcast<bool, string, bool, string>("mg_iapIdleRestored", false, string.Empty, true, string.Empty);
			}
		} // if (__requestUpdatePurchase) {

		// броадкастим о том что всё proxy инициализировано
		if (Messenger.eventTable.ContainsKey("mg_iapReqProductComplete")) {
			// After success IsInitialized is true here, so listeners receive true;
			// OnInitializeFailed sends the same event with false.
			Messenger.Broadcast<bool>("mg_iapReqProductComplete", IsInitialized);
		}
		// A view opened before initialization finished gets the command list again, now with
		// canExecute true.
		BroadcastUICmdCanExecute();
	} // public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {


	/// <summary>
	/// InAppProducts sets the flag and writes it to local prefs; a purchase-all or tier id unlocks
	/// every listed product.
	/// </summary>
	static void SetProductBought(string productId) {
		InAppProducts.instance.UpdateBoughtProduct(productId);
	}

	/// <summary>
	/// The references stay null, so listeners receive false and later purchase or restore calls
	/// return early.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error) {
		// броадкастим о том что proxy инициализировано
		if (Messenger.eventTable.ContainsKey("mg_iapReqProductComplete")) {
			Messenger.Broadcast<bool>("mg_iapReqProductComplete", IsInitialized);
		}
	}

	
	/// <summary>
	/// Вызываем метод восставления и обработки не finished транзакций
	/// 1. кто-то сторонний(хз кто :P) вызвал покупку, но мы не успели(вылетели например)
	/// 2. повторное включение(со смертью в бэкграунде) на iOS(для Android обрабатывается сразу при загрузке сцены)
	/// </summary>
	public void RestoreProducts() {
		// If Purchasing has not yet been set up ...
		if (!IsInitialized)	return;
		
		// Fetch the Apple store-specific subsystem. внимание! метод обрабатывает все ProductId, покупки а не только данный!
		var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
		
		// Where no Apple extension is returned, the restore finishes at once with false instead of
		// waiting for a callback.
		if (apple != null) {
			// Begin the asynchronous process of restoring purchases.
			apple.RestoreTransactions(OnRestoreProductsFinished);
		} else {
			OnRestoreProductsFinished(false);
		}
	} // public void RestoreProducts() {
	

	/// <summary>
	/// The completion event goes out before result is checked, so listeners hear of it even when
	/// the restore failed. On success, receipts are read again and the matching products are
	/// unlocked and announced.
	/// </summary>
	void OnRestoreProductsFinished(bool result) {
		// PlayMaker
		if (Messenger.eventTable.ContainsKey("mg_iapActionComplete")) {
			Messenger.Broadcast<IAPAction, string, bool, string>("mg_iapActionComplete", IAPAction.Restore, string.Empty, true, "forceFlag");
		}
		if (!result) {
			return;
		}
		List<string> restoredProducts = GetAllInitilizedProducts(true);
		if (restoredProducts == null) {
			return ;
		}
		
		InAppProducts iapProducts = InAppProducts.instance;
		// When purchase-all is enabled and its id was restored, only that id is marked, which
		// already unlocks every product, and a single event is sent.
		if (iapProducts.CanIapPurchaseAll && restoredProducts.Contains(iapProducts.ProductIdPurchaseAll)) {
			SetProductBought(iapProducts.ProductIdPurchaseAll);
			
			// PlayMaker
			if (Messenger.eventTable.ContainsKey("mg_iapIdleRestored")) {
				Messenger.Broadcast<bool, string, bool, string>("mg_iapIdleRestored", true, iapProducts.ProductIdPurchaseAll, true, string.Empty);
			}
			
		} else {
			// Otherwise each restored id is marked and announced on its own; ids unknown to
			// InAppProducts are announced but change nothing.
			foreach (string product in restoredProducts) {
				SetProductBought(product);
				
				// PlayMaker
				if (Messenger.eventTable.ContainsKey("mg_iapIdleRestored")) {
					Messenger.Broadcast<bool, string, bool, string>("mg_iapIdleRestored", true, product, true, string.Empty);
				}
			} // foreach (string product in restoredProducts) {
		}
	} // void OnRestoreProductsFinished(bool result) {
	
	/// <summary>
	/// Blocks overlapping purchases. It is set only after InitiatePurchase succeeds, and cleared by
	/// ProcessPurchase, OnPurchaseFailed, ResetState or a failed start below.
	/// </summary>
	bool __purchaseInProcess = false;
	
	/// <summary>
	/// Только покупка ncp как не расходуемый!!!
	/// </summary>
	public void PurchaseNCP(string productId) {
		// A call before initialization or during a pending purchase returns without any event, so
		// the UI gets no feedback.
		if (!IsInitialized)
			return;
		
		if (__purchaseInProcess)
			return;
		
		string error = string.Empty;
		
		if (IsInitialized) {
			try {
				// A product that is unknown or not purchasable, or an exception from the store,
				// becomes an error message that is broadcast below with success false.
				Product product = m_StoreController.products.WithID(productId);
				if (product != null && product.availableToPurchase) {
					m_StoreController.InitiatePurchase(product);
					// The flag is set after the call; if InitiatePurchase throws, the flag stays
					// false and the catch records the message.
					__purchaseInProcess = true;
					
				} else {
					error = "PurchaseFailureReason: Can not purchase product, either is not found or is not available for purchase.";
				}
			} catch (Exception e) {
				error = "Exception during purchase:" + e.Message;
			}
		} else {
			error = "InApp is not initialized.";
		}
		
		if (!string.IsNullOrEmpty(error)) {
			// PlayMaker
			if (Messenger.eventTable.ContainsKey("mg_iapActionComplete")) {
				Messenger.Broadcast<IAPAction, string, bool, string>("mg_iapActionComplete", IAPAction.Purchase, productId, false, error);
			}

			__purchaseInProcess = false;
		}
		
	} // public void PurchaseNCP(string productId) {
	
	
	//  
	// --- IStoreListener
	//
	
	
	// 1.
	/// <summary>
	/// вызываем при совершении покупки
	/// если получили ответ(даже не важно какой), надо отметить как обработанный, иначе не сможем восстановить покупки
	/// Метод IStoreListener
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
		// Cleared first so another purchase can start even if a listener below throws.
		__purchaseInProcess = false;

		// Marks the product as bought before any listener runs, so listeners already see it
		// unlocked. This uses definition.id, while receipt replay uses storeSpecificId.
		SetProductBought(e.purchasedProduct.definition.id);

		
		// PlayMaker
		if (Messenger.eventTable.ContainsKey("mg_iapActionComplete")) {
			Messenger.Broadcast<IAPAction, string, bool, string>("mg_iapActionComplete", IAPAction.Purchase, e.purchasedProduct.definition.id, true, string.Empty);
		}
		// UIView
		if (Messenger.eventTable.ContainsKey("mg_iapUIPurchaseComplete")) {
			Messenger.Broadcast<string, bool>("mg_iapUIPurchaseComplete", e.purchasedProduct.definition.id, true);
		}
		if (Messenger.eventTable.ContainsKey("mg_iapUnlockProductComplete")) {
			// Passes the open view, or null if no view exists.
			Messenger.Broadcast<string, GameObject>("mg_iapUnlockProductComplete", e.purchasedProduct.definition.id, _iapUIViewInstance);
		}
		
		// Complete tells Unity Purchasing that the transaction is finished, so it isn't delivered
		// again on the next launch.
		return PurchaseProcessingResult.Complete;
	} // PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
	
	
	// 2.
	/// <summary>
	/// Вызываем метод если покупка незавершена - отмена или ошибка
	/// Метод IStoreListener
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		// Cleared on cancel or error as well, so the user can try again.
		__purchaseInProcess = false;

		// PlayMaker
		if (Messenger.eventTable.ContainsKey("mg_iapActionComplete")) {
			Messenger.Broadcast<IAPAction, string, bool, string>("mg_iapActionComplete", IAPAction.Purchase, product.definition.id, false, failureReason.ToString());
		}
		// UIView
		if (Messenger.eventTable.ContainsKey("mg_iapUIPurchaseComplete")) {
			Messenger.Broadcast<string, bool>("mg_iapUIPurchaseComplete", product.definition.id, false);
		}
	} // public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
	
	#endregion
	
	#region Manage UIView and Events
	// Here manage UIView for Unity-PlayMaker-AppStates ... :)
	// + Add some events to manage in PlayMaker
	
	void OnRequestProductData() {
		// Sends the current state without waiting, so the answer is false while initialization is
		// still running.
		Messenger.Broadcast<bool>("mg_iapReqProductComplete", IsInitialized);
	}
	
	/// <summary>
	/// Always announces "mg_iapShowUIView" with the result, and on success sends the new view its
	/// command list right away.
	/// </summary>
	void OnCreateUIView(string activeProductId, GameObject parentUIView) {
		bool success = false;
		if (CreateInAppUIView(activeProductId, parentUIView)) {
			__activeProductId = activeProductId;
			success = true;
		}
		Messenger.Broadcast<bool>("mg_iapShowUIView", success);
		if (success) {
			BroadcastUICmdCanExecute();
		}
	}
	
	/// <summary>
	/// Tells an open UIView which actions OnAction handles and whether the store can run them
	/// </summary>
	void BroadcastUICmdCanExecute() {
		// The action list is fixed; only the second argument changes, depending on whether the
		// store is ready.
		if (_iapUIViewInstance != null && Messenger.eventTable.ContainsKey("mg_iapUICmdCanExecute")) {
			Messenger.Broadcast<List<IAPAction>, bool>("mg_iapUICmdCanExecute", new List<IAPAction> { IAPAction.Close, IAPAction.Restore, IAPAction.Purchase, IAPAction.PurchasePick, IAPAction.PurchaseAll }, IsInitialized);
		}
	}
	
	void OnCloseUIView(bool refreshBoughtProducts) {
		CloseInAppUIView(refreshBoughtProducts);
	}
	
	/// <summary>
	/// Purchase buys the product remembered when the view was created and ignores productId, while
	/// PurchasePick buys the id it is given.
	/// </summary>
	public void OnAction(IAPAction cmd, string productId) {
		switch (cmd) {
		case IAPAction.Close:
			OnCloseUIView(false);
			break;

		case IAPAction.Restore:
			RestoreProducts();
			break;

		case IAPAction.Purchase:
			PurchaseNCP(__activeProductId);
			break;
		
		case IAPAction.PurchasePick:
			PurchaseNCP(productId);
			break;

		case IAPAction.PurchaseAll:
			// Nothing happens when purchase-all is disabled.
			if (InAppProducts.instance.CanIapPurchaseAll) {
				// InApp ProductId оптововой покупки (купить все)
				string tierProductId = string.Empty;
				// Example: if the current language maps to "t", then "t" is bought; if it has no
				// entry or an empty one, ProductIdPurchaseAll is bought.
				if (!InAppProducts.instance.productTiersByLang.TryGetValue(GlobalSingletonBehaviour<AppState>.instance.currentLang, out tierProductId) || string.IsNullOrEmpty(tierProductId)) {
					tierProductId = InAppProducts.instance.ProductIdPurchaseAll;
				}
				PurchaseNCP(tierProductId);
			}
			break;
		}
	}
	#endregion
	
	/// <summary>
	/// Only the purchase flag is reset, so a view can be released while a store callback is still
	/// pending.
	/// </summary>
	void ResetState() {
		// сброс очередей и обнуление переменных
		__purchaseInProcess = false;
	} // void ResetState() {
	
	protected override void DoAwake() {
		base.DoAwake();
		
		ResetState();
		// Subscriptions are made in DoAwake and removed in DoDestroy, and each removal first
		// checks that its key is present.
		Messenger.AddListener("mg_iapReqProduct", OnRequestProductData); 	// запрос данных о нескольких продуктов разом(в нашем случае оди)

		Messenger.AddListener<string, GameObject>("mg_iapCreateUIView", OnCreateUIView);
		Messenger.AddListener<bool>("mg_iapCloseUIView", OnCloseUIView);
		Messenger.AddListener<IAPAction, string>("mg_iapAction", OnAction);
	}
	
	protected override void DoDestroy() {
		if (Messenger.eventTable.ContainsKey("mg_iapReqProduct")) {
			Messenger.RemoveListener("mg_iapReqProduct", OnRequestProductData); 
		}
		if (Messenger.eventTable.ContainsKey("mg_iapCreateUIView")) {
			Messenger.RemoveListener<string, GameObject>("mg_iapCreateUIView", OnCreateUIView);
		}
		if (Messenger.eventTable.ContainsKey("mg_iapCloseUIView")) {
			Messenger.RemoveListener<bool>("mg_iapCloseUIView", OnCloseUIView);
		}
		if (Messenger.eventTable.ContainsKey("mg_iapAction")) {
			Messenger.RemoveListener<IAPAction, string>("mg_iapAction", OnAction);
		}
		base.DoDestroy();
	}
	
	/// <summary>
	/// Создаем и настраиваем контроллер IAP, в зависимотси от условий
	/// Встроеные покупки StandartPurchasing
	/// </summary>
	void Start() {
		// Start runs after DoAwake, so the listeners exist before any initialization callback can
		// broadcast.
		Initialize(InAppProducts.instance.GetInAppProductIds(), null);
	}
	
	#region UIView
	
	/// <summary>
	/// Holds the single open view; CreateInAppUIView refuses while it is set.
	/// </summary>
	private GameObject _iapUIViewInstance = null;
	
	/// <summary>
	/// Holds the flags this controller added to AppState.uiViewMode; none means this controller
	/// owns no view.
	/// </summary>
	private CyreDorUIViewMode _iapUIViewMode = CyreDorUIViewMode.none;
	public CyreDorUIViewMode iapUIViewMode {
		get { return _iapUIViewMode; }
	}
	
	private string __activeProductId = string.Empty;
	/// <summary>
	/// Returns false without opening a view in three cases: a free app whose full version is
	/// installed (this case hands over to FVTAction.CreateUIView), a view that is already open, or
	/// a prefab that can't be loaded. State changes only after the prefab has loaded.
	/// </summary>
	private bool CreateInAppUIView(string productId, GameObject parentUIView) {
		var platform = AppSettings.instance;
		if ((platform.appInfo.activeAppType == CyreDorType.free) && SysUtilsProxy.AppIsInstalled(platform.appInfo.GetFullVersionAppUrl())) {
			Messenger.Broadcast<FVTAction>("mg_fvtAction", FVTAction.CreateUIView);
			return false;
		}
		
		
		if ((_iapUIViewInstance != null) || (_iapUIViewMode != CyreDorUIViewMode.none)) {
			return false;
		}
		
		// UIView prefab by lang
		Dictionary<CyreDorUILang, string> pathDict = AppSettings.instance.iap.uriPrefabs;
		// The prefab path is chosen by the current language, with ui.defaultLang as the fallback
		// key.
		string uiPrefabPath = pathDict.SafeGetByDefKey(GlobalSingletonBehaviour<AppState>.instance.currentLang, AppSettings.instance.ui.defaultLang);

		var prefab = Resources.Load(uiPrefabPath) as GameObject;
		if (prefab == null)
			return false;
		
		_iapUIViewInstance = Instantiate(prefab);
		_iapUIViewMode = AppSettings.instance.iap.uiViewMode;
		// The flags are OR-ed into AppState so other view modes set there are kept.
		GlobalSingletonBehaviour<AppState>.instance.uiViewMode |= _iapUIViewMode;
		
		_iapUIViewInstance.name = prefab.name;
		// Setting transform.parent keeps the world transform, so the prefab's local position and
		// scale are copied back afterwards.
		if (parentUIView) {
			_iapUIViewInstance.transform.parent = parentUIView.transform;
			_iapUIViewInstance.transform.localPosition = prefab.transform.localPosition;
			_iapUIViewInstance.transform.localScale = prefab.transform.localScale;
		}
		
		__activeProductId = productId;
		
		return true;
	} // private bool CreateInAppUIView(string productId, GameObject parentUIView) {
	
	bool __isclosing = false;
	/// <summary>
	/// The view is released only after settings.timeWaitBeforeClose seconds. Listeners get
	/// "mg_iapUIViewBeforeClose" at once and "mg_iapUIViewAfterClose" after release.
	/// </summary>
	private void CloseInAppUIView(bool refreshedPurchases) {
		// A close request made while a delayed close is pending is dropped until the callback
		// clears the flag.
		if (__isclosing) {
			return;
		}
		__isclosing = true;
		
		// BUG FIX: Object Recursion when we false uiView.gameObject
		if (!gameObject.activeSelf) {
			// Coroutines can only start on an active GameObject, so the controller activates
			// itself before StartCoroutine.
			gameObject.SetActive(true);
		}
		
		Messenger.Broadcast<bool>("mg_iapUIViewBeforeClose", refreshedPurchases);
		
		AppSettings.IAPSettings settings = AppSettings.instance.iap;		
		if (settings.broadcastPMEvents) {
			PlayMakerFSM.BroadcastEvent("MG_IAP_BEFORE_CLOSE_UIVIEW");
		}
		
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(settings.timeWaitBeforeClose, () => {
			RealaseInAppUIView();
			Messenger.Broadcast<bool>("mg_iapUIViewAfterClose", refreshedPurchases);
			
			if (settings.broadcastPMEvents) {
				PlayMakerFSM.BroadcastEvent("MG_IAP_CLOSE_UIVIEW");
			}

			__isclosing = false;
		}));
	} // private void CloseInAppUIView(bool refreshedPurchases) {
	
	/// <summary>
	/// Clears only the flags this controller set and destroys its view. Returns true only when no
	/// view mode was held, so true means nothing was open.
	/// </summary>
	public bool RealaseInAppUIView() {
		ResetState();
		
		// VERY IMPORTANT
		AppState appState = GlobalSingletonBehaviour<AppState>.instance;
		// Example: if the view added flag A and AppState holds A and B, only B remains.
		appState.uiViewMode &= ~_iapUIViewMode;
		
		var retVal = _iapUIViewMode == CyreDorUIViewMode.none ? true : false;
		_iapUIViewMode = CyreDorUIViewMode.none;

		if (_iapUIViewInstance != null) {
			Destroy(_iapUIViewInstance);
			_iapUIViewInstance = null;
		}

		return retVal;
	} // public bool RealaseInAppUIView() {
	#endregion
	
} // public class IAPProxyController : GlobalSingletonBehaviour<IAPProxyController>, IStoreListener {
