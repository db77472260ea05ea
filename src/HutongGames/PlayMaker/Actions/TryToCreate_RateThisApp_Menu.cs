/*
 * PlayMaker action that decides, on entering its state, whether to spawn the rate-this-app menu
 * prefab, using counters kept in PlayerPrefs. Every entry increments Chancer. The menu appears
 * only when the RateThisApp flag is 1, a review request is allowed, Chancer has reached the
 * threshold, and OneGameAndGoHome or lastGame is set. In every other case NotCreateEvent fires.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Dev_Uni")]
	[Tooltip("Verification is anim plaing")]
	public class TryToCreate_RateThisApp_Menu: FsmStateAction
	{
		public FsmBool OneGameAndGoHome;
		public FsmBool PryatkiGame;
		public FsmBool lastGame;
		public FsmBool isTestRTA;
		public FsmGameObject storeRTA;
		public FsmEvent NotCreateEvent;

		public override void OnEnter ()
		{
			var available = PlayerPrefs.GetInt("RateThisApp", 0) == 1 && ReviewRequestProxy.CanRequestReview();

			// when resource is unavailable, at least we can register the number of chances to show resource
			PlayerPrefs.SetInt("Chancer", PlayerPrefs.GetInt("Chancer", 0) + 1);
			if (!available)
			{
				Fsm.Event(NotCreateEvent);
				Finish();
				return;
			}
			int chanceToView = PlayerPrefs.GetInt("ChanceToView");
			int firstChanceToView = PlayerPrefs.GetInt("FirstChanceToView");
			int firstOpenOnTheGame = PlayerPrefs.GetInt("MenuWasInstantiated", 0);
			// The first showing waits for FirstChanceToView and later ones wait for ChanceToView.
			// Unset keys read 0, so a 0 threshold passes on every entry. For example, with
			// FirstChanceToView at 3 the menu can first show on the third entry.
			int conditionValue = firstOpenOnTheGame == 1 ? chanceToView : firstChanceToView;
			if (PlayerPrefs.GetInt("Chancer") >= conditionValue)
			{
				if (OneGameAndGoHome.Value || lastGame.Value)
				{
					CreateOldRateThisApp();
					Finish();
					return;
				}
			}
			Fsm.Event(NotCreateEvent);
			Finish();
		}

		private bool IsNewModeAllowed()
		{
			return PlayerPrefs.GetInt("isOldRateThisApp") == 0;
		}

		private void CreateOldRateThisApp()
		{
			storeRTA.Value = UnityEngine.Object.Instantiate(Resources.Load("PREFABS/Menu/RateThisAppMenu")) as GameObject;

			// Resetting Chancer restarts the count, and setting MenuWasInstantiated switches later
			// checks to ChanceToView.
			PlayerPrefs.SetInt("Chancer", 0);
			PlayerPrefs.SetInt("MenuWasInstantiated", 1);
			PlayerPrefs.SetInt("NumOfCreateRTA", PlayerPrefs.GetInt("NumOfCreateRTA", 0) + 1);

			// For PryatkiGame the menu is tripled in size and parented under Interface at local z
			// -9900.
			if (PryatkiGame.Value)
			{
				storeRTA.Value.transform.localScale = new Vector3(3f, 3f, 3f);
				GameObject inter = GameObject.Find("Interface");
				storeRTA.Value.transform.parent = inter.transform;
				storeRTA.Value.transform.localPosition = new Vector3(0, 0, -9900);
			}
		}
	}
}
