/*
 * Lets a UIView start a purchase by itself and then close. Awake reduces the configured action to
 * Purchase, PurchaseAll or PurchasePick. While the product is still locked, the component waits
 * for the proxy's "mg_iapUICmdCanExecute" and sends its action once. When a purchase result
 * arrives for productId, success or failure, it asks the proxy to close the view after one second.
 * An already unlocked product closes the view after three seconds instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class IAPUIAutoPurchase : MonoBehaviour {
	
	public IAPAction action = IAPAction.Purchase;
	public string productId = string.Empty;
	
	/// <summary>
	/// Starts true and flips to false once GetUnlock reports the product unlocked. After that it
	/// never asks again, so an unlock can't be undone here.
	/// </summary>
	bool _productLocked = true;
	protected bool productLocked {
		get {
			if (_productLocked) {
				_productLocked = !InAppProducts.instance.GetUnlock(productId);
			}
			return _productLocked;
		}
	}
	
	
	bool __doPurchase = false;
	
	protected void OnCommandCanExecute(List<IAPAction> actions, bool aCanExecute) {
		// Fires at most once per component and never after a close was scheduled.
		if (__doPurchase || _doClose)
			return;
		
		// Only sends the action when the proxy reports the store ready and the action is in its
		// list.
		if (aCanExecute && actions.Contains( action )) {
			__doPurchase = true;
			Messenger.Broadcast<IAPAction, string>("mg_iapAction", action, productId);
		}
	}
	
	bool _doClose = false;
	private void OnPurchaseComplete(string a_productId, bool success) {
		if (_doClose)
			return;
		
		// Only a result whose id equals productId schedules the close; results for other ids are
		// ignored.
		if (productId != a_productId) 
			return;
		
		// Set before the delay so further results, and any later command list, do nothing.
		_doClose = true;
		// даем немного времени для завершения анимаций
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(1.0f, () => {
			Messenger.Broadcast<IAPAction, string>("mg_iapAction", IAPAction.Close, string.Empty);
		}));
	}
	
	void Awake() {
		// Any action other than Purchase or PurchaseAll becomes PurchaseAll when productId is
		// empty, and PurchasePick otherwise.
		if (action != IAPAction.Purchase && action != IAPAction.PurchaseAll) {
			action = string.IsNullOrEmpty(productId) ? IAPAction.PurchaseAll : IAPAction.PurchasePick;
		}
		
		// No listeners are added for an unlocked product, so OnDestroy's removals find nothing of
		// this component to remove.
		if (productLocked) {
			// даем время UnityAds? для его отображения
			Messenger.AddListener<List<IAPAction>, bool>("mg_iapUICmdCanExecute", OnCommandCanExecute);
			Messenger.AddListener<string, bool>("mg_iapUIPurchaseComplete", OnPurchaseComplete);
			
		} else {
			_doClose = true;
			StartCoroutine(MgCoroutineHelper.WaitThenCallback(3.0f, () => {
				Messenger.Broadcast<IAPAction, string>("mg_iapAction", IAPAction.Close, string.Empty);
			}));
		}
	}
	
	/// <summary>
	/// Removes only when the event key exists and still holds a delegate.
	/// </summary>
	void OnDestroy() {
		if (Messenger.eventTable.ContainsKey("mg_iapUICmdCanExecute")) {
			var dlgt = Messenger.eventTable["mg_iapUICmdCanExecute"];
			if (dlgt != null)
				Messenger.RemoveListener<List<IAPAction>, bool>("mg_iapUICmdCanExecute", OnCommandCanExecute);
		}
		
		if (Messenger.eventTable.ContainsKey("mg_iapUIPurchaseComplete")) {
			var dlgt = Messenger.eventTable["mg_iapUIPurchaseComplete"];
			if (dlgt != null)
				Messenger.RemoveListener<string, bool>("mg_iapUIPurchaseComplete", OnPurchaseComplete);
		}
	} // void OnDestroy() {
	
	
} // public class IAPUIAutoPurchase : MonoBehaviour {
