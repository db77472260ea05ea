/*
 * Splash-screen loader. Once the attached Animation stops playing, Update starts AsyncLoadLevel a
 * single time. That coroutine waits up to about 5 seconds for the creator-pack state to reach
 * Ready or Stop, then loads the main scene through AppState. The static _isFirstRun survives scene
 * reloads. The first run checks ObbDownloader's result code, while later runs stop the animation
 * in Awake and unload unused assets. Without an Animation component, loading never starts.
 */
using UnityEngine;
using System.Collections;
using Beldero.Utils;

public class LoadScene : MonoBehaviour {
	private static bool _isFirstRun = true;
	
	private bool _isLoadingLevel = false;
	private Animation _thisAnim;
	private TextMesh _errorMessage;
	
	private IEnumerator AsyncLoadLevel()
	{
		// The flag is set before any yield, so Update's repeated calls cannot start a second load.
		if (_isLoadingLevel) yield break;
		_isLoadingLevel = true;
		_thisAnim = null;
		
		var appState = GlobalSingletonBehaviour<AppState>.instance;
		
		if (_isFirstRun)
		{
			var loaderCode = ObbDownloader();
			// 0 continues; -1 shows an error and starts WaitQuit; -2 reloads scene 0 after 2
			// seconds. Any other code just ends here, and because _isLoadingLevel stays true, the
			// load is not retried.
			if (loaderCode == 0)
			{
				_isFirstRun = false; // first time only
					
				// wait all creatorpacks ready, after first launch
				yield return new WaitForSeconds(.2f);
			}
			else
			{
				if (loaderCode == -1)
				{
					if (_errorMessage != null) _errorMessage.text = "External storage is not available!";
					StartCoroutine(WaitQuit(5));
				}
				else if (loaderCode == -2)
				{
					// no network connection, loadScene again after 2 secs
					yield return new WaitForSeconds(2.0f);
					Application.LoadLevel(0);
				}
					
				// do nothing this time if ObbDownloader is not ready
				yield break;
			}
		}
		else
		{
			// clear any unused resources
			Resources.UnloadUnusedAssets ();
		}
		
		yield return new WaitForSeconds(.2f);
		
		// Polls every 0.5 s while the state is neither Ready nor Stop, for at most 10 waits (t
		// goes 5.0, 4.5 … 0.5), so the scene loads even if the state never settles.
		for (var t = 5.0f; CPStateController.updateState != DLCLoader.LoadingState.Ready && CPStateController.updateState != DLCLoader.LoadingState.Stop && t > 0.0f; t -= .5f)
		{
			yield return new WaitForSeconds(.5f);
		}
			
		appState.LoadScene(AppSettings.instance.scene.mainIndex);
	}
	
	int ObbDownloader()
	{
		return 0;
	}
	
	IEnumerator WaitQuit(int timeToWait)
	{
		yield break;
	}
	
	void Awake() {
		_thisAnim = null;
		_errorMessage = null;
		_isLoadingLevel = false;
		_thisAnim = GetComponent<Animation>();
		var textError = GameObject.Find("errorMessage");
		if (textError != null) _errorMessage = textError.GetComponent<TextMesh>();
		
		// On later visits the animation is stopped at once, so Update starts loading on its first
		// frame.
		if (!_isFirstRun && _thisAnim != null)
		{
			_thisAnim.Stop();
		}
	}
	
	void Update() {
		if (_isLoadingLevel) return;
		if (_thisAnim != null && !_thisAnim.isPlaying)
		{
			StartCoroutine(AsyncLoadLevel());
		}
	}
}
