/*
 * Loads levelToLoad through the first SceneFader found, either when the object is tapped or when
 * the scenario's end stage event fires. Taps are ignored for the first second after Start.
 * __lockProcess lets only the first request through and is never cleared.
 */
using UnityEngine;
using Beldero.Utils;

public class LogoTap : MonoBehaviour
{
	public int levelToLoad = 1;
	private bool __lockProcess;
	private bool __lockTap = true;
	
	private void DoTap()
	{
		if (__lockTap) return;
		if (__lockProcess) return;
		__lockProcess = true;
		
		var sceneFader = SceneObjects.FirstComponent<SceneFader>(true, true);

		// If no SceneFader is found, the lock is still set, so later taps and end events do
		// nothing.
		if (sceneFader != null)
		{
			sceneFader.LoadScene(levelToLoad);
		}
	}
	
	private void OnEndScenario()
	{
		DoTap();
	}
	
	void Awake()
	{
		var coll = GetComponent<BoxCollider>();
		if (coll) coll.enabled = true;

		var inputMt = MonoBehaviourSingleton<InputMT>.Instance;
	}
	
	// Use this for initialization
	void Start ()
	{
		Application.targetFrameRate = 60;

		var appState = GlobalSingletonBehaviour<AppState>.instance;
		
		Messenger.AddListener(ScenarioStages.Stage_End.EventName, OnEndScenario);
		
		// Lifts the tap lock one second after Start.
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(1.0f, () => { __lockTap = false; }));
	}

	/// <summary>
	/// Event to run when clicked by mouse, touchscreen or in MT mode
	/// </summary>
	private void OnMouseDownMT()
	{
		DoTap();
	}
	
	void OnDestroy()
	{
		// Removes the listener only while the end-stage event is still in the table.
		if (Messenger.eventTable.ContainsKey(ScenarioStages.Stage_End.EventName))
		{
			Messenger.RemoveListener(ScenarioStages.Stage_End.EventName, OnEndScenario);
		}
	}
}
