using Beldero;
using UnityEngine;

namespace Assets.Scripts.Lornetra
{
	/// <summary>
	/// Broadcasts the stamp Show state at Start and again every frame, so the stamp follows
	/// isEnable. The broadcast is sent only when an entry for "mg_cpStampAction" is in the event
	/// table.
	/// </summary>
	public class StampHide : MonoBehaviour 
	{
		public bool isEnable = true;

		void Start()
		{
			EnabledStamp(isEnable);
		}

		void Update()
		{
			EnabledStamp(isEnable);


		}

		public static void EnabledStamp(bool enabled)
		{
			if (Messenger.eventTable.ContainsKey("mg_cpStampAction") )
			{
				Messenger.Broadcast ("mg_cpStampAction", CPStampAction.Show, enabled);
			}
		}
	}
}
