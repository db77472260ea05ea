/*
 * Downloads a set of named URLs one after another on a GameObject that survives scene loads and
 * destroys itself when done. RunLoader creates the object with a DLCParams holding the URL map and
 * timings, then adds the subclass. The subclass's Start coroutine copies those settings, runs each
 * request through MakeRequest, and repeats the whole pass while a retry is asked for and attempts
 * remain. Subclasses steer the loop only through the two protected flags.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Base class for all asset downloaders
/// </summary>
public abstract class DLCLoader : MonoBehaviour
{
	/// <summary>
	/// Settings are written to DLCParams before T is added, so they are in place when T's Start
	/// reads them. maxRetryLoadCount caps the total number of passes, not the number of extra ones.
	/// </summary>
	public static void RunLoader<T>(Dictionary<string, string> loaderParams, float waitAfterComplete = 0.2f, int maxRetryLoadCount = 5, float waitAfterWWWerror = 5, float waitBeforeComplete = 0, float waitBetweenRequest = 0)
		where T : DLCLoader
	{
		GameObject go = new GameObject("_auto_" + typeof(T).Name, typeof(DLCParams));
		DLCParams cmp = go.GetComponent<DLCParams>();
		if (cmp)
		{
			DontDestroyOnLoad(cmp.gameObject);
			cmp.loaderParams = loaderParams;
			cmp.waitAfterComplete = waitAfterComplete;
			cmp.maxRetryLoadCount = maxRetryLoadCount;
			cmp.waitAfterWWWerror = waitAfterWWWerror;
			cmp.waitBeforeComplete = waitBeforeComplete;
			cmp.waitBetweenRequest = waitBetweenRequest;
			go.AddComponent<T>();
		}
	}

	private IEnumerator MakeRequest(string key, string uri)
	{
		var www = new WWW(uri);
		www.threadPriority = ThreadPriority.Low;
		yield return www;
		DoAfterLoadingItem(key, www);
		// The pause follows only a successful item and is skipped below 0.05 seconds; for example,
		// 0.02 starts the next request at once.
		if (string.IsNullOrEmpty(www.error) && _waitBetweenRequest >= 0.05f)
			yield return new WaitForSeconds(_waitBetweenRequest);
	}

	protected Dictionary<string, string> _loaderParams;
	protected bool _isBreakPackRequest;
	protected bool _isRetryLoad;
	private int _retryLoadCount;
	private int _maxRetryLoadCount = 1;
	private float _waitAfterWWWerror = 5.0f;
	private float _waitBeforeComplete = 0;
	private float _waitAfterComplete = 0.2f;
	private float _waitBetweenRequest;

	protected virtual void DoBeforeLoadingPackage()
	{
	}

	protected virtual void DoBeforeRetryLoadingPackage()
	{
	}

	/// <summary>
	/// Called once for every response, errors included. Set _isBreakPackRequest to end the current
	/// pass, or _isRetryLoad to end it and ask for another pass.
	/// </summary>
	protected virtual void DoAfterLoadingItem(string key, WWW www)
	{
	}

	protected virtual void DoAfterLoadingPackage()
	{
	}

	private IEnumerator Start()
	{
		// With no network the completion hook still runs and the object is destroyed at once,
		// without any request.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			DoAfterLoadingPackage();
			Destroy(gameObject);
			yield break;
		}
		var cmp = gameObject.GetComponent<DLCParams>();
		if (cmp)
		{
			_loaderParams = cmp.loaderParams;
			_waitBeforeComplete = cmp.waitBeforeComplete;
			_maxRetryLoadCount = cmp.maxRetryLoadCount;
			_waitAfterWWWerror = cmp.waitAfterWWWerror;
			_waitAfterComplete = cmp.waitAfterComplete;
			_waitBetweenRequest = cmp.waitBetweenRequest;
		}
		_retryLoadCount = 0;
		DoBeforeLoadingPackage();
		bool isRetry = false;
		do
		{
			_isRetryLoad = false;
			_isBreakPackRequest = false;
			_retryLoadCount++;
			if (_loaderParams == null)
				break;
			foreach(KeyValuePair<string, string> item in _loaderParams)
			{
				IEnumerator request = MakeRequest(item.Key, item.Value);
				while (request.MoveNext())
					yield return request.Current;
				if (_isBreakPackRequest || _isRetryLoad)
					break;
			}
			yield return new WaitForEndOfFrame();
			// With a maximum of 5, a retry is granted after passes 1 to 4, so at most 5 passes
			// run. A null URL map ends the loop with no requests.
			isRetry = _isRetryLoad && _retryLoadCount < _maxRetryLoadCount;
			if (isRetry)
			{
				DoBeforeRetryLoadingPackage();
				yield return new WaitForSeconds(_waitAfterWWWerror);
			}
		} while (isRetry);
		if (_waitBeforeComplete > 0)
			yield return new WaitForSeconds(_waitBeforeComplete);
		DoAfterLoadingPackage();
		if (_waitAfterComplete > 0)
			Destroy(gameObject, _waitAfterComplete);
		else
			Destroy(gameObject);
	}

	// Available states for loading asset bundles
	[Serializable]
	public enum LoadingState
	{
		None,
		Init,
		Ready,
		Run,
		Wait,
		Finalize,
		Stop,
	};

	// Available states for additional actions which can be sent to the script
	[Serializable]
	public enum ActionState
	{
		None,
		BeforeBreak,
		BeforeDone,
		BeforeFailure,
		AfterBreak,
		AfterDone,
		AfterFailure,
	}

}
