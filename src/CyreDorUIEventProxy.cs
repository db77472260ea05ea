/*
 * Connects messenger events to the app-wide widget lock and to the stamp's visibility. Awake
 * subscribes the handlers, clears AppState.lockWidgets and shows the stamp. OnDestroy removes each
 * handler only if its event is still in the messenger's table. Creating a UI view hides the stamp,
 * and cancelling, hiding or closing one shows it again. Tapping an active item locks the widgets
 * and hides the stamp. Stamp messages go out only when "mg_cpStampAction" is already in the
 * messenger's event table.
 */
using UnityEngine;
using Beldero.Utils;

public class CyreDorUIEventProxy : MonoBehaviour
{
	public bool hideStampWhenIAP = true;

	/// <summary>
	/// Customize logic for locking the game ui
	/// </summary>
	/// <param name="isLock"></param>
	private void LockGameUI(bool isLock)
	{
		// Locking hides the stamp and unlocking shows it again.
		Debug.Log(MgUnityExtension.AddTime("Customize logic: Lock flag: ") + isLock);
		LockUIWidgets(isLock);
		EnabledStamp(!isLock);
	}

	/// <param name="enabled"></param>
	private void EnabledStamp(bool enabled)
	{
		// Broadcasts only when the stamp event already appears in the table.
		if (Messenger.eventTable.ContainsKey("mg_cpStampAction"))
		{
			Messenger.Broadcast<CPStampAction, bool>("mg_cpStampAction", CPStampAction.Show, enabled);
		}
	}
	
	private void LockUIWidgets(bool isLock)
	{
		// The flag lives on the shared AppState singleton, not on this component.
		var appState = GlobalSingletonBehaviour<AppState>.instance;
		appState.lockWidgets = isLock;
	}

	private void OnBeforeCreateUIView_CP()
	{
		EnabledStamp(false);
	}

	private void OnCancelCreateUIView_CP()
	{
		EnabledStamp(true);
	}

	/// <summary>
	/// Only false, a hidden view, restores the stamp; true changes nothing here.
	/// </summary>
	private void OnShowUIView_CP(bool isShow)
	{
		if (!isShow) EnabledStamp(true);
	}

	private void OnAfterCloseUIView_CP()
	{
		EnabledStamp(true);
	}

	/// <summary>
	/// Both int arguments are ignored, so any tap on an active item locks the widgets and hides the
	/// stamp.
	/// </summary>
	private void OnTapBox(int arg1, int arg2)
	{
		var appState = GlobalSingletonBehaviour<AppState>.instance;
		appState.lockWidgets = true;
		EnabledStamp(false);
	}
	
	void Awake()
	{
		Messenger.AddListener<int, int>("mg_uiSPTapActiveItem", OnTapBox);
		Messenger.AddListener("mg_cpBeforeCreateUIView", OnBeforeCreateUIView_CP);
		Messenger.AddListener("mg_cpCancelCreateUIView", OnCancelCreateUIView_CP);
		Messenger.AddListener<bool>("mg_cpShowUIView", OnShowUIView_CP);
		Messenger.AddListener("mg_cpAfterCloseUIView", OnAfterCloseUIView_CP);

		// Resets the lock each time this object wakes, so a lock set earlier, for example by
		// OnTapBox, does not carry over.
		var appState = GlobalSingletonBehaviour<AppState>.instance;
		appState.lockWidgets = false;

		if (Messenger.eventTable.ContainsKey("mg_cpStampAction"))
		{
			Messenger.Broadcast<CPStampAction, bool>("mg_cpStampAction", CPStampAction.Show, true);
		}
	}

	void OnDestroy()
	{
		// Each removal is guarded by the table check, so RemoveListener is only called for events
		// still present.
		if (Messenger.eventTable.ContainsKey("mg_uiSPTapActiveItem"))
		{
			Messenger.RemoveListener<int, int>("mg_uiSPTapActiveItem", OnTapBox);
		}
		
		if (Messenger.eventTable.ContainsKey("mg_cpBeforeCreateUIView"))
		{
			Messenger.RemoveListener("mg_cpBeforeCreateUIView", OnBeforeCreateUIView_CP);
		}

		if (Messenger.eventTable.ContainsKey("mg_cpCancelCreateUIView"))
		{
			Messenger.RemoveListener("mg_cpCancelCreateUIView", OnCancelCreateUIView_CP);
		}
		
		if (Messenger.eventTable.ContainsKey("mg_cpShowUIView"))
		{
			Messenger.RemoveListener<bool>("mg_cpShowUIView", OnShowUIView_CP);
		}
		
		if (Messenger.eventTable.ContainsKey("mg_cpAfterCloseUIView"))
		{
			Messenger.RemoveListener("mg_cpAfterCloseUIView", OnAfterCloseUIView_CP);
		}
	}
}
