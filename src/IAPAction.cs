/*
 * Serializable in-app purchase actions, from None through close, restore and purchase variants.
 */
using System;
using UnityEngine;

[Serializable]
public enum IAPAction {
    None,
    
    Close,
    Restore,

    Purchase,

    PurchaseFull,
    PurchaseAll,

    PurchasePick
}
