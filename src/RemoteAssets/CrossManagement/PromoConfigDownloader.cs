/*
 * MonoBehaviour that runs one authorized GET on an Azure storage blob as a coroutine.
 * DownloadConfig starts the coroutine. Once the request is done, the action receives the raw
 * response bytes, or null on error. The component then destroys its own GameObject, so each
 * instance serves a single download.
 */
using System;
using System.Collections;
using UnityEngine;
using Azure = Unity3dAzure.StorageServices;

namespace RemoteAssets.CrossManagement
{
    public class PromoConfigDownloader : MonoBehaviour
    {
        public void DownloadConfig(Action<object> sucess, string file, string resourcePath = "")
        {
            StartCoroutine(DownloadPromoConfig(sucess, file, resourcePath));
        }

        private IEnumerator DownloadPromoConfig(Action<object> sucess, string file, string resourcePath = "")
        {
            Azure.StorageServiceClient client = new Azure.StorageServiceClient("YOUR_STORAGE_ACCOUNT", "YOUR_STORAGE_ACCOUNT_KEY");
            var contentLength = 0;
            System.Collections.Generic.Dictionary<string, string> headers = new System.Collections.Generic.Dictionary<string, string>();
            // These headers go to Azure.Auth.CreateAuthorizedStorageRequest together with a
            // content length of 0. The disposition header names the requested file.
            headers.Add("Content-Type", "json");
            headers.Add("x-ms-blob-content-disposition", string.Format("attachment; filename=\"{0}\"",  file));
            var request = Azure.Auth.CreateAuthorizedStorageRequest(client, Azure.Method.GET, resourcePath, null, headers, contentLength);
            // The coroutine resumes only after the web request's send operation finishes.
            yield return request.request.Send();
            if (request.request.isDone)
            {
                // On error the action is called with null, so the caller learns of the failure.
                if (!string.IsNullOrEmpty(request.request.error))
                {
                    sucess(null);
                } else {
                    sucess(request.request.downloadHandler.data);
                }

                Destroy(gameObject);
            }
        }

       
    }
}
