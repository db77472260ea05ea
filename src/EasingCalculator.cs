/*
 * Moves a value from startValue to endValue over time seconds, using the easing function picked by
 * easeType. Each frame's value goes to ApplyEase, and CompleteEase is called once at the end;
 * subclasses override these two hooks. RunEase restarts a run. Start must run first so that the
 * function is set.
 */
using UnityEngine;
using AlvevanLA.Easing;

public class EasingCalculator : MonoBehaviour
{
	[HideInInspector]
	public float startValue = 0f;
	
	public float endValue;

	public EaseType easeType = EaseType.linear;
	
	public float time = 1.0f;

	private Easing.EasingFunction _easingFunction;

	private bool _isRunning = false;

	private float _percentage;

	private float _easeValue;

	private float _timeCounter;

	public void RunEase()
	{
		_timeCounter = 0;
		_percentage = 0;
		
		_isRunning = true;
	}

	/// <param name="easingValue"></param>
	protected virtual void ApplyEase(float easingValue)
	{
	}	
	
	protected virtual void CompleteEase()
	{
	}
	
	private void CalculateEase()
	{
		_easeValue = _easingFunction(startValue, endValue, _percentage);
	}

	private void UpdatePercentage()
	{
		// The percentage is taken before the counter advances. With time 1 and 0.5 s frames, the
		// frames apply 0, 0 and 0.5, and the fourth frame calls CompleteEase.
		_percentage = _timeCounter / time;
		_timeCounter += Time.deltaTime;
	}

	private void UpdateEase()
	{
		CalculateEase ();
		ApplyEase (_easeValue);
		UpdatePercentage ();
	}

	protected virtual void Start()
	{
		_easingFunction = Easing.GetEasingFunction(easeType);
	}

	private void Update()
	{
		if (_isRunning)
		{
			if (_percentage < 1)
			{
				UpdateEase();
			} 
			else 
			{
				CompleteEase();
				_isRunning = false;
			}
		}
	}
}
