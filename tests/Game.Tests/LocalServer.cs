using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// An HTTP server on 127.0.0.1 that STUB_URL_MAP points the given remote hosts at. It answers by
/// the URL the game asked for (https://host/path).
/// </summary>
sealed class LocalServer : IDisposable
{
	readonly HttpListener _listener = new HttpListener();
	readonly Func<string, (int status, byte[] body)> _answer;

	public LocalServer(Func<string, (int status, byte[] body)> answer, params string[] hosts)
	{
		_answer = answer;
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		var local = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		_listener.Prefixes.Add(local);
		_listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
		Environment.SetEnvironmentVariable("STUB_URL_MAP", string.Join(";", hosts.Select(h => "https://" + h + "/=" + local + h + "/")));
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("STUB_URL_MAP", null);
		_listener.Close();
	}

	void Serve()
	{
		try
		{
			while (_listener.IsListening)
			{
				var ctx = _listener.GetContext();
				var (status, body) = _answer("https:/" + ctx.Request.Url.AbsolutePath);
				ctx.Response.StatusCode = status;
				if (body != null) ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
		}
		catch (Exception) { }
	}

	/// <summary>Frames at 30 per second, giving the downloads real time between frames.</summary>
	public static bool RunUntil(Func<bool> condition, float seconds, int sleepMs = 10) =>
		Host.RunUntil(() => { Thread.Sleep(sleepMs); return condition(); }, (int)(seconds * 30), 1f / 30f);
}
