// Stand-in for the Unity3dAzure storage client (Unity3dAzure.StorageServices), the parts src/Unity3dAzure
// does not hold: blob URLs https://<account>.blob.core.windows.net/<container>/<blob>, fetched through the
// networking stand-in (so STUB_URL_MAP can point them at a local server). Nothing is signed; the key is not used.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;

namespace Unity3dAzure.StorageServices
{
    /// <summary>A storage account.</summary>
    public class StorageServiceClient
    {
        readonly string _account;
        public StorageServiceClient(string account, string accessKey) { _account = account; }
        /// <summary>The blob endpoint, https://&lt;account&gt;.blob.core.windows.net/.</summary>
        internal string BlobEndpoint => "https://" + _account + ".blob.core.windows.net/";
        public BlobService GetBlobService() => new BlobService();
    }

    /// <summary>The account's blob service.</summary>
    public class BlobService { internal BlobService() { } }

    /// <summary>Builds storage requests.</summary>
    public static class Auth
    {
        /// <summary>A request for resourcePath ("container/blob") on the client's blob endpoint, with the query
        /// parameters and headers given. method is a Method (GET, PUT, DELETE), an enum the game's copy
        /// (src/Unity3dAzure/StorageServices/Method.cs) holds, which this assembly cannot name.</summary>
        public static StorageRequest CreateAuthorizedStorageRequest(StorageServiceClient client, Enum method, string resourcePath,
            Dictionary<string, string> queryParams, Dictionary<string, string> headers, int contentLength)
        {
            var query = queryParams == null ? string.Empty : string.Join("&", queryParams.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
            var request = new UnityWebRequest(UrlHelper.BuildQuery(client.BlobEndpoint, query, resourcePath), method.ToString())
            {
                downloadHandler = new DownloadHandlerBuffer()
            };
            if (headers != null) foreach (var h in headers) request.SetRequestHeader(h.Key, h.Value);
            return new StorageRequest(request);
        }
    }

    /// <summary>A storage request: the web request and its outcome.</summary>
    public class StorageRequest
    {
        public StorageRequest(UnityWebRequest request) { this.request = request; }
        public UnityWebRequest request { get; }
    }

    public static class UrlHelper
    {
        /// <summary>baseUrl + resourcePath, with "?query" when the query is not empty.</summary>
        public static string BuildQuery(string baseUrl, string query, string resourcePath)
        {
            var url = baseUrl.TrimEnd('/') + "/" + (resourcePath ?? string.Empty).TrimStart('/');
            return string.IsNullOrEmpty(query) ? url : url + "?" + query;
        }
    }
}
