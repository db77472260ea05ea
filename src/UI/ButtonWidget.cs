using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the game's buttons. A tap on the collider (OnMouseUpAsButtonMT from InputMT) calls
/// Touch(): unless DoBreakTouch() refuses, the button plays its touch effect and then runs DoTouch().
/// Subclasses hook DoAwake/DoStart/DoDestroy instead of the engine's messages.
/// </summary>
public class ButtonWidget : MonoBehaviour
{
	/// <summary>
	/// What a button may do: canExecute off refuses touches, parentalGate asks an adult before the
	/// action (see RunThroughParentalGate), touchEffect is the press played before DoTouch.
	/// </summary>
	[Serializable]
	public class ButtonWidgetSettings
	{
		public bool canExecute = true;
		public bool parentalGate;
		public TouchEffectParameters touchEffect = new TouchEffectParameters();
	}

	static int _countTouchInProcess;

	/// <summary>
	/// Touches whose effect is still playing, over all buttons; a scene reads it to hold still
	/// until they end.
	/// </summary>
	public static int countTouchInProcess { get { return _countTouchInProcess; } }

	/// <summary>
	/// Clears the count; a scene calls it on start, so no touch counted before can hold it.
	/// </summary>
	public static void ResetTouchInProcess()
	{
		_countTouchInProcess = 0;
	}

	public ButtonWidgetSettings widgetSettings = new ButtonWidgetSettings();

	bool _touchInProcess;
	Vector3 _scaleBeforeTouch;

	/// <summary>
	/// Whether the project uses PlayMaker; the inspector shows PlayMaker options only then.
	/// </summary>
	protected bool usingPlayMaker
	{
		get { return PrjSettings.instance.activePlatformSettings.usingPlayMaker; }
	}

	/// <summary>
	/// Runs the touch unless the button refuses it; a touch still playing takes no second one.
	/// </summary>
	public void Touch()
	{
		if (_touchInProcess || !gameObject.activeInHierarchy || DoBreakTouch())
			return;
		StartCoroutine(TouchRoutine());
	}

	IEnumerator TouchRoutine()
	{
		_touchInProcess = true;
		_countTouchInProcess++;
		_scaleBeforeTouch = transform.localScale;

		var effect = widgetSettings.touchEffect;
		if (effect != null && effect.time > 0f)
		{
			// Pressed fully at half the time, back to the start scale at the end.
			for (float t = 0f; t < effect.time; t += Time.deltaTime)
			{
				transform.localScale = _scaleBeforeTouch * Mathf.Lerp(1f, effect.scale, 1f - Mathf.Abs(2f * t / effect.time - 1f));
				yield return null;
			}
		}

		EndTouch();
		DoTouch();
	}

	void EndTouch()
	{
		if (!_touchInProcess)
			return;
		_touchInProcess = false;
		transform.localScale = _scaleBeforeTouch;
		if (_countTouchInProcess > 0)
			_countTouchInProcess--;
	}

	/// <summary>
	/// Runs action at once, or after the parental gate's right answer when
	/// widgetSettings.parentalGate is on; reject runs on a wrong answer.
	/// </summary>
	protected void RunThroughParentalGate(Action action, Action reject = null)
	{
		if (!widgetSettings.parentalGate)
		{
			action();
			return;
		}
		AppState.instance.parentalGateSvc.CreateUIView(p => action(), p => { if (reject != null) reject(); });
	}

	protected virtual void DoAwake() { }
	protected virtual void DoStart() { }
	protected virtual void DoTouch() { }
	protected virtual void DoDestroy() { }

	/// <summary>
	/// True refuses the touch: by default while widgets are locked or canExecute is off.
	/// </summary>
	protected virtual bool DoBreakTouch()
	{
		return AppState.instance.lockWidgets || !widgetSettings.canExecute;
	}

	void Awake()
	{
		// Taps reach buttons through InputMT, so it must exist wherever a button does.
		var inputMT = MonoBehaviourSingleton<InputMT>.Instance;
		DoAwake();
	}

	void Start()
	{
		DoStart();
	}

	void OnMouseUpAsButtonMT()
	{
		Touch();
	}

	void OnDisable()
	{
		// A disabled object's coroutines stop, so a touch cut off here is ended here.
		EndTouch();
	}

	void OnDestroy()
	{
		DoDestroy();
	}
}
