/*
 * Downloads one platform-specific asset bundle from Azure blob storage with an authorized GET,
 * polls it once per frame, and reports progress, failure or the loaded AssetBundle through three
 * events. Init keeps the object alive across scene loads and starts the download. Handlers must be
 * attached before Init, because the coroutine's first polling pass runs inside that call.
 */
namespace RemoteAssets
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Networking;
	using Unity3dAzure.StorageServices;
	using IO = System.IO;

	public class AzureBundleLoader : MonoBehaviour
	{
		#region Public methods
		public void Init(string baseUrl, string bundleName)
		{
			DontDestroyOnLoad(gameObject);
			PerformDownload(baseUrl, bundleName);
		}

		public void PerformDownload(string baseUrl, string assetBundleName)
		{
			// For a bundle named "maps" this builds "maps-<platform>.unity3d" under the fixed
			// container path.
			var bundleName = assetBundleName + "-" + GetAssetBundlePlatformName() + ".unity3d";
			var containerName = "app-communication";
			var url = string.Format("{0}/{1}", containerName, bundleName);
			StartCoroutine(LoadAssetBundleURL(url, bundleName));
		}
		#endregion

		#region Private coroutines

		public IEnumerator LoadAssetBundleURL(string filePath, string bundleName)
		{
			var client = new StorageServiceClient(
				"YOUR_STORAGE_ACCOUNT",
				"YOUR_STORAGE_ACCESS_KEY");
			var blobService = client.GetBlobService();
			var headers = new Dictionary<string, string>();
			var file = IO.Path.GetFileName(bundleName);
			headers.Add("x-ms-blob-content-disposition", string.Format("attachment; filename=\"{0}\"", file));
			headers.Add("x-ms-blob-type", "BlockBlob");
			var request = Auth.CreateAuthorizedStorageRequest(client, Method.GET, filePath, null, headers, 0);
			var handler = new DownloadHandlerAssetBundle(request.request.url, new Hash128(1, 1, 1, 1), 0);
			request.request.downloadHandler = handler;
			request.request.Send();

			if (request.request == null)
			{
				yield break;
			}

			// Polls once per frame; a request error raises DownloadFailed and then ends the
			// coroutine.
			while (request.request.downloadProgress < 1)
			{
				if (!string.IsNullOrEmpty(request.request.error))
				{
					if (DownloadFailed != null)
					{
						DownloadFailed(new BundleDownloadEventArgs(bundleName, request.request.error, request.request.downloadedBytes, 0f));
					}
					yield break;
				}

				if (ProgressOccured != null)
				{
					var responseHeaders = request.request.GetResponseHeaders();
					if (responseHeaders != null)
					{
						// Progress is bytes received divided by the Content-Length header; for
						// example, 512 of 2048 bytes gives 0.25.
						var progress = request.request.downloadedBytes / (float)Convert.ToDouble(responseHeaders["Content-Length"]);
						ProgressOccured(new BundleDownloadEventArgs(bundleName, request.request.error, request.request.downloadedBytes, progress));
					}
				}
				yield return null;
			}

			// The bundle is read only when someone listens for completion and CheckBundleLoaded
			// finds no cached name inside this file name. Otherwise the coroutine simply ends.
			if (DownloadCompleted != null && !RuntimeBundleManager.CheckBundleLoaded(bundleName))
			{
				var bundle = handler.assetBundle;

				if (bundle == null)
				{
					if (DownloadFailed != null)
					{
						DownloadFailed(new BundleDownloadEventArgs(bundleName, request.request.error, request.request.downloadedBytes, 0f));
					}
					yield break;
				}

				// Completion reports the AssetBundle's own name, which RuntimeBundleManager uses
				// as its cache key, and then destroys this loader's object.
				DownloadCompleted(new BundleDownloadEventArgs(bundle.name, string.Empty, request.request.downloadedBytes, 1f, bundle));
				Destroy(gameObject);
			}
		}
		#endregion

		#region Private Methods
		private string GetAssetBundlePlatformName()
		{
			return MgUnityHelper.platform.ConvertToString();
		}
		#endregion

		public event BundleDownloadEventHandler ProgressOccured;

		public event BundleDownloadEventHandler DownloadCompleted;

		public event BundleDownloadEventHandler DownloadFailed;
	}
}
