// Stand-in for the engine's HTTP transport behind WWW and UnityWebRequest: real requests with HttpClient,
// started in the background and polled by the coroutine. STUB_URL_MAP ("from=to;from2=to2") rewrites a URL
// prefix first; file:// URLs read the local file. A failure gives an error text and no body, as Unity does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>The outcome of one request.</summary>
    sealed class WebResult
    {
        public long status;
        public string error;
        public byte[] body = new byte[0];
        public Dictionary<string, string> headers;
    }

    /// <summary>Starts requests in the background.</summary>
    static class WebFetch
    {
        /// <summary>
        /// Requests here give up after 30 seconds and report a timeout, whereas UnityWebRequest's
        /// own timeout defaults to 0, which means no limit.
        /// </summary>
        static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>The URL after the STUB_URL_MAP prefix rewrite (the first matching pair).</summary>
        public static string Map(string url)
        {
            var map = Environment.GetEnvironmentVariable("STUB_URL_MAP");
            if (string.IsNullOrEmpty(map) || url == null) return url;
            foreach (var pair in map.Split(';'))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0) continue;
                var from = pair.Substring(0, eq).Trim();
                if (url.StartsWith(from, StringComparison.OrdinalIgnoreCase)) return pair.Substring(eq + 1).Trim() + url.Substring(from.Length);
            }
            return url;
        }

        public static Task<WebResult> Start(string url, string method, IEnumerable<KeyValuePair<string, string>> headers)
        {
            var target = Map(url);
            var list = headers?.ToList();
            return Task.Run(() => Fetch(target, method ?? "GET", list));
        }

        static async Task<WebResult> Fetch(string url, string method, List<KeyValuePair<string, string>> headers)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    if (!File.Exists(uri.LocalPath)) return new WebResult { error = "Cannot read file " + uri.LocalPath };
                    var bytes = File.ReadAllBytes(uri.LocalPath);
                    return new WebResult { status = 200, body = bytes, headers = new Dictionary<string, string> { ["Content-Length"] = bytes.Length.ToString() } };
                }
                using (var request = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    if (headers != null) foreach (var h in headers) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (var response = await _client.SendAsync(request).ConfigureAwait(false))
                    {
                        var body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        var result = new WebResult { status = (long)response.StatusCode, headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) };
                        foreach (var h in response.Headers.Concat(response.Content.Headers)) result.headers[h.Key] = string.Join(", ", h.Value);
                        result.headers["Content-Length"] = body.Length.ToString();
                        // An error status keeps no body here, while UnityWebRequest still
                        // downloads the body of an error response.
                        if (response.IsSuccessStatusCode) result.body = body;
                        else result.error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                return new WebResult { error = Describe(e) };
            }
        }

        static string Describe(Exception e)
        {
            for (var x = e; x != null; x = x.InnerException)
            {
                if (x is SocketException s)
                    return s.SocketErrorCode == SocketError.HostNotFound || s.SocketErrorCode == SocketError.NoData || s.SocketErrorCode == SocketError.TryAgain
                        ? "Cannot resolve destination host" : "Cannot connect to destination host";
                if (x is TaskCanceledException || x is TimeoutException) return "Request timeout";
            }
            return e.Message;
        }
    }
}
