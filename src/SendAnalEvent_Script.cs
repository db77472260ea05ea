using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class SendAnalEvent_Script : MonoBehaviour
{
	public string eventName;

	void OnMouseDown ()
	{
		sendAnalEvent (eventName);
	}

	private void sendAnalEvent (string eventNameString)
	{
		// "Event_Game" is sent as event "Event" with gameName "Game". Only the first underscore
		// splits the name.
		if (eventNameString.Contains ("_")) {   // в имени есть разделитель в виде "_"
			int underScoreIndex = eventNameString.IndexOf ("_", 0);
			string newName = eventNameString.Substring (0, underScoreIndex); // имя события
			string gameName = eventNameString.Substring (underScoreIndex + 1); // имя игры содержащей событие
			Analytics.CustomEvent (newName, new Dictionary<string,object> {
				{
					"gameName",
					gameName
				}
			});
		} else
			Analytics.CustomEvent (eventNameString, null);  // отправляем как обычно
	}
}
