// Stand-in for the engine's UnityWebRequest and download handlers (UnityEngine.Networking): a real HTTP
// request made through the networking stand-in when Send is called; the returned operation is done when
// the response (or the failure) has arrived.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>One HTTP request; Send starts it.</summary>
    public class UnityWebRequest
    {
        readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        readonly string _method;
        Task<WebResult> _task;

        public UnityWebRequest(string url, string method) { this.url = url; _method = method; }

        public string url { get; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone => _task != null && _task.IsCompleted;
        WebResult Result => isDone ? _task.Result : null;

        /// <summary>Null while running or on success; the failure's text otherwise ("HTTP/1.1 404 Not Found", "Cannot connect to destination host").</summary>
        public string error => Result?.error == null ? null : Result.status > 0 ? "HTTP/1.1 " + Result.error : Result.error;
        public long responseCode => Result?.status ?? 0;
        public float downloadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes => (ulong)(Result?.body.Length ?? 0);

        public void SetRequestHeader(string name, string value) => _headers[name] = value;
        /// <summary>The response's headers once it has arrived, else null.</summary>
        public Dictionary<string, string> GetResponseHeaders() => Result?.headers;

        /// <summary>Starts the request; yield the operation to wait for it.</summary>
        public AsyncOperation Send()
        {
            if (_task == null)
                _task = WebFetch.Start(url, _method, _headers).ContinueWith(t =>
                {
                    downloadHandler?.Receive(t.Result.body, url);
                    return t.Result;
                }, TaskContinuationOptions.ExecuteSynchronously);
            return new RequestOperation(this);
        }

        sealed class RequestOperation : AsyncOperation
        {
            readonly UnityWebRequest _request;
            public RequestOperation(UnityWebRequest request) { _request = request; }
            public override bool isDone => _request.isDone;
        }
    }

    /// <summary>Receives a response's body.</summary>
    public abstract class DownloadHandler
    {
        byte[] _data = new byte[0];
        public byte[] data => _data;
        public string text => Encoding.UTF8.GetString(_data);
        internal virtual void Receive(byte[] body, string url) => _data = body;
    }

    /// <summary>Keeps the body in memory.</summary>
    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>Turns the body into an AssetBundle stand-in named after the requested file (see AssetBundle).</summary>
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        string _url;
        AssetBundle _bundle;

        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { }

        /// <summary>The bundle once a non-empty body has arrived, else null.</summary>
        public AssetBundle assetBundle => _bundle ?? (_bundle = _url != null && data.Length > 0 ? AssetBundle.FromUrl(_url) : null);

        internal override void Receive(byte[] body, string url) { base.Receive(body, url); _url = url; }
    }
}
