using FullInspector;
using UnityEngine;

namespace Assets.Scripts.Common.DrawALetter
{
/// <summary>
/// A locked item's button: asks IAPProxyController, through "mg_iapCreateUIView", for the purchase
/// view of productId under AppState's UI container.
/// </summary>
[DisallowMultipleComponent]
public class IAPUILockButton : ButtonWidget
{
	[InspectorCategory("Action")]
	public string productId = string.Empty;

	/// <summary>
	/// Also called by name (LockContentLogic), so it does the whole action, gate included.
	/// </summary>
	protected override void DoTouch()
	{
		RunThroughParentalGate(() => Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", productId, AppState.instance.uiContainer));
	}
}
}
