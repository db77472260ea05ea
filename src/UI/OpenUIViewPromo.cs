using RemoteAssets.CrossManagement;
using UnityEngine;

/// <summary>
/// A promo icon's button (CrossManager adds it with PromoIconBehaviour): opens the promo's banner
/// as the view. Reading LoadedBanner also marks the promo's app as the active banner's.
/// </summary>
public class OpenUIViewPromo : OpenUIView
{
	protected override GameObject uiViewPrefab
	{
		get
		{
			var promoIcon = GetComponent<PromoIconBehaviour>();
			return promoIcon != null ? promoIcon.LoadedBanner : prefabUIView;
		}
	}

	/// <summary>
	/// The banner keeps its clone's name: AdditionalBanerComponentsBehaviour takes the app key from
	/// the part before "(".
	/// </summary>
	protected override bool viewTakesPrefabName
	{
		get { return false; }
	}
}
