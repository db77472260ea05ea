// Stand-in for the engine's WWW download (UnityEngine.WWW): a yield instruction that waits for a real HTTP
// GET made through the networking stand-in (STUB_URL_MAP, file:// URLs).
using System;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public enum ThreadPriority { Low = 0, Normal = 2 }

    /// <summary>A download started at construction; yield it to wait until it is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<WebResult> _task;

        public WWW(string url)
        {
            this.url = url;
            _task = WebFetch.Start(url, "GET", null);
        }

        public string url { get; }
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        public bool isDone => _task.IsCompleted;
        public override bool keepWaiting => !isDone;
        WebResult Result => isDone ? _task.Result : null;

        /// <summary>Null while running or on success; the failure's text otherwise ("404 Not Found", "Cannot resolve destination host").</summary>
        public string error => Result?.error;
        public byte[] bytes => Result?.body ?? new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public int bytesDownloaded => bytes.Length;

        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);
        public void Dispose() { }
    }
}
