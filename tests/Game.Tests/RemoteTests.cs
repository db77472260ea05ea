/*
 * Tests the networked services: remote settings, cross-promotion config and bundles, sister-app
 * identifiers and links, push-notification banners, rate-this-app, and the local file and
 * bundle-record helpers. xUnit builds a new instance for each test, so the constructor resets
 * shared engine state and starts a LocalServer that answers for the listed hosts from _files and
 * records every requested URL in _asked; Dispose stops it. A test puts content at the exact URLs
 * the game requests, drives frames with RunUntil, Host.Step or Host.RunSeconds until a request
 * count or loaded state is reached, and then checks requests, Analytics events, opened URLs and
 * PlayerPrefs. A URL with no entry answers 404, which is how failed downloads are produced.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Assets.Scripts.Lornetra;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using RemoteAssets;
using RemoteAssets.CrossManagement;
using RemoteAssets.CrossManagement.Runtime;
using RemoteAssets.CrossManagement.Utils;
using RemoteAssets.Utils;
using RENNOVIA.Services.CrossPromotion;
using RENNOVIA.Services.DynamicLinks;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;
using ZalteRex.Services.Push;
using Object = UnityEngine.Object;

/// <summary>
/// Remote settings, cross-promotion, sister-app links, push banners, rate-this-app and downloaded
/// content. What comes from the network comes from a server on 127.0.0.1 that STUB_URL_MAP points
/// the remote hosts at.
/// </summary>
[Collection("Engine")]
public class RemoteTests : IDisposable
{
	/// <summary>
	/// Base of the config and bundle URLs; Boxes is the sister app whose tag most tests use.
	/// </summary>
	const string Storage = "https://YOUR_STORAGE_ACCOUNT.blob.core.windows.net/";
	const string ConfigUrl = Storage + "app-config/bannerstate-1.json";
	const string SettingsUrl = "https://promo.example/App/Android/SuperABC/SuperABCPromo_Release_1.0.0.json";
	const string Boxes = "beldero-boxes-abc";
	/// <summary>A downloaded promotion config: Boxes first in every language, Super Numbers for Russian only.</summary>
	const string Config = "{\"_configVersion\": \"2.0.0\", \"_assetBundleRevision\": 3, \"primaryTags\": [{\"_tagApp\": \"beldero-boxes-abc\", \"languages\": [1, 2]}], \"slaveTags\": [{\"_tagApp\": \"beldero-super-numbers\", \"languages\": [2]}]}";

	/// <summary>
	/// Lives for one test and is stopped in Dispose.
	/// </summary>
	readonly LocalServer _server;
	/// <summary>What the server holds, by the URL the game asks for; anything else answers 404.</summary>
	readonly ConcurrentDictionary<string, byte[]> _files = new ConcurrentDictionary<string, byte[]>();
	/// <summary>
	/// Concurrent because the server records requests off the main thread while frames run on it.
	/// </summary>
	readonly ConcurrentQueue<string> _asked = new ConcurrentQueue<string>();
	readonly AppState _app;

	public RemoteTests()
	{
		Host.Reset();
		Host.EchoLog = false;
		Messenger.eventTable.Clear();
		SysUtilsProxy.installedApps.Clear();
		// Push state is static and would otherwise keep the last test's notification.
		PushNotificationState.ClearData();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "remote-tests-" + Guid.NewGuid());
		// The game keeps these from their first use.
		ClearStatic(typeof(BannerState), "_defaultLocalUri");
		ClearStatic(typeof(AppsIdentifiersState), "_localResource");
		// Nulling the bundle manager drops bundles an earlier test loaded, so Loaded starts false.
		ClearStatic(typeof(RuntimeBundleManager), "_instance");
		_app = AppState.instance;
		_app.uiContainer = new GameObject("UIContainer");

		// Only these hosts are sent to the local server.
		var hosts = new[] { "promo.example", "YOUR_STORAGE_ACCOUNT.blob.core.windows.net", "storage-account.blob.core.windows.net", "push.example" };
		_server = new LocalServer(url =>
		{
			_asked.Enqueue(url);
			// Exact URL match: a stored body answers 200, anything else 404 with no body.
			return _files.TryGetValue(url, out var body) ? (200, body) : (404, null);
		}, hosts);
	}

	public void Dispose() => _server.Dispose();

	/// <summary>
	/// Stored as UTF-8 bytes and served as they are.
	/// </summary>
	void Put(string url, string text) => _files[url] = Encoding.UTF8.GetBytes(text);
	/// <summary>
	/// Counts every request for that exact URL in this test, e.g. Asked(ConfigUrl) == 2 after the
	/// config was requested twice.
	/// </summary>
	int Asked(string url) => _asked.Count(u => u == url);

	/// <summary>
	/// Looks up a private static field by name and nulls it; a name that does not exist makes
	/// GetField return null and the call throw.
	/// </summary>
	static void ClearStatic(Type type, string field) => type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

	/// <summary>
	/// True once the condition holds within the time; RunUntil(() =&gt; false, t) is used just to
	/// let t seconds pass.
	/// </summary>
	static bool RunUntil(Func<bool> condition, float seconds) => LocalServer.RunUntil(condition, seconds);

	static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	/// <summary>A prefab as the editor keeps it, out of the scene (under an inactive holder); registered in Resources under path.</summary>
	static GameObject Prefab(string name, string path = null)
	{
		var holder = new GameObject("Prefabs");
		holder.SetActive(false);
		var prefab = Child(holder, name);
		// Without a path the prefab is only a source to copy, as the banner settings use it.
		if (path != null) Resources.Register(path, prefab);
		return prefab;
	}

	/// <summary>Answers the open parental gate view, rightly or not.</summary>
	static void AnswerGate(bool right)
	{
		var view = Object.FindObjectOfType<ParentalGateView>();
		var question = view.question.Split(' ');
		// Same answer as in the purchase tests: the product of the question's words 0 and 2, plus
		// 1 when right is false.
		var answer = int.Parse(question[0]) * int.Parse(question[2]);
		view.Answer(right ? answer : answer + 1);
	}

	static List<object> Events(string name, string key) =>
		Analytics.Events.Where(e => e.name == name).Select(e => e.data?[key]).ToList();

	// ---- Remote settings

	[Fact]
	public void RemoteSettings_OfflineStartKeepsTheDefaults_ALaterRunLoads_FreeCountsOnlyRise()
	{
		// Offline, the controller creates no loader, sends no request, and Free_en keeps its
		// default of 7.
		Application.internetReachability = NetworkReachability.NotReachable;
		new GameObject("Remote").AddComponent<RZ_RateWindowRemoteController>();
		Host.Run(3);
		Assert.Null(GameObject.Find("_auto_RZ_RateLoader"));
		Assert.Equal(7, PlayerPrefs.GetInt("Free_en"));
		Assert.Empty(_asked);

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Saved counts en 12 and ru 5 meet remote values 9 and 15: the file keeps 12 for en and
		// rises to 15 for ru, while PlayerPrefs takes the remote 9.
		new ContainerForFreeContent { en = 12, ru = 5 }.SaveToFile();
		Put(SettingsUrl, "{\"Free_en\": 9, \"Free_ru\": 15, \"ChanceToView\": 4}");
		new GameObject("Remote").AddComponent<RZ_RateWindowRemoteController>();
		Assert.True(RunUntil(() => PlayerPrefs.GetInt("ChanceToView") == 4, 5));
		Assert.Equal(9, PlayerPrefs.GetInt("Free_en"));
		var free = ContainerForFreeContent.LoadFromFile();
		Assert.Equal(12, free.en);
		Assert.Equal(15, free.ru);
	}

	// ---- Cross-promotion

	static string IconBundle(string tag, int revision) => "android-prefab-" + tag + "-icon-1000-" + revision + "-en";
	static string BannerBundle(string tag, int revision) => "android-prefab-" + tag + "-banner-1000-" + revision + "-en";
	static string BundleUrl(string bundle) => Storage + "app-communication/" + bundle + "-android.unity3d";
	/// <summary>
	/// A three-byte body; the tests only look at whether the bundle is requested and reported
	/// loaded.
	/// </summary>
	void PutBundle(string bundle) => _files[BundleUrl(bundle)] = new byte[] { 1, 2, 3 };
	static bool Loaded(string bundle) => RuntimeBundleManager.CheckBundleLoaded(bundle);

	/// <summary>No sister app installed, cross-promotion started as the engine starts it (OnApplicationPause(false) in its first frame).</summary>
	static void StartCrossPromotion()
	{
		new GameObject("CrossPromotion").AddComponent<ApplicationPauseUpdateBehavior>();
		Host.Step();
	}

	/// <summary>Cross-promotion started with the config and Boxes' bundles served, its bundles downloaded.</summary>
	void StartWithBundles()
	{
		Put(ConfigUrl, Config);
		PutBundle(IconBundle(Boxes, 3));
		PutBundle(BannerBundle(Boxes, 3));
		StartCrossPromotion();
		// Waits up to 5 s for both Boxes bundles at revision 3, the config's revision.
		Assert.True(RunUntil(() => Loaded(IconBundle(Boxes, 3)) && Loaded(BannerBundle(Boxes, 3)), 5));
	}

	/// <summary>Boxes' prefab in a downloaded bundle, given what the code looks up: a first child with the "background" clip, the named controls.</summary>
	static GameObject BundlePrefab(string bundle, params string[] controls)
	{
		// Call only once the bundle is loaded; the prefab comes from it under Boxes' name, and the
		// code plays the clip on its first child.
		var prefab = RuntimeBundleManager.GetInstance().GetAssetBundle(bundle).LoadAsset<GameObject>(Boxes);
		Child(prefab, "art").AddComponent<Animation>().AddClip(new AnimationClip("background", 1f), "background");
		foreach (var name in controls) Child(prefab, name);
		return prefab;
	}

	/// <summary>The banner's additional parts as its settings asset holds them.</summary>
	static void BannerSettings()
	{
		var settings = ScriptableObject.CreateInstance<AdditionalBannerSettings>();
		settings.DefaultCancelButton = Prefab("cancel");
		settings.LockScreenPrefab = Prefab("lock_screen");
		settings.LockScreenPrefab.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Color"));
		// Registered under the Resources name the banner code loads its extra parts from.
		Resources.Register("Additional settings for banner", settings);
	}

	static GameObject Promo(int priority)
	{
		GameObject promo = null;
		// The promo for a placement comes back through the callback, so the helper waits up to 5 s
		// for it; 0 is the first placement.
		CrossManager.GetCrossForPriorityIndexWithCallback(priority, p => promo = p);
		Assert.True(RunUntil(() => promo != null, 5));
		return promo;
	}

	[Fact]
	public void CrossPromotion_StartsOnResume_DownloadsConfigAndBundles_GivesAPromoIcon()
	{
		StartWithBundles();
		Assert.True(CrossManager.IsInitialised);
		// The saved config now carries the downloaded version.
		Assert.True(BannerState.CreateDefaultInstance().isEqualVersion("2.0.0"));
		// Super Numbers is listed for Russian only, so its icon bundle is never requested here.
		Assert.Equal(0, Asked(BundleUrl(IconBundle("beldero-super-numbers", 3))));
		// The downloader object is removed once the config has been handled.
		Assert.Null(GameObject.Find("promo_config_downloader"));

		BundlePrefab(IconBundle(Boxes, 3));
		var icon = Promo(0);
		Assert.Equal(Boxes + "(Clone)", icon.name);
		Assert.Equal(Boxes, icon.GetComponent<PromoIconBehaviour>().AppTag);
		var open = icon.GetComponent<OpenUIViewPromo>();
		Assert.Equal(CyreDorUIViewMode.CrossPromotionView, open.modeUIView);
		Assert.False(open.widgetSettings.parentalGate);
		Assert.NotNull(icon.GetComponent<ReApplyShadersBehaviour>());
		Assert.True(ActivePromosBehaviour.Instance.IsActive(Boxes));
		// Its art plays "background" after 5 s, then again and again 3 to 6 s apart.
		var art = icon.transform.GetChild(0).GetComponent<Animation>();
		Host.RunSeconds(5f);
		// At 5 s the clip has not started; RunUntil then waits, with a wide limit, for any later
		// playback.
		Assert.False(art.isPlaying);
		Assert.True(Host.RunUntil(() => art.isPlaying, 60 * 7));
	}

	[Fact]
	public void CrossPromotion_PromoIconOpensItsDownloadedBanner_WhoseButtonOpensTheStore()
	{
		StartWithBundles();
		BannerSettings();
		BundlePrefab(IconBundle(Boxes, 3));
		BundlePrefab(BannerBundle(Boxes, 3), "close_control", "button_open_app_link");
		var icon = Promo(0);
		// A frame lets the icon start before it is touched.
		Host.Step();
		icon.GetComponent<OpenUIViewPromo>().Touch();
		Host.RunSeconds(0.3f);

		var view = Object.FindObjectOfType<AdditionalBanerComponentsBehaviour>().gameObject;
		Assert.Same(_app.uiContainer.transform, view.transform.parent);
		// The banner opens under the UI container at half scale and sets the cross-promotion mode.
		Assert.Equal(new Vector3(0.5f, 0.5f, 1f), view.transform.localScale);
		Assert.Equal(CyreDorUIViewMode.CrossPromotionView, _app.uiViewMode);
		// The default cancel button is placed inside the banner's close_control and the lock
		// screen gets alpha 0.6.
		Assert.Equal("cancel(Clone)", view.FindChild("close_control").transform.GetChild(0).name);
		Assert.Equal(0.6f, view.FindChild("lock_screen(Clone)").GetComponent<Renderer>().sharedMaterial.color.a, 3);
		Assert.Same(view, ActivePromosBehaviour.Instance.ActiveBanner);
		var openApp = view.FindChild("button_open_app_link").GetComponent<OpenAppLinkButton>();
		Assert.Equal(Boxes, openApp.appKey);
		openApp.Touch();
		Host.RunSeconds(0.2f);
		// The store page waits for the gate even though this button's own settings were not
		// touched.
		Assert.Empty(Host.OpenedUrls);
		AnswerGate(true);
		Assert.Equal(new[] { "market://details?id=com.example.boxesabc" }, Host.OpenedUrls);

		// Closing by mode destroys the banner, clears the active banner and ends the UI view
		// state.
		Messenger.Broadcast("CyreDorUIViewEvent.CloseUIView", CyreDorUIViewMode.CrossPromotionView);
		Host.Step();
		Assert.False(view);
		Assert.Null(ActivePromosBehaviour.Instance.ActiveBanner);
		Assert.False(_app.isShowUIView);
	}

	[Fact]
	public void CrossPromotionButton_OpensThePromoView_TheStampHiddenUntilItCloses()
	{
		StartWithBundles();
		BannerSettings();
		BundlePrefab(IconBundle(Boxes, 3));
		BundlePrefab(BannerBundle(Boxes, 3), "close_control", "button_open_app_link");
		new GameObject("CP").AddComponent<CPController>();
		new GameObject("UIEvents").AddComponent<CyreDorUIEventProxy>();
		var stamp = new List<bool>();
		Messenger.AddListener<CPStampAction, bool>("mg_cpStampAction", (action, show) => stamp.Add(show));
		var button = new GameObject("CrossButton").AddComponent<GetCrossPromotionButton>();

		button.Touch();
		// The view takes up to 1 s to open; meanwhile the stamp is hidden and the button cannot be
		// used again.
		Host.RunSeconds(1f);
		var view = Object.FindObjectOfType<AdditionalBanerComponentsBehaviour>().gameObject;
		Assert.Equal(CyreDorUIViewMode.CrossPromotionView, _app.uiViewMode);
		Assert.Equal(new[] { false }, stamp);
		Assert.False(button.widgetSettings.canExecute);

		Messenger.Broadcast("CyreDorUIViewEvent.CloseUIView", CyreDorUIViewMode.CrossPromotionView);
		Host.Step();
		Assert.False(view);
		// Closing removes the banner and every promo icon, shows the stamp and enables the button
		// again.
		Assert.Empty(Object.FindObjectsOfType<PromoIconBehaviour>());
		Assert.Equal(new[] { false, true }, stamp);
		Assert.True(button.widgetSettings.canExecute);

		// A state of a game's graph hides the stamp; a message to a scene's stamp switch shows it.
		var fsm = new GameObject("Game").AddComponent<PlayMakerFSM>();
		// Entering a state that holds DisableStampAction with isEnable false hides the stamp; the
		// StampHide message then shows it.
		fsm.Fsm.AddState("Play", new DisableStampAction { isEnable = false });
		fsm.SetState("Play");
		new GameObject("StampSwitch").AddComponent<global::StampHide>().SendMessage("EnabledStamp", true);
		Assert.Equal(new[] { false, true, false, true }, stamp);
	}

	[Fact]
	public void CrossPromotion_ConfigDownloadFails_TheCachedConfigServes_ElseTheResourcesDefault()
	{
		// The config is not served, so its download answers 404; bundles at revisions 0 and 7 are
		// served for the two fallbacks.
		PutBundle(IconBundle(Boxes, 0));
		PutBundle(IconBundle(Boxes, 7));
		StartCrossPromotion();
		Assert.True(RunUntil(() => Asked(ConfigUrl) == 1 && GameObject.Find("promo_config_downloader") == null, 5));
		// No config on the server: cross-promotion goes on with the Resources default and predownloads its bundles.
		Assert.True(RunUntil(() => Loaded(IconBundle(Boxes, 0)), 5));
		Promo(0);
		// Asking for the promo used the bundle already downloaded; it was requested only once.
		Assert.Equal(1, Asked(BundleUrl(IconBundle(Boxes, 0))));

		// A config saved by an earlier run wins over the default.
		BannerState.CreateFromString(Config.Replace("\"_assetBundleRevision\": 3", "\"_assetBundleRevision\": 7")).SaveToFile();
		// A resume starts the manager again: the config is asked a second time, still 404, and the
		// revision-7 bundle is used.
		Host.Pause(false);
		Assert.True(RunUntil(() => Asked(ConfigUrl) == 2 && Loaded(IconBundle(Boxes, 7)), 5));
		Promo(0);
		Assert.Equal(1, Asked(BundleUrl(IconBundle(Boxes, 7))));
	}

	[Fact]
	public void CrossPromotion_ConfigWithPrimaryPlacesOnly_RestartsOnlyForANewRemoteVersion()
	{
		// Only primary tags here, no slave entries.
		Put(ConfigUrl, "{\"_configVersion\": \"2.0.0\", \"_assetBundleRevision\": 3, \"primaryTags\": [{\"_tagApp\": \"beldero-boxes-abc\", \"languages\": [1]}]}");
		PutBundle(IconBundle(Boxes, 3));
		PutBundle(BannerBundle(Boxes, 3));
		StartCrossPromotion();
		Assert.True(RunUntil(() => Loaded(IconBundle(Boxes, 3)) && Loaded(BannerBundle(Boxes, 3)), 5));

		// The key as the code spells it, with a leading zero-width space.
		RemoteSettings.Set("\u200BBannerState_configVersion", "2.0.0");
		RemoteSettings.RaiseUpdated();
		// A remote version equal to the downloaded 2.0.0 causes no new request within 0.5 s.
		RunUntil(() => false, 0.5f);
		Assert.Equal(1, Asked(ConfigUrl));
		RemoteSettings.Set("\u200BBannerState_configVersion", "2.1.0");
		RemoteSettings.RaiseUpdated();
		// A different version, 2.1.0, makes the manager download the config again.
		Assert.True(RunUntil(() => Asked(ConfigUrl) == 2, 5));
	}

	[Fact]
	public void CrossPromotion_BannerDownloadFails_TheDefaultBannerOpensTheStoreThroughTheGate_ARestartFollows()
	{
		Put(ConfigUrl, Config);
		PutBundle(IconBundle(Boxes, 3));
		// The fallback banner, loaded from Resources when the banner bundle cannot be downloaded.
		var fallback = Prefab("default_banner_for_cross", "default_banner_for_cross");
		Child(Child(fallback, "content"), "button").AddComponent<DefaultBannerButtonBehaviour>();
		StartCrossPromotion();
		// The banner bundle is not served: after one failed request the manager reports itself
		// uninitialised while the icon is loaded.
		Assert.True(RunUntil(() => Loaded(IconBundle(Boxes, 3)) && Asked(BundleUrl(BannerBundle(Boxes, 3))) == 1 && !CrossManager.IsInitialised, 5));
		BundlePrefab(IconBundle(Boxes, 3));
		var icon = Promo(0);
		Host.Step();
		icon.GetComponent<OpenUIViewPromo>().Touch();
		Host.RunSeconds(0.2f);

		var button = Object.FindObjectOfType<DefaultBannerButtonBehaviour>();
		Assert.Equal(Boxes, button.appTag);
		// The active banner is the fallback's root, two levels above its button.
		Assert.Same(button.transform.parent.parent.gameObject, ActivePromosBehaviour.Instance.ActiveBanner);
		button.OnTouch();
		AnswerGate(true);
		Assert.Equal(new[] { "market://details?id=com.example.boxesabc" }, Host.OpenedUrls);
		// 10 s after the failed download the manager starts again.
		Assert.True(RunUntil(() => Asked(ConfigUrl) == 2, 11));

		Messenger.Broadcast("CyreDorUIViewEvent.CloseUIView", CyreDorUIViewMode.CrossPromotionView);
		var gone = new List<GameObject>();
		ActivePromosBehaviour.Instance.PromosWillDissappear += list => gone.AddRange(list);
		// Closed and switched to Russian in the same frame: the disappear event lists the icon and
		// the icon is destroyed.
		_app.currentLang = CyreDorUILang.ru;
		Host.Step();
		Assert.Equal(new[] { icon }, gone);
		Assert.False(icon);
		Assert.False(_app.isShowUIView);
	}

	[Fact]
	public void CrossEntitiesStorage_AnEntryCountsForItsOwnLanguage()
	{
		// The storage asset holding an app's entries for English and Russian, loaded in English.
		var root = Resources.Root;
		// Resources is read from a temp folder here and restored in finally, because the root is
		// shared by every test.
		Resources.Root = Path.Combine(Application.persistentDataPath, "Resources");
		Directory.CreateDirectory(Path.Combine(Resources.Root, "CrossSettings"));
		File.WriteAllText(Path.Combine(Resources.Root, "CrossSettings/cross_entities_storage.json"),
			"{\"entities\": [{\"Name\": \"beldero-mini\", \"Language\": \"en\"}, {\"Name\": \"beldero-mini\", \"Language\": \"ru\"}]}");
		try
		{
			var storage = Resources.Load<CrossEntitesStorage>("CrossSettings/cross_entities_storage");
			// Entries exist for English and Russian, so the app counts as ready in both, but not
			// in German.
			Assert.True(storage.IsEntityReady("beldero-mini"));
			_app.currentLang = CyreDorUILang.ru;
			Assert.True(storage.IsEntityReady("beldero-mini"));
			_app.currentLang = CyreDorUILang.de;
			Assert.False(storage.IsEntityReady("beldero-mini"));
			// Adding the entry in German gives the third entry and makes it ready.
			storage.AddEntry("beldero-mini");
			Assert.True(storage.IsEntityReady("beldero-mini"));
			Assert.Equal(3, storage.entities.Length);
		}
		finally
		{
			Resources.Root = root;
		}
	}

	// ---- Sister-app links

	[Fact]
	public void AppLinks_InstalledStateIsCheckedAgain7sAfterStartAndOnResume_TheLinkButtonFollows()
	{
		var domain = new GameObject("AppDomain").AddComponent<AppDomainController>();
		var button = new GameObject("Boxes").AddComponent<OpenAppLinkButton>();
		button.appKey = Boxes;
		button.localAppLink = Child(button.gameObject, "Local");
		button.storeAppLink = Child(button.gameObject, "Store");
		Host.Step();
		// Nothing is installed yet, so the local link is hidden.
		Assert.False(button.localAppLink.activeSelf);
		// Play starting counts as a resume: a first check 3 s in.
		Host.RunSeconds(3.1f);

		SysUtilsProxy.installedApps.Add("com.example.boxesabc.full://");
		// Installed at 3.1 s, still unseen at 6.9 s and seen by 7.1 s: the second check runs at 7
		// s.
		Host.RunSeconds(3.8f);
		Assert.False(button.localAppLink.activeSelf);
		Host.RunSeconds(0.2f);
		Assert.True(button.localAppLink.activeSelf);
		Assert.False(button.storeAppLink.activeSelf);
		Assert.True(domain.AppIsInstalled(Boxes));

		SysUtilsProxy.installedApps.Clear();
		Host.Pause(true);
		// While paused no check runs, so the link stays as it was.
		Host.RunSeconds(4f);
		Assert.True(button.localAppLink.activeSelf);
		Host.Pause(false);
		// A resume brings a check 3 s later, and the store link comes back.
		Host.RunSeconds(3.1f);
		Assert.True(button.storeAppLink.activeSelf);
		Assert.False(domain.AppIsInstalled(Boxes));
	}

	[Fact]
	public void AppIdentifiers_FromResources_ThenFromStorageWhenTheRemoteVersionChanges_SavedForTheNextRun()
	{
		const string remote = "https://storage-account.blob.core.windows.net/app-config/appsidentifiersstate-1.json";
		const string key = "AppsIdentifiersState_codeVersion";
		var ids = AppsIdentifiersContoller.instance;
		var state = AppSettings.instance.dynamicLinks.appsIndetifersState;
		// The identifiers come from Resources at code version 1000.
		Assert.Equal(1000, state.codeVersion);
		Assert.Equal("beldero-abc", AppSettings.instance.appInfo.appTag);
		SysUtilsProxy.installedApps.Add("com.example.boxesabc.full://");
		Assert.True(ids.IsInstalled(Boxes));

		RemoteSettings.Set(key, 1000);
		// The same remote version causes no download within 0.3 s.
		RemoteSettings.RaiseUpdated();
		RunUntil(() => false, 0.3f);
		Assert.Equal(0, Asked(remote));
		RemoteSettings.Set(key, 1001);
		RemoteSettings.RaiseUpdated();
		// Version 1001 starts a download; it answers 404, so the state keeps the same object.
		Assert.True(RunUntil(() => Asked(remote) == 1, 5));
		Host.Step();
		Assert.Same(state, AppSettings.instance.dynamicLinks.appsIndetifersState);

		// Now served: Boxes maps to new ids, so the old installed URL stops counting and the new
		// one counts.
		Put(remote, "{\"_codeVersion\": 1001, \"_identifiers\": [{\"_tag\": \"beldero-boxes-abc\", \"_bundleId\": \"com.example.boxes2\", \"_iosBundleId\": \"com.example.boxes.ios\"}]}");
		RemoteSettings.RaiseUpdated();
		Assert.True(RunUntil(() => AppSettings.instance.dynamicLinks.appsIndetifersState.codeVersion == 1001, 5));
		Assert.False(ids.IsInstalled(Boxes));
		SysUtilsProxy.installedApps.Add("com.example.boxes2://");
		Assert.True(ids.IsInstalled(Boxes));
		// The downloaded state was saved, so the next run's default already has 1001.
		Assert.Equal(1001, AppsIdentifiersState.CreateDefaultInstance().codeVersion);
		// On iOS the entry's iOS id serves.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Assert.False(ids.IsInstalled(Boxes));
		SysUtilsProxy.installedApps.Add("com.example.boxes.ios://");
		Assert.True(ids.IsInstalled(Boxes));
	}

	[Fact]
	public void OpenAppLinkButton_OpensTheStoreThroughTheGate_OrThePaidBuildWhenInstalled()
	{
		var go = new GameObject("DrawAbc");
		// Created inactive so appKey and the gate are set before the button wakes.
		go.SetActive(false);
		var button = go.AddComponent<OpenAppLinkButton>();
		button.appKey = "beldero-draw-abc";
		button.widgetSettings.parentalGate = true;
		go.SetActive(true);
		Host.Step();

		button.Touch();
		Host.RunSeconds(0.2f);
		AnswerGate(true);
		// Once the paid build's URL counts as installed, the same button opens that URL instead of
		// the store.
		SysUtilsProxy.installedApps.Add("com.example.drawabc.full://");
		button.Touch();
		Host.RunSeconds(0.2f);
		AnswerGate(true);
		Assert.Equal(new[] { "market://details?id=com.example.drawabc", "com.example.drawabc.full://" }, Host.OpenedUrls);
		// Each touch sends a request event and then one for what was opened.
		Assert.Equal(new object[] { "request", "openStore", "request", "open" }, Events(AppsIdentifiersContoller.uaAppLinkEvent, "action"));
	}

	// ---- Push banners

	/// <summary>A PNG of 640 x 480 padded to size bytes.</summary>
	static byte[] Png(int size)
	{
		// The header is copied to the start and the rest stays zero, so calls differ only in total
		// size.
		var png = new byte[size];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 2, 128, 0, 0, 1, 224 }.CopyTo(png, 0);
		return png;
	}

	/// <summary>
	/// An opened notification titled "New" with body "Come and play"; bigPicture defaults to empty,
	/// and null is passed on purpose in one case.
	/// </summary>
	static void Deliver(Dictionary<string, object> data, string bigPicture = "") => OneSignal.DeliverOpened(new OSNotificationOpenedResult
	{
		notification = new OSNotification { payload = new OSNotificationPayload { title = "New", body = "Come and play", bigPicture = bigPicture, additionalData = data } }
	});

	/// <summary>
	/// The push event's state values, in send order.
	/// </summary>
	static List<object> PushStates() => Events(OneSignalPushController.eventPushName, "state");

	[Fact]
	public void Push_InitSendsTags_ABannerNotificationOpensThePushScene_EscapeLeavesIt()
	{
		// The sister apps, as the identifiers controller hands them on, go out as tags.
		SysUtilsProxy.installedApps.Add("com.example.boxesabc://");
		Assert.NotNull(AppsIdentifiersContoller.instance);
		new GameObject("Push").AddComponent<OneSignalPushController>();
		Host.RunSeconds(0.9f);
		// The push service is not started at 0.9 s but is by 1.1 s.
		Assert.Null(OneSignal.AppId);
		Host.RunSeconds(0.2f);
		Assert.Equal(AppSettings.instance.pns.oneSignalAppId, OneSignal.AppId);
		Assert.Equal("free", OneSignal.Tags["appType"]);
		// Each sister app becomes a tag, "1" when installed and "0" when not.
		Assert.Equal("1", OneSignal.Tags[Boxes]);
		Assert.Equal("0", OneSignal.Tags["beldero-draw-abc"]);

		var pushScene = AppSettings.instance.scene.pushBannerIndex;
		// Builds the push scene's objects when that scene index loads.
		Host.RegisterScene(pushScene, () =>
		{
			var banner = new GameObject("Banner");
			banner.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
			banner.AddComponent<AlvevanPushGetTexure>();
			var open = new GameObject("Open").AddComponent<AlvevanPushOpenButton>();
			new GameObject("Close").AddComponent<AlvevanPushCloseButton>().openButton = open;
		});
		string message = null;
		Messenger.AddListener<string, Dictionary<string, object>>("mg_pnsNotification", (m, d) => message = m);
		_files["https://push.example/banner-en.png"] = Png(20000);
		Deliver(new Dictionary<string, object> { ["banner_en"] = "https://push.example/banner-en.png", ["bundleID"] = "com.example.boxesabc" });
		// The body is broadcast during delivery, before the banner downloads.
		Assert.Equal("Come and play", message);
		Assert.True(RunUntil(() => Application.loadedLevel == pushScene, 5));
		Host.Step();
		// The banner takes the downloaded PNG as its texture, 640 wide from its header.
		Assert.Equal(640, GameObject.Find("Banner").GetComponent<Renderer>().sharedMaterial.mainTexture.width);
		Assert.Equal("com.example.boxesabc", PushNotificationState.appID);
		Assert.Equal(new object[] { "push_opened", "banner_loaded" }, PushStates());

		// Escape leaves the push scene for scene 0 and records banner_close.
		Host.Key(KeyCode.Escape);
		Host.RunSeconds(0.3f);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal("banner_close", PushStates().Last());
	}

	[Fact]
	public void Push_ABannerThatDoesNotLoadOrNamesNoApp_LeavesNoBanner()
	{
		new GameObject("Push").AddComponent<OneSignalPushController>();
		Host.RunSeconds(1.1f);
		_files["https://push.example/small.png"] = Png(1000);
		_files["https://push.example/big.png"] = Png(20000);

		// Each bad notification sends push_opened and then the state naming what was missing or
		// failed.
		Deliver(new Dictionary<string, object> { ["banner"] = "https://push.example/small.png", ["bundleID"] = "com.example.boxesabc" });
		Assert.True(RunUntil(() => PushStates().Count == 2, 5));
		Deliver(new Dictionary<string, object> { ["banner_en"] = "https://push.example/big.png" });
		Assert.True(RunUntil(() => PushStates().Count == 4, 5));
		Deliver(null);
		Host.Step();
		Deliver(new Dictionary<string, object> { ["bundleID"] = "com.example.boxesabc" }, null);
		Host.Step();
		Assert.Equal(new object[] { "push_opened", "banner_is_null", "push_opened", "appID_is_null", "push_opened", "data_is_null", "push_opened", "banner_path_is_null" }, PushStates());
		// No notification loaded the push scene, and the stored body stays empty.
		Assert.Empty(Host.LoadedScenes);
		Assert.Equal("", PushNotificationState.body);
	}

	// ---- Rate this app

	/// <summary>A graph whose "Rate" state runs the action, going to "Skip" on its event.</summary>
	static TryToCreate_RateThisApp_Menu RateGraph(out PlayMakerFSM fsm)
	{
		fsm = new GameObject("GameEnd").AddComponent<PlayMakerFSM>();
		var vars = fsm.FsmVariables;
		// The created menu is stored in the graph's rta variable; when none is created the action
		// sends NOT_CREATE, which leads to Skip.
		var action = new TryToCreate_RateThisApp_Menu { OneGameAndGoHome = true, storeRTA = vars.GetFsmGameObject("rta"), NotCreateEvent = FsmEvent.GetFsmEvent("NOT_CREATE") };
		fsm.Fsm.AddState("Rate", action);
		fsm.Fsm.AddState("Skip");
		fsm.Fsm.AddTransition("Rate", "NOT_CREATE", "Skip");
		return action;
	}

	[Fact]
	public void RateThisApp_MenuComesAtTheRemoteChances_WithItsAnalytics()
	{
		Put(SettingsUrl, "{\"FirstChanceToView\": 2, \"ChanceToView\": 3, \"ZeroRateAppMenu\": false}");
		new GameObject("Remote").AddComponent<RZ_RateWindowRemoteController>();
		// The remote values, first chance 2 and chance 3, have reached PlayerPrefs.
		Assert.True(RunUntil(() => PlayerPrefs.GetInt("ChanceToView") == 3, 5));
		Prefab("RateThisAppMenu", "PREFABS/Menu/RateThisAppMenu").AddComponent<RateThisApp_Anal>();
		RateGraph(out var fsm);

		var shown = new List<string>();
		for (int game = 1; game <= 5; game++)
		{
			fsm.SetState("Rate");
			shown.Add(fsm.ActiveStateName);
		}
		// The menu comes at game 2, the first chance, and then every third game, at game 5.
		Assert.Equal(new[] { "Skip", "Rate", "Skip", "Skip", "Rate" }, shown);
		var menu = fsm.FsmVariables.GetFsmGameObject("rta").Value;
		Host.Step();
		// Destroying the menu sends the Close event; the last event still names the menu type
		// First.
		Object.Destroy(menu);
		Host.Step();
		Assert.Equal(2, PlayerPrefs.GetInt("NumOfCreateRTA"));
		Assert.Equal(new object[] { "Create", "Create", "Close" }, Events("RateThisApp", "Action"));
		Assert.Equal("First", Events("RateThisApp", "MenuType").Last());

		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>().orthographicSize = 5f;
		camera.transform.position = new Vector3(0f, 0f, -10f);
		var rate = new GameObject("RateButton");
		rate.AddComponent<BoxCollider>();
		// "RateUs_Boxes" is split at the underscore into the event "RateUs" with gameName "Boxes".
		rate.AddComponent<SendAnalEvent_Script>().eventName = "RateUs_Boxes";
		Host.Tap(rate);
		Assert.Equal("Boxes", Events("RateUs", "gameName").Single());
	}

	[Fact]
	public void RateThisApp_NoMenu_WhenSwitchedOff_MidSession_OrOffMobile()
	{
		PlayerPrefs.SetInt("RateThisApp", 1);
		PlayerPrefs.SetInt("FirstChanceToView", 1);
		var action = RateGraph(out var fsm);
		// With OneGameAndGoHome false and lastGame unset, no menu.
		action.OneGameAndGoHome = false;
		fsm.SetState("Rate");
		Assert.Equal("Skip", fsm.ActiveStateName);
		action.lastGame = true;
		// On the last game but off mobile, still no menu.
		Application.platform = RuntimePlatform.WindowsPlayer;
		fsm.SetState("Rate");
		Assert.Equal("Skip", fsm.ActiveStateName);
		Application.platform = RuntimePlatform.Android;
		PlayerPrefs.SetInt("RateThisApp", 0);
		fsm.SetState("Rate");
		Assert.Equal("Skip", fsm.ActiveStateName);
		// Chancer counts each of the three attempts, while no menu was created.
		Assert.Equal(3, PlayerPrefs.GetInt("Chancer"));
		Assert.Equal(0, PlayerPrefs.GetInt("NumOfCreateRTA"));
	}

	// ---- Downloaded content and settings

	[Fact]
	public void DLCUtils_LoadsTexturesAndStringsFromLocalFiles_SavesStrings()
	{
		var dir = Application.persistentDataPath;
		File.WriteAllBytes(Path.Combine(dir, "a.png"), Png(100));
		// A PVR file of 67 header bytes and 32768 zero bytes: the PVR4 loader reads it 256 wide,
		// and the plain PVR loader takes the size it is given, 128.
		File.WriteAllBytes(Path.Combine(dir, "b.pvr"), new byte[67 + 32768]);
		File.WriteAllText(Path.Combine(dir, "bad.png"), "not an image at all, really");
		Assert.Equal(640, DLCUtils.LocalLoadPNGTexture(Path.Combine(dir, "a.png")).width);
		Assert.Equal(256, DLCUtils.LocalLoadPVR4Texture(Path.Combine(dir, "b.pvr")).width);
		Assert.Equal(128, DLCUtils.LocalLoadPVRTexture(Path.Combine(dir, "b.pvr"), 128).width);
		// A file that is not an image, or one that does not exist, gives the shared black texture
		// rather than throwing.
		Assert.Same(Texture2D.blackTexture, DLCUtils.LocalLoadPNGTexture(Path.Combine(dir, "bad.png")));
		Assert.Same(Texture2D.blackTexture, DLCUtils.LocalLoadPNGTexture(Path.Combine(dir, "none.png")));

		Assert.True(DLCUtils.LocalSaveStringData(Path.Combine(dir, "s.txt"), "Привет"));
		Assert.Equal("Привет", DLCUtils.LocalLoadStringData(Path.Combine(dir, "s.txt")));
		// A missing file reads as empty text, and saving into a missing directory returns false.
		Assert.Equal("", DLCUtils.LocalLoadStringData(Path.Combine(dir, "none.txt")));
		Assert.False(DLCUtils.LocalSaveStringData(Path.Combine(dir, "no/dir/s.txt"), "x"));
	}

	[Fact]
	public void BundleRecords_UpdatedRecordsAreSaved_AllSyncedOnceAllAreDeployed_TheirNamesRead()
	{
		var project = Application.persistentDataPath;
		var configuration = Path.Combine(project, "Assets/Resources/Configuration");
		var cwd = Directory.GetCurrentDirectory();
		var root = Resources.Root;
		// The records files are written relative to the current directory, so it and the Resources
		// root are moved to temp and restored in finally.
		Directory.SetCurrentDirectory(project);
		Resources.Root = Path.Combine(project, "Assets/Resources");
		try
		{
			var sync = new BundleSyncInfo();
			// A new instance writes empty records and bundle name files.
			Assert.Equal("{\"Records\":[]}", File.ReadAllText(Path.Combine(configuration, "bundles_info.json")));
			Assert.Equal("{\"BundleNames\":[]}", File.ReadAllText(Path.Combine(configuration, "bundle_names.json")));
			sync.UpdateInfo(new[] { new BundleRecordData { BundleName = "icons" }, new BundleRecordData { BundleName = "banners" } });
			sync.Save();
			// An update replaces the record with that name and leaves the others as saved.
			sync.UpdateInfo(new BundleRecordData { BundleName = "banners", DeployedToCloud = true });
			sync.Save();
			var saved = JsonUtility.FromJson<BundleRecordsArray>(File.ReadAllText(Path.Combine(configuration, "bundles_info.json")));
			Assert.Equal(new[] { false, true }, saved.Records.Select(r => r.DeployedToCloud));
			Assert.False(sync.CheckAllBundlesSynced());
			sync.UpdateInfo(new BundleRecordData { BundleName = "icons", DeployedToCloud = true });
			sync.Save();
			// Synced only once every record is deployed.
			Assert.True(sync.CheckAllBundlesSynced());
			// A new instance writes the names file that GetBundleNames reads, in record order.
			new BundleSyncInfo();
			Assert.Equal(new[] { "icons", "banners" }, RuntimeBundleManager.GetBundleNames());
			// Before the editor imports the records file, it is read from disk; a save with no update keeps it.
			Resources.Root = configuration;
			new BundleSyncInfo().Save();
			saved = JsonUtility.FromJson<BundleRecordsArray>(File.ReadAllText(Path.Combine(configuration, "bundles_info.json")));
			Assert.Equal(new[] { "icons", "banners" }, saved.Records.Select(r => r.BundleName));
		}
		finally
		{
			Directory.SetCurrentDirectory(cwd);
			Resources.Root = root;
		}
	}

	[Fact]
	public void PrjSettings_GiveTheRunningPlatformsStore()
	{
		// The running platform picks the store in the asset name: Android uses Google's, tvOS
		// Apple TV's.
		Assert.Equal("InAppProducts_android_google", PrjSettings.GetAssetNameToActivePlatform("InAppProducts"));
		Assert.True(PrjSettings.instance.activePlatformSettings.usingPush);
		Application.platform = RuntimePlatform.tvOS;
		Assert.Equal("InAppProducts_tvos_appletv", PrjSettings.GetAssetNameToActivePlatform("InAppProducts"));
		Assert.False(PrjSettings.instance.activePlatformSettings.usingPush);
		Application.platform = RuntimePlatform.LinuxPlayer;
		// A platform without its own settings gets the std store.
		Assert.Equal(CyreDorStore.std, PrjSettings.instance.activePlatformSettings.appStore);
	}
}
