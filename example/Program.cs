// The start: does the engine's part of opening the game. It builds the boot scene (scene 0) from the
// game's classes as the scene holds them, registers the main scene's index, runs frames and prints
// what happens. Set STUB_URL_MAP to point the remote settings host at a local server.
using System;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
	static void Main()
	{
		Host.EchoLog = false;
		var mainIndex = AppSettings.instance.scene.mainIndex;
		Host.RegisterScene(0, BuildBootScene);
		Host.RegisterScene(mainIndex, () => new GameObject("MainScene"));
		Application.LoadLevel(0);

		int logged = 0;
		bool introPlaying = true;
		var loaded = Host.RunUntil(() =>
		{
			Thread.Sleep(2); // lets a download finish in real time between frames
			foreach (var line in Host.Log.Skip(logged).ToList()) Console.WriteLine("  " + line);
			logged = Host.Log.Count;
			var intro = GameObject.Find("Logo")?.GetComponent<Animation>();
			if (introPlaying && intro != null && !intro.isPlaying)
			{
				introPlaying = false;
				Console.WriteLine($"[{Time.time:0.00}s] intro ended");
			}
			return Application.loadedLevel == mainIndex;
		}, 3600, 1f / 30f);

		Console.WriteLine($"[{Time.time:0.00}s] content-pack state: {CPStateController.updateState}");
		Console.WriteLine($"[{Time.time:0.00}s] remote settings: " + (PlayerPrefs.HasKey("RandomWindow")
			? "downloaded and saved (Free_en = " + PlayerPrefs.GetInt("Free_en") + ", CrossAtAll = " + PlayerPrefs.GetInt("CrossAtAll") + ")"
			: "not downloaded, defaults kept (Free_en = " + PlayerPrefs.GetInt("Free_en") + ")"));
		Console.WriteLine(loaded
			? $"[{Time.time:0.00}s] main scene (index {mainIndex}) loaded by AppState.LoadScene"
			: $"[{Time.time:0.00}s] main scene was not loaded");
		Environment.Exit(loaded ? 0 : 1);
	}

	/// <summary>The boot scene's objects: camera, the logo with its intro and LoadScene, the remote settings loader, the global services.</summary>
	public static void BuildBootScene()
	{
		Console.WriteLine($"[{Time.time:0.00}s] boot scene (index 0) loading");
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);

		var logo = new GameObject("Logo");
		logo.SetActive(false);
		var intro = logo.AddComponent<Animation>();
		intro.clip = new AnimationClip("Intro", 3f);
		logo.AddComponent<LoadScene>();
		new GameObject("RemoteSettings").AddComponent<RZ_RateWindowRemoteController>();
		// The global services the scenes expect, kept across scene loads.
		var services = new GameObject("Services");
		services.AddComponent<AppState>();
		services.AddComponent<IAPProxyController>();
		services.AddComponent<GFVController>();
		services.AddComponent<CPController>();
		services.AddComponent<AppDomainController>();
		services.AddComponent<RENNOVIA.Services.DynamicLinks.AppsIdentifiersContoller>();
		services.AddComponent<ZalteRex.Services.Push.OneSignalPushController>();
		services.AddComponent<RemoteAssets.CrossManagement.Utils.ApplicationPauseUpdateBehavior>();
		services.AddComponent<Caltavel_InAppTimer>();
		logo.SetActive(true);
		Console.WriteLine($"[{Time.time:0.00}s] intro playing ({intro.clip.length}s)");
	}
}
