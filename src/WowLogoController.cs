/*
 * Plays a logo intro and then loads the main scene. Awake hides the child renderers and the
 * collider. AsyncStartAnim then waits one second, shows them, fires the animator's "Start" trigger
 * and plays the sound. A click fires "Stop" and stops the sound. Once layer 0 is in the "End"
 * state, Update starts AsyncLoadLevel, which waits for the creator-pack state and loads the main
 * scene. _thisAnimator also marks the phase: it is null before the intro starts and again once
 * loading begins.
 */
using UnityEngine;
using System.Collections;

[DisallowMultipleComponent]
[RequireComponent(typeof(Animator))]
public class WowLogoController : MonoBehaviour {
	const string animStateEnd = "End";
	const string animStop = "Stop";
	const string animStart = "Start";

	private Animator _thisAnimator;
	private AudioSource _thisSound;
	private Collider _thisCollader;
	private Renderer[] _renderers;
	
	private TextMesh _errorMessage;
	
	private IEnumerator AsyncStartAnim()
	{
		// Returns early if the animator is already fetched, so the intro starts only once.
		if (_thisAnimator != null) yield break;
		
		yield return new WaitForSeconds(1.0f);
		
		_thisAnimator = GetComponent<Animator>();
		_thisSound = GetComponent<AudioSource>();
		
		if (_renderers != null)
		{
			for(int i = 0; i < _renderers.Length; i++)
			{
				_renderers[i].enabled = true;
			}
		}
		
		if (_thisAnimator != null) _thisAnimator.SetTrigger(animStart);
		if (_thisSound != null) _thisSound.Play();
		if (_thisCollader != null) _thisCollader.enabled = true;
	}
	
	private IEnumerator AsyncLoadLevel()
	{
		// Clearing _thisAnimator before the first yield makes Update return early afterwards, so
		// only one load runs even though the End state persists.
		if (_thisAnimator == null) yield break;
		
		_thisAnimator = null;
		
		var appState = GlobalSingletonBehaviour<AppState>.instance;
		
		yield return new WaitForSeconds(1.0f);
		
		// After the one-second wait, polls up to ten times at 0.5 s intervals, about 5 s, unless
		// the state reaches Ready or Stop first.
		for (var t = 5.0f; CPStateController.updateState != DLCLoader.LoadingState.Ready && CPStateController.updateState != DLCLoader.LoadingState.Stop && t > 0.0f; t -= .5f)
		{
			yield return new WaitForSeconds(.5f);
		}
		
		appState.LoadScene(AppSettings.instance.scene.mainIndex);
	}
	
	void Awake() {
		_thisAnimator = null;
		_errorMessage = null;
		
		_thisCollader = GetComponent<Collider>();
		if (_thisCollader != null) _thisCollader.enabled = false;
		
		_renderers = GetComponentsInChildren<Renderer>();
		if (_renderers != null)
		{
			for(int i = 0; i < _renderers.Length; i++)
			{
				_renderers[i].enabled = false;
			}
		}
		
		var textError = GameObject.Find("errorMessage");
		if (textError != null) _errorMessage = textError.GetComponent<TextMesh>();
		
		StartCoroutine(AsyncStartAnim());
	}
	
	void OnMouseDown() {
		// Once loading has begun _thisAnimator is null, so a click then only stops the sound.
		if (_thisAnimator != null) _thisAnimator.SetTrigger(animStop);
		if (_thisSound != null) _thisSound.Stop();
	}
	
	void Update() {
		if (_thisAnimator == null) return;
		if(_thisAnimator.GetCurrentAnimatorStateInfo(0).IsName(animStateEnd))
		{
			StartCoroutine(AsyncLoadLevel());
		}
	}
}
