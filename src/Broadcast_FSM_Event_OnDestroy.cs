using UnityEngine;

/// <summary>
/// Вызывает событие FSM при уничтожении объекта.
/// </summary>
public class Broadcast_FSM_Event_OnDestroy : MonoBehaviour 
{
	public string eventName;

	/// <summary>
	/// Every FSM listening for eventName receives it, not only this object's.
	/// </summary>
	void OnDestroy()
	{
		PlayMakerFSM.BroadcastEvent( eventName );
	}
}
