/*
 * A lazily created singleton that hands out asset bundles from an in-memory cache and otherwise
 * starts an AzureBundleLoader to fetch them. A completed download is stored under the
 * AssetBundle's name, then delivered to the first matching per-name callback if one is registered,
 * or else to the DownloadCompleted event. Progress and failures are only forwarded as events. A
 * single Downloads state keeps GetAssetBundle from starting a second download until the current
 * one finishes or fails.
 */
namespace RemoteAssets
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class RuntimeBundleManager
	{
		private enum ERuntimeBundleManagerState
		{
			Idle,
			Downloads
		}

		public event BundleDownloadEventHandler DownloadProgress;
		public event BundleDownloadEventHandler DownloadCompleted;
		public event BundleDownloadEventHandler DownloadFailed;

		private struct CompletionJobInfo
		{
			public string bundleName;
			public BundleDownloadEventHandler completion;
		}

		/// <summary>
		/// Only GetAssetBundle sets this, and both download outcomes reset it to Idle;
		/// GetAssetBundleAsync and GetAssetBundleWithCallback start downloads without touching it.
		/// </summary>
		ERuntimeBundleManagerState _state;
		private List<CompletionJobInfo> _callbacks = new List<CompletionJobInfo>();
		private Dictionary<string, AssetBundle> _cachedBundles = new Dictionary<string, AssetBundle>();
		private static RuntimeBundleManager _instance;

		private RuntimeBundleManager()
		{
		}

		public static RuntimeBundleManager GetInstance()
		{
			if (_instance == null)
			{
				_instance = new RuntimeBundleManager();
			}
			return _instance;
		}

		// <summary>
		// Returns the exact bundle names listed in the bundled configuration.
		// </summary>
		// <returns>String array with bundle names.</returns>
		public static string[] GetBundleNames()
		{
			return BundleBuilder.GetBundleNamesRuntime();
		}

		public static bool CheckBundleLoaded(string bundleName)
		{
			// Reads the singleton's cache, so GetInstance must have run first. Matching is by
			// substring: a cached "maps" counts as loaded for "maps-<platform>.unity3d".
			var names = _instance._cachedBundles.Keys;
			foreach (var cachedName in names)
			{
				if (bundleName.Contains(cachedName))
				{
					return true;
				}
			}
			return false;
		}

		// <summary>
		// Allows caller to initiate bundle loading and be notified on operation complete by specific callback
		// </summary>
		// <param name="bundleName">String value of Bundle's name.</param>
		// <param name="completion">The delegate which will be called when operation completes.</param>
		public void GetAssetBundleWithCallback(string bundleName, BundleDownloadEventHandler completion)
		{
			// The callback is registered before the request, so even a cache hit, which is
			// answered synchronously, reaches it rather than the event.
			_callbacks.Add(new CompletionJobInfo {bundleName = bundleName, completion = completion});
			GetAssetBundleAsync(bundleName);
		}

		// <summary>
		// Standard method to call. Allows user add multiThread downloader support.
		// </summary>
		// <param name="bundleName">String value of Bundle's name.</param>
		// <param name="allowMultiThread">Set this to <b>true</b> if needed. <b>Default</b> value <b>false</b>.</param>
		public AssetBundle GetAssetBundle(string bundleName, bool allowMultiThread = false)
		{
			AssetBundle cachedBundle;
			TryGetCachedBundle(bundleName, out cachedBundle);
			// A cache miss returns null and starts a download only when none is marked in progress
			// or allowMultiThread is set. The caller must ask again later to get the bundle.
			if (cachedBundle == null)
			{
				if (_state != ERuntimeBundleManagerState.Downloads || allowMultiThread)
				{
					_state = ERuntimeBundleManagerState.Downloads;
					GetAssetBundleAsync(bundleName);
				}
			}
			return cachedBundle;
		}

		// <summary>
		// Use this method to extract bundle directly by path. Can be helpful to work from non-main thread.
		// This method checks for bundle in runtime cache and if it isn't presented - downloads it from remote server and saves to cache.
		// </summary>
		// <param name="bundleName">String value of bundle's name.</param>
		public void GetAssetBundleAsync(string bundleName)
		{
			AssetBundle cachedBundle;
			TryGetCachedBundle(bundleName, out cachedBundle);
			BundleDownloadEventArgs args;
			if (cachedBundle != null)
			{
				args = new BundleDownloadEventArgs(cachedBundle.name, "Downloaded from RAM", 0f, 1f, cachedBundle);
				if (!HasCallback(bundleName, args))
				{
					if (DownloadCompleted != null)
					{
						DownloadCompleted(args);
					}
				}
				return;
			}

			// Every miss creates a new loader object, so two calls for the same name before
			// completion start two downloads.
			var downloader = new GameObject("azure_bundle_downloader");
			downloader.AddComponent<AzureBundleLoader>();
			var loader = downloader.GetComponent<AzureBundleLoader>();
			loader.DownloadCompleted += OnDownloadCompleted;
			loader.DownloadFailed += OnDownloadFailed;
			loader.ProgressOccured += OnDownloadProgress;
			loader.Init("https://storage-account.example/", bundleName);
		}

		#region Callbacks

		private void TryGetCachedBundle(string bundleName, out AssetBundle cachedBundle)
		{
			_cachedBundles.TryGetValue(bundleName, out cachedBundle);
		}

		private bool HasCallback(string bundleName, BundleDownloadEventArgs args)
		{
			// Only the first callback registered for the name is invoked and removed; any further
			// one is answered by a later completion of that name.
			if (_callbacks.Any(call => call.bundleName == bundleName))
			{
				var info = _callbacks.Find(call => call.bundleName == bundleName);
				info.completion(args);
				_callbacks.Remove(info);
				return true;
			}
			return false;
		}

		private void OnDownloadProgress(BundleDownloadEventArgs args)
		{
			if (DownloadProgress != null)
			{
				DownloadProgress(args);
			}
		}

		private void OnDownloadFailed(BundleDownloadEventArgs args)
		{
			_state = ERuntimeBundleManagerState.Idle;
			if (DownloadFailed != null)
			{
				DownloadFailed(args);
			}
		}

		private void OnDownloadCompleted(BundleDownloadEventArgs args)
		{
			_state = ERuntimeBundleManagerState.Idle;
			// Cached under the AssetBundle's own name, so a later lookup hits only when it asks
			// for exactly that name.
			_cachedBundles[args.BundleName] = args.Bundle;

			if (!HasCallback(args.BundleName, args))
			{
				if (DownloadCompleted != null)
				{
					DownloadCompleted(args);
				}
			}
		}

		#endregion
	}
}
