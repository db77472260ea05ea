/*
 * Runs the boot flow and the remote settings loader against the simulated engine and a
 * LocalServer, whose replies come from the replaceable _answer delegate. xUnit builds a new
 * instance for each test, so the constructor first clears the shared static state: the message
 * table, the content-pack state, the loader's loading flag and the data folder. The server handler
 * numbers requests from 1 with Interlocked.Increment. This lets a test script a different reply
 * for each attempt and check the attempt count in _requests afterwards. Dispose stops the server
 * after each test.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The start: the boot scene runs to the main scene; the remote settings loader retries and fails over.</summary>
[Collection("Engine")]
public class BootTests : IDisposable
{
	readonly LocalServer _server;
	/// <summary>
	/// Counts the attempts seen so far; the server handler increments it atomically and the tests
	/// read it afterwards.
	/// </summary>
	int _requests;
	/// <summary>
	/// Every request gets a 404 with an empty body unless a test replaces this, and the argument is
	/// the 1-based request number.
	/// </summary>
	Func<int, (int status, string body)> _answer = n => (404, "");

	public BootTests()
	{
		Host.Reset();
		Host.EchoLog = false;
		Messenger.eventTable.Clear();
		// None makes LoadScene poll the content-pack state instead of loading at once; the Ready
		// test sets it before building the scene.
		CPStateController.updateState = DLCLoader.LoadingState.None;
		// A new folder for each test, so ContainerForFreeContent files written by one test are
		// never read by another.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "boot-tests-" + Guid.NewGuid());
		// The loader keeps its "loading" flag for the whole run.
		typeof(RZ_RateLoader).GetField("__isLoading", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		_server = new LocalServer(url =>
		{
			var (status, body) = _answer(Interlocked.Increment(ref _requests));
			return (status, Encoding.UTF8.GetBytes(body));
		}, "promo.example", "YOUR_STORAGE_ACCOUNT.blob.core.windows.net");
	}

	public void Dispose() => _server.Dispose();

	static bool RunUntil(Func<bool> condition, float seconds) => LocalServer.RunUntil(condition, seconds, 2);

	/// <summary>
	/// The loader's object is looked up by name, and its disappearance is how the tests tell that
	/// loading has ended.
	/// </summary>
	static GameObject LoaderObject => GameObject.Find("_auto_RZ_RateLoader");

	[Fact]
	public void BootScene_IntroEnds_ThenTheMainSceneIsLoadedWithinTheWait()
	{
		var mainIndex = AppSettings.instance.scene.mainIndex;
		// The main scene's factory makes only an object named MainScene, and finding that object
		// is what proves the load happened.
		Host.RegisterScene(mainIndex, () => new GameObject("MainScene"));
		var logo = new GameObject("Logo");
		logo.SetActive(false);
		var intro = logo.AddComponent<Animation>();
		intro.clip = new AnimationClip("Intro", 2f);
		logo.AddComponent<LoadScene>();
		logo.SetActive(true);

		Assert.True(intro.isPlaying);
		Assert.True(RunUntil(() => !intro.isPlaying, 3));
		var introEnd = Time.time;
		// The 2 s clip ends within 2 to 2.1 s of simulated time.
		Assert.InRange(introEnd, 2f, 2.1f);
		// 0.2 + 10 × 0.5 = 5.2 s is the lower bound checked next, and 5.5 s allows for frame
		// steps.
		Assert.True(RunUntil(() => Application.loadedLevel == mainIndex, 10));
		// 0.2 s, then at most ten polls of the content-pack state 0.5 s apart.
		Assert.InRange(Time.time - introEnd, 5.2f, 5.5f);
		Assert.NotNull(GameObject.Find("MainScene"));
		// The Logo does not survive the switch to the main scene.
		Assert.Null(GameObject.Find("Logo"));
	}

	[Fact]
	public void BootScene_AsTheStartBuildsIt_AsksForTheBannerStateOncePlayStarts_AndSendsTheSisterAppTags()
	{
		Program.BuildBootScene();
		Host.Step();
		Assert.NotNull(GameObject.Find("promo_config_downloader"));
		// Waits up to 90 simulated seconds for more than one tag to have been sent.
		Assert.True(Host.RunUntil(() => OneSignal.Tags.Count > 1, 90));
		Assert.Equal("free", OneSignal.Tags["appType"]);
		Assert.Equal("0", OneSignal.Tags["beldero-boxes-abc"]);
		Assert.Equal("0", OneSignal.Tags["beldero-draw-abc"]);
	}

	[Fact]
	public void BootScene_ContentPackReady_LoadsWithoutPolling()
	{
		CPStateController.updateState = DLCLoader.LoadingState.Ready;
		var logo = new GameObject("Logo");
		logo.AddComponent<Animation>();
		logo.AddComponent<LoadScene>();
		Assert.True(RunUntil(() => Host.LoadedScenes.Contains(AppSettings.instance.scene.mainIndex), 2));
		// With the pack already Ready, the load comes about 0.2 s in, with no 0.5 s polls.
		Assert.InRange(Time.time, 0.2f, 0.4f);
	}

	[Fact]
	public void RemoteSettings_FailedAnswerIsRetried_ThenSaved()
	{
		// Attempt 1 fails with status 500, attempt 2 succeeds with a body that is not JSON, and
		// attempt 3 carries the settings, so both failures must lead to a retry.
		_answer = n => n == 1 ? (500, "") : n == 2 ? (200, "{not json") : (200, "{\"Free_en\":11,\"CrossAtAll\":false}");
		new GameObject("Remote").AddComponent<RZ_RateWindowRemoteController>();
		// Before any reply arrives, the default of 7 is already in PlayerPrefs.
		Assert.Equal(7, PlayerPrefs.GetInt("Free_en"));

		Assert.True(RunUntil(() => PlayerPrefs.GetInt("Free_en") == 11, 60));
		// Exactly three requests are made, because the valid reply stops the retries.
		Assert.Equal(3, _requests);
		// The JSON false is stored as the int 0.
		Assert.Equal(0, PlayerPrefs.GetInt("CrossAtAll"));
		// The free count is also written to the saved file, not only to PlayerPrefs.
		Assert.Equal(11, ContainerForFreeContent.LoadFromFile().en);
		Assert.True(RunUntil(() => LoaderObject == null, 2));
	}

	[Fact]
	public void RemoteSettings_AlwaysFailing_GivesUpAfterFiveTries_KeepingDefaults()
	{
		_answer = n => (503, "");
		new GameObject("Remote").AddComponent<RZ_RateWindowRemoteController>();
		Assert.True(RunUntil(() => LoaderObject == null, 120));
		// After five attempts the loader gives up and removes its object.
		Assert.Equal(5, _requests);
		Assert.Equal(7, PlayerPrefs.GetInt("Free_en"));
		Assert.Equal(1, PlayerPrefs.GetInt("CrossAtAll"));
		Assert.False(PlayerPrefs.HasKey("RandomWindow"));
		// No reply was saved, so LoadFromFile finds no file and gives null.
		Assert.Null(ContainerForFreeContent.LoadFromFile());
	}
}
