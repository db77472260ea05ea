/*
 * Drives the in-app purchase controller, its views, the lock buttons, the letter parade and the
 * get-full-version flow through Messenger broadcasts and simulated taps, then checks what the
 * listeners wrote into _heard, what sits under the UI container and what the bought state reports.
 * Each test begins with NewSession, which clears listeners, points saved data at a fresh temp
 * directory and nulls the static singletons and store fields by reflection, so a purchase or store
 * connection from one test never reaches the next. Prefabs are built in code and registered under
 * the Resources paths the views load, with the language as a folder (en or ru). StartStore has to
 * follow HearPurchases and the prefab setup, because the store's first answer is broadcast while
 * it runs. The Engine collection keeps these tests from running in parallel over that shared
 * static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Common.DrawALetter;
using Assets.Scripts.Lornetra;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// In-app purchase, locked content and get-full-version on the billing stand-in, which answers
/// unpaid unless a test approves the product. The views' prefabs are the test's.
/// </summary>
[Collection("Engine")]
public class PurchaseTests
{
	/// <summary>
	/// The one product that locks, views and auto purchases ask for here; a purchase of it comes
	/// back paid only after ApprovePurchases names it.
	/// </summary>
	const string Product = "com.example.alphabet.fullcontent";
	/// <summary>
	/// The purchase-all product; PurchaseAll asks for it when the current language has no tier, and
	/// buying it or a tier also unlocks Product.
	/// </summary>
	const string AllProduct = "com.example.alphabet.all";
	/// <summary>
	/// Both the prefab's name and the name the instantiated view keeps, since the tests compare the
	/// container's first child against it.
	/// </summary>
	const string InAppView = "InAppUIViewControl";
	const string GfvView = "GetFullVersionUIView";

	/// <summary>What the controllers told, one line a message.</summary>
	readonly List<string> _heard = new List<string>();

	/// <summary>
	/// A new session: nothing bought on this device, no store connected, English, a UI container.
	/// </summary>
	static AppState NewSession()
	{
		// The host is reset first so frames, recorded events and opened URLs from the last test
		// are gone before anything else is built.
		Host.Reset();
		// Listeners from earlier tests stay in this static table otherwise and would keep writing
		// into their own lists, or answer broadcasts twice.
		Messenger.eventTable.Clear();
		// A new directory per session means nothing bought or saved before is found; a test that
		// needs a later launch keeps this path and calls only ReadSavedStateAgain.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "purchase-tests-" + Guid.NewGuid());
		// The cached settings and bought state are dropped so their next use reads from the empty
		// directory just set.
		ReadSavedStateAgain();
		// The store controller and extension provider are static; nulling them makes the next
		// IAPProxyController connect again and broadcast its first answer.
		foreach (var field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
			typeof(IAPProxyController).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// No app counts as installed, so the full-version check does not turn the purchase view
		// into the full-version one.
		SysUtilsProxy.installedApps.Clear();
		// The widget's touch-in-process flag is static and is cleared so a touch still open from
		// another test cannot carry over.
		ButtonWidget.ResetTouchInProcess();
		// Tagged MainCamera so Camera.main finds it; at z -10 looking at the origin with size 5 it
		// sees the colliders the tapped buttons carry.
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>().orthographicSize = 5f;
		camera.transform.position = new Vector3(0f, 0f, -10f);
		var app = AppState.instance;
		// Views are instantiated under this object, so its child count tells whether a view is
		// open.
		app.uiContainer = new GameObject("UIContainer");
		return app;
	}

	/// <summary>The settings and the bought state read again from their files, as on the next launch.</summary>
	static void ReadSavedStateAgain()
	{
		// Each of these keeps its loaded instance in a private static _instance; nulling it makes
		// the next instance access load from persistentDataPath again, which is how a test sees
		// what was saved to disk.
		foreach (var type in new[] { typeof(MgLocalPrefs), typeof(InAppProducts), typeof(PrjSettings) })
			type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>A prefab: an object kept inactive (not awake) until instantiated, loadable from Resources.</summary>
	static GameObject Prefab(string path)
	{
		// Kept inactive so the prefab's components never wake in the scene; copies made from it
		// are active because the prefab itself is active.
		var holder = new GameObject("Prefabs");
		holder.SetActive(false);
		// The last path segment is the name, e.g. "PREFABS/InApp/en/InAppUIViewControl" gives
		// "InAppUIViewControl".
		var prefab = new GameObject(path.Split('/').Last());
		prefab.transform.SetParent(holder.transform, false);
		Resources.Register(path, prefab);
		return prefab;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	/// <summary>The scene's purchase controller, its store connected (the store answers a frame later).</summary>
	static IAPProxyController StartStore()
	{
		var iap = new GameObject("IAP").AddComponent<IAPProxyController>();
		// Two frames: one for the controller to start and one for the store's answer, after which
		// a new user has heard "restored False " and then "ready True".
		Host.Run(2);
		return iap;
	}

	void HearPurchases()
	{
		// Each listener turns a message into one line; mg_iapActionComplete with (Purchase,
		// Product, false, "UserCancelled") becomes "Purchase <id> False UserCancelled", and an
		// empty error leaves a trailing space, as in "Purchase <id> True ".
		Messenger.AddListener<bool>("mg_iapReqProductComplete", ready => _heard.Add("ready " + ready));
		Messenger.AddListener<bool>("mg_iapShowUIView", shown => _heard.Add("shown " + shown));
		Messenger.AddListener<IAPAction, string, bool, string>("mg_iapActionComplete", (action, id, ok, error) => _heard.Add(action + " " + id + " " + ok + " " + error));
		Messenger.AddListener<bool, string, bool, string>("mg_iapIdleRestored", (restored, id, ok, error) => _heard.Add("restored " + restored + " " + id));
		// The closing listeners ignore their bool and record only the order of before-close and
		// after-close.
		Messenger.AddListener<bool>("mg_iapUIViewBeforeClose", refreshed => _heard.Add("closing"));
		Messenger.AddListener<bool>("mg_iapUIViewAfterClose", refreshed => _heard.Add("closed"));
	}

	static void AnswerGate(bool right)
	{
		// The gate must already be open; with no ParentalGateView, FindObjectOfType returns null
		// and the next line throws.
		var view = UnityEngine.Object.FindObjectOfType<ParentalGateView>();
		// The words at index 0 and 2 of the question are taken as the numbers and multiplied, so a
		// question whose words read "3", op, "4" is answered 12, or 13 when right is false.
		var question = view.question.Split(' ');
		var answer = int.Parse(question[0]) * int.Parse(question[2]);
		view.Answer(right ? answer : answer + 1);
	}

	static T Button<T>(string name, GameObject parent = null) where T : ButtonWidget
	{
		var go = new GameObject(name);
		// A parent such as the open view makes the button go with it when the view is destroyed.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		// The collider is what a tap hits; the object is active at once so the widget wakes before
		// the test touches it.
		go.AddComponent<BoxCollider>();
		return go.AddComponent<T>();
	}

	/// <summary>A letter character's prefab as the purchase view's parade and the carousel look into it.</summary>
	static void LetterPrefab(string letter)
	{
		// Rebuilds the hierarchy the parade and carousel look into: the root named by the letter,
		// a LETTER character with an FSM, a collider and the two clips, and deep under TELO a
		// contour and an inactive inner LETTER glyph.
		var root = Prefab("PREFABS/LettersCharacters/" + letter);
		var character = Child(root, "LETTER");
		character.AddComponent<PlayMakerFSM>();
		character.AddComponent<BoxCollider>();
		var animation = character.AddComponent<Animation>();
		animation.AddClip(new AnimationClip("LETTER_BEG_R", 1f), "LETTER_BEG_R");
		animation.AddClip(new AnimationClip("LETTER_SKOK", 1f), "LETTER_SKOK");
		var telo = Child(Child(Child(Child(character, "BODY_CONTROL"), "BODY"), "TELO_CONTROL"), "TELO");
		Child(telo, "LETTER_CONTOUR");
		var glyph = Child(telo, "LETTER");
		glyph.AddComponent<PlayMakerFSM>();
		// Left inactive here; the parade test checks that its copy ends with LETTER active and no
		// LETTER_CONTOUR.
		glyph.SetActive(false);
	}

	// ---- Purchase flow

	[Fact]
	public void NewUsersPurchaseComesBackUnpaidAndTheContentStaysLocked()
	{
		var app = NewSession();
		HearPurchases();
		Prefab("PREFABS/InApp/en/" + InAppView);
		StartStore();
		// A new user's store answers "not restored" with an empty product id, then ready.
		Assert.Equal(new[] { "restored False ", "ready True" }, _heard);
		_heard.Clear();

		// Asking for the product again answers ready at once, before the view is shown.
		Messenger.Broadcast("mg_iapReqProduct");
		Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", Product, app.uiContainer);
		// An empty id buys the product the open view was created for, as the heard line names
		// Product.
		Messenger.Broadcast<IAPAction, string>("mg_iapAction", IAPAction.Purchase, string.Empty);
		// The store's result comes one frame later, not during the broadcast.
		Host.Step();

		Assert.Equal(new[] { "ready True", "shown True", "Purchase " + Product + " False UserCancelled" }, _heard);
		Assert.Equal(InAppView, app.uiContainer.transform.GetChild(0).name);
		Assert.False(InAppProducts.instance.GetUnlock(Product));
		Assert.False(Alphabets.instance.IsFullContent);
	}

	[Fact]
	public void ApprovedPurchaseUnlocksAndStaysUnlockedWhenReadAgain()
	{
		var app = NewSession();
		HearPurchases();
		Prefab("PREFABS/InApp/en/" + InAppView);
		StartStore();
		// Approval comes before the purchase, so the store's answer is paid.
		StandardPurchasingModule.ApprovePurchases(Product);
		Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", Product, app.uiContainer);
		Messenger.Broadcast<IAPAction, string>("mg_iapAction", IAPAction.Purchase, string.Empty);
		Host.Step();

		Assert.Contains("Purchase " + Product + " True ", _heard);
		Assert.True(InAppProducts.instance.GetUnlock(Product));
		// Reading the state again from disk and still finding the unlock shows it was saved to the
		// session's directory, not only held in memory.
		ReadSavedStateAgain();
		Assert.True(InAppProducts.instance.GetUnlock(Product));
		Assert.True(Alphabets.instance.IsFullContent);
	}

	[Fact]
	public void PurchaseAllAsksForTheLanguagesTierElseThePurchaseAllProduct()
	{
		var app = NewSession();
		HearPurchases();
		// The Russian tier as the inspector sets it; the others stay empty.
		InAppProducts.instance.productTiersByLang[CyreDorUILang.ru] = AllProduct + ".ru";
		StartStore();
		// No view is opened here; the clear drops the store's start messages so only the two
		// purchases remain.
		_heard.Clear();

		Messenger.Broadcast<IAPAction, string>("mg_iapAction", IAPAction.PurchaseAll, string.Empty);
		Host.Step();
		app.currentLang = CyreDorUILang.ru;
		StandardPurchasingModule.ApprovePurchases(AllProduct + ".ru");
		Messenger.Broadcast<IAPAction, string>("mg_iapAction", IAPAction.PurchaseAll, string.Empty);
		Host.Step();

		Assert.Equal(new[] { "Purchase " + AllProduct + " False UserCancelled", "Purchase " + AllProduct + ".ru True " }, _heard);
		// A tier buys everything, the single products too.
		Assert.True(InAppProducts.instance.GetUnlock(Product));
		Assert.True(Alphabets.instance.IsFullContent);
	}

	[Fact]
	public void PurchaseIsRefusedForAnUnknownProductBeforeTheStoreAndWhileOneRuns()
	{
		var app = NewSession();
		HearPurchases();
		var iap = new GameObject("IAP").AddComponent<IAPProxyController>();
		// Called before the store has connected: after the two frames only the start messages are
		// heard, so this purchase produced no result.
		iap.PurchaseNCP(Product);
		Host.Run(2);
		Assert.Equal(new[] { "restored False ", "ready True" }, _heard);
		_heard.Clear();

		// An id the store does not know fails at once with the store's not-found reason.
		Messenger.Broadcast<IAPAction, string>("mg_iapAction", IAPAction.PurchasePick, "com.example.unknown");
		// Two purchases in one frame give a single result, so the second is refused while the
		// first is running.
		iap.PurchaseNCP(Product);
		iap.PurchaseNCP(Product);
		Host.Step();

		Assert.Equal(new[]
		{
			"Purchase com.example.unknown False PurchaseFailureReason: Can not purchase product, either is not found or is not available for purchase.",
			"Purchase " + Product + " False UserCancelled",
		}, _heard);
	}

	[Fact]
	public void RestoreWithNothingBoughtReportsDoneOnlyOnceTheStoreAnswers()
	{
		NewSession();
		HearPurchases();
		StartStore();
		_heard.Clear();

		// Restore reports nothing during the broadcast; its result arrives on the next frame.
		Messenger.Broadcast<IAPAction, string>("mg_iapAction", IAPAction.Restore, string.Empty);
		Assert.Empty(_heard);
		Host.Step();

		// The result has an empty product id, hence the two spaces, ok True, and "forceFlag" where
		// an error would stand.
		Assert.Equal(new[] { "Restore  True forceFlag" }, _heard);
		Assert.False(Alphabets.instance.IsFullContent);
	}

	[Fact]
	public void StoreAnswersOnStartWithWhatWasBoughtBefore()
	{
		NewSession();
		var iap = StartStore();
		// Buys AllProduct on this device before it is thrown away below.
		StandardPurchasingModule.ApprovePurchases(AllProduct);
		Messenger.Broadcast<IAPAction, string>("mg_iapAction", IAPAction.PurchaseAll, string.Empty);
		Host.Step();
		// Installed again: this device has no saved purchase, the store still has the receipt.
		UnityEngine.Object.Destroy(iap.gameObject);
		// Destroy takes effect at the end of a frame, so one step is run before the new session's
		// state is set up.
		Host.Step();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "purchase-tests-" + Guid.NewGuid());
		ReadSavedStateAgain();
		// Only the store controller is nulled, so the next controller connects to the store again.
		typeof(IAPProxyController).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// Listening starts only now, so _heard holds just the new controller's start messages.
		HearPurchases();
		Assert.False(Alphabets.instance.IsFullContent);

		StartStore();

		// The start messages read as a new user's, yet the full content unlocks, so the receipt
		// the store holds reaches the bought state while the store connects.
		Assert.Equal(new[] { "restored False ", "ready True" }, _heard);
		Assert.True(Alphabets.instance.IsFullContent);
	}

	[Fact]
	public void ClosingThePurchaseViewSendsItsEventsAndGivesBackItsMode()
	{
		var app = NewSession();
		HearPurchases();
		Prefab("PREFABS/InApp/en/" + InAppView);
		// A scene FSM that leaves Shown only on MG_IAP_CLOSE_UIVIEW, showing that the close event
		// reaches PlayMaker graphs.
		var fsm = new GameObject("SceneFsm").AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Shown");
		fsm.Fsm.AddState("Closed");
		fsm.Fsm.AddTransition("Shown", "MG_IAP_CLOSE_UIVIEW", "Closed");
		StartStore();
		_heard.Clear();

		Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", Product, app.uiContainer);
		// A second create while a view is shown is refused and heard as "shown False".
		Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", Product, app.uiContainer);
		Assert.Equal(CyreDorUIViewMode.InAppView, app.uiViewMode);
		Messenger.Broadcast("mg_iapCloseUIView", true);
		// A second close while the first is running adds nothing: one before-close broadcast, and
		// after 0.6 s one closing, one closed and one close event.
		Messenger.Broadcast("mg_iapCloseUIView", true);
		Assert.Equal(new[] { "MG_IAP_BEFORE_CLOSE_UIVIEW" }, PlayMakerFSM.Broadcasts);
		Host.RunSeconds(0.6f);

		Assert.Equal(new[] { "shown True", "shown False", "closing", "closed" }, _heard);
		Assert.Equal(new[] { "MG_IAP_BEFORE_CLOSE_UIVIEW", "MG_IAP_CLOSE_UIVIEW" }, PlayMakerFSM.Broadcasts);
		Assert.Equal("Closed", fsm.ActiveStateName);
		Assert.Equal(CyreDorUIViewMode.none, app.uiViewMode);
		Assert.Equal(0, app.uiContainer.transform.childCount);
	}

	[Fact]
	public void FreeAppWithTheFullVersionInstalledShowsThatInsteadOfThePurchaseView()
	{
		var app = NewSession();
		HearPurchases();
		Prefab("PREFABS/InApp/en/" + InAppView);
		var fvt = new List<FVTAction>();
		Messenger.AddListener<FVTAction>("mg_fvtAction", action => fvt.Add(action));
		// The full version's URL counts as installed, so creating the purchase view asks for the
		// full-version view instead, reports shown False and puts nothing in the container.
		SysUtilsProxy.installedApps.Add(AppSettings.instance.appInfo.GetFullVersionAppUrl());
		StartStore();
		_heard.Clear();

		Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", Product, app.uiContainer);

		Assert.Equal(new[] { FVTAction.CreateUIView }, fvt);
		Assert.Equal(new[] { "shown False" }, _heard);
		Assert.Equal(0, app.uiContainer.transform.childCount);
		// The installed list is static, so it is emptied again at the end.
		SysUtilsProxy.installedApps.Clear();
	}

	// ---- The purchase view's parts

	/// <summary>The purchase view with an auto purchase of the product.</summary>
	static void AutoPurchaseView()
	{
		var view = Prefab("PREFABS/InApp/en/" + InAppView);
		// With this child the view starts the purchase of productId by itself once shown; the lock
		// tests never send mg_iapAction.
		var auto = Child(view, "AutoPurchase").AddComponent<IAPUIAutoPurchase>();
		auto.productId = Product;
	}

	/// <summary>A tap on the product's lock behind the parental gate, the gate answered.</summary>
	static void TapLockThroughTheGate()
	{
		var button = Button<IAPUILockButton>("Lock");
		button.productId = Product;
		button.widgetSettings.parentalGate = true;
		// The tap opens the gate, which takes until the 0.2 s run to appear; only the right answer
		// lets the lock open the purchase view.
		Host.Tap(button.gameObject);
		Host.RunSeconds(0.2f);
		AnswerGate(true);
	}

	[Fact]
	public void LockOpensTheAutoPurchaseViewWhichComesBackUnpaidClosesAndLeavesTheContentLocked()
	{
		var app = NewSession();
		HearPurchases();
		AutoPurchaseView();
		StartStore();
		_heard.Clear();

		TapLockThroughTheGate();
		// Two seconds cover the view opening, the auto purchase's result and the close.
		Host.RunSeconds(2f);

		// Even unpaid, the auto purchase view closes itself after the result.
		Assert.Equal(new[] { "shown True", "Purchase " + Product + " False UserCancelled", "closing", "closed" }, _heard);
		Assert.Equal(0, app.uiContainer.transform.childCount);
		Assert.False(InAppProducts.instance.GetUnlock(Product));
		Assert.False(Alphabets.instance.IsFullContent);
	}

	[Fact]
	public void LockOpensTheAutoPurchaseViewWhichBuysWhenApprovedSendsTheAnalyticsAndCloses()
	{
		var app = NewSession();
		HearPurchases();
		AutoPurchaseView();
		// The in-app timer exists before the purchase so it can send the InApp_Buy_ event when the
		// product unlocks.
		Assert.NotNull(Caltavel_InAppTimer.instance);
		StartStore();
		StandardPurchasingModule.ApprovePurchases(Product);
		_heard.Clear();

		TapLockThroughTheGate();
		Host.RunSeconds(2f);

		Assert.Equal(new[] { "shown True", "Purchase " + Product + " True ", "closing", "closed" }, _heard);
		Assert.Equal(0, app.uiContainer.transform.childCount);
		Assert.True(Alphabets.instance.IsFullContent);
		// Exactly one InApp_Buy_ event is sent, named for English.
		Assert.Equal("InApp_Buy_enFirstDay", Analytics.Events.Single(e => e.name.StartsWith("InApp_Buy_")).name);
	}

	[Fact]
	public void AutoPurchaseOfABoughtProductOnlyClosesTheView()
	{
		var app = NewSession();
		HearPurchases();
		AutoPurchaseView();
		// Marked bought before the store starts, so the auto purchase has nothing to buy.
		InAppProducts.instance.UpdateBoughtProduct(Product);
		StartStore();
		_heard.Clear();

		Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", Product, app.uiContainer);
		// Nothing but the show is heard for 2.9 s; the close comes between 2.9 and 3.6 s after the
		// view opened, without any purchase.
		Host.RunSeconds(2.9f);
		Assert.Equal(new[] { "shown True" }, _heard);
		Host.RunSeconds(0.7f);

		Assert.Equal(new[] { "shown True", "closing", "closed" }, _heard);
	}

	[Fact]
	public void LetterParadeFillsItsContainersAndRecyclesTheLeftmost()
	{
		NewSession();
		var alp = Alphabets.instance;
		// getLetter is 1-based, so letters 1 to AlphabetLength each get a prefab.
		for (int i = 1; i <= alp.AlphabetLength; i++)
			LetterPrefab(alp.getLetter(i));
		var parade = new GameObject("Parade");
		var containers = Enumerable.Range(0, 3).Select(i => Child(parade, "Container" + i)).ToList();
		// At x -500 the first container is not yet far enough left to be recycled.
		containers[0].transform.localPosition = new Vector3(-500f, 0f, 0f);
		parade.AddComponent<InAppCharactersLoop>().containers = new List<GameObject>(containers);
		// One frame fills the three containers in order with letters 1, 2 and 3.
		Host.Step();
		var first = containers[0].transform.GetChild(0).gameObject;
		Assert.Equal(new[] { alp.getLetter(1), alp.getLetter(2), alp.getLetter(3) }, containers.Select(c => c.transform.GetChild(0).name));
		// Copies are moved to layer 8, get their glyph shown and contour removed, and start their
		// animation.
		Assert.Equal(8, first.layer);
		Assert.True(first.FindChild("LETTER").activeSelf);
		Assert.Null(first.FindChild("LETTER_CONTOUR"));
		Assert.True(first.GetComponent<Animation>().isPlaying);

		// At x -1000 the leftmost container passes the recycle point, which lies between -500 and
		// -1000.
		containers[0].transform.localPosition = new Vector3(-1000f, 0f, 0f);
		Host.Run(2);

		Assert.Equal(alp.getLetter(4), containers[0].transform.GetChild(0).name);
		Assert.Equal(1, containers[0].transform.childCount);
		// A destroyed Unity object compares false, so the old copy is gone and letter 4, the one
		// after the last filled, took its place as the container's only child.
		Assert.False(first);
	}

	[Fact]
	public void LetterParadeWrapsPastTheLastLetter()
	{
		NewSession();
		var alp = Alphabets.instance;
		for (int i = 1; i <= alp.AlphabetLength; i++)
			LetterPrefab(alp.getLetter(i));
		var parade = new GameObject("Parade");
		// As many containers as letters, so the first recycle has to wrap from the last letter
		// back to letter 1.
		var containers = Enumerable.Range(0, alp.AlphabetLength).Select(i => Child(parade, "Container" + i)).ToList();
		parade.AddComponent<InAppCharactersLoop>().containers = new List<GameObject>(containers);
		Host.Step();

		containers[0].transform.localPosition = new Vector3(-1000f, 0f, 0f);
		Host.Run(2);

		Assert.Equal(alp.getLetter(1), containers[0].transform.GetChild(0).name);
	}

	[Fact]
	public void PurchaseViewFollowsTheInterfaceAndFitsTheScreen()
	{
		NewSession();
		var inter = new GameObject("Interface");
		var maskCamera = new GameObject("MaskCamera").AddComponent<Camera>();
		// The component makes itself a child of the object named Interface and sets its own scale
		// and the mask camera.
		var narrow = new GameObject("InAppNarrow").AddComponent<ChangeInAppPos>();
		Host.Step();
		Assert.Same(inter.transform, narrow.transform.parent);
		Assert.Equal(new Vector3(0.5f, 0.5f, 0.1f), narrow.transform.localScale);
		Assert.Equal(350f, maskCamera.orthographicSize);
		// At the default screen the scale is 0.5, the mask camera's size 350 and its position
		// (-26, 36, -10000).
		Assert.Equal(new Vector3(-26f, 36f, -10000f), maskCamera.transform.localPosition);

		Screen.width = 1920;
		Screen.height = 1080;
		UnityEngine.Object.Destroy(narrow.gameObject);
		// After the screen is set to 1920 x 1080, a second component gets scale 0.7, position (0,
		// 0, -9900) and camera size 450.
		var wide = new GameObject("InAppWide").AddComponent<ChangeInAppPos>();
		Host.Step();

		Assert.Equal(new Vector3(0.7f, 0.7f, 0.1f), wide.transform.localScale);
		Assert.Equal(new Vector3(0f, 0f, -9900f), wide.transform.localPosition);
		Assert.Equal(450f, maskCamera.orthographicSize);
	}

	// ---- What reads the bought state

	[Fact]
	public void DebugTextShowsTheBoughtStateAcrossScenes()
	{
		NewSession();
		var debug = new GameObject("Debug");
		var text = debug.AddComponent<UnityEngine.UI.Text>();
		// The widget writes "Is product bought: " with the bought flag into the given text.
		debug.AddComponent<CheckIgnoreWidget>().textForBool = text;
		Host.Step();
		Assert.StartsWith("Is product bought: False", text.text);

		InAppProducts.instance.UpdateBoughtProduct(AllProduct);
		// Loading another level does not destroy the object, and the text follows the bought state
		// set before the load.
		Application.LoadLevel(1);
		Host.Run(2);

		Assert.True(debug);
		Assert.StartsWith("Is product bought: True", text.text);
	}

	[Fact]
	public void PlayTimeBeforeThePurchaseIsCountedAndSentOnUnlock()
	{
		NewSession();
		// With OneCharMode at 1 the letters-mode time is counted alongside the time to the first
		// purchase.
		PlayerPrefs.SetInt("OneCharMode", 1);
		Assert.NotNull(Caltavel_InAppTimer.instance);

		Host.RunSeconds(3.5f);
		// Counted in whole seconds: after 3.5 s both counters hold 3.
		Assert.Equal(3, PlayerPrefs.GetInt("TimeToFirstPurchase"));
		Assert.Equal(3, PlayerPrefs.GetInt("LettersModeTime"));
		// An unlock sends one event whose values are ranges: 3 s falls in "0-3 hour", "0-10
		// minutes" and "0-2 min".
		Messenger.Broadcast<string, GameObject>("mg_iapUnlockProductComplete", Product, null);

		var sent = Analytics.Events.Single();
		Assert.Equal("InApp_Buy_enFirstDay", sent.name);
		Assert.Equal("0-3 hour", sent.data["TimeInAppAll"]);
		Assert.Equal("0-10 minutes", sent.data["TimePlayedAll"]);
		Assert.Equal("0-2 min", sent.data["LetterModeTime"]);
	}

	[Fact]
	public void LockOpensThePurchaseViewOfItsLanguageUntilTheContentIsBought()
	{
		var app = NewSession();
		HearPurchases();
		Prefab("PREFABS/InApp/ru/" + InAppView);
		app.currentLang = CyreDorUILang.ru;
		StartStore();
		var locks = new[] { "Lock_en", "Lock_ru" }.Select(name =>
		{
			var button = Button<IAPUILockButton>(name);
			// Lock_ru guards Product and Lock_en guards AllProduct.
			button.productId = name == "Lock_ru" ? Product : AllProduct;
			return button.gameObject;
		}).ToArray();
		var container = new GameObject("Locks");
		// Created inactive so the lock objects are assigned before the container wakes and reads
		// them.
		container.SetActive(false);
		container.AddComponent<LockObjectContainer>().lockObjects = locks;
		container.SetActive(true);
		_heard.Clear();

		// IsLanguageLocked answers false while Product is unbought and true once it is bought.
		Assert.False(LockContentLogic.instance.IsLanguageLocked(Product));
		Host.Step();
		// One frame after the container starts, the Russian view opens, the only prefab
		// registered, matching the current language.
		Assert.Equal(new[] { "shown True" }, _heard);
		Assert.Equal(InAppView, app.uiContainer.transform.GetChild(0).name);

		StandardPurchasingModule.ApprovePurchases(Product);
		Messenger.Broadcast<IAPAction, string>("mg_iapAction", IAPAction.Purchase, string.Empty);
		Host.Step();
		Assert.Equal("Purchase " + Product + " True ", _heard.Last());
		Messenger.Broadcast("mg_iapCloseUIView", true);
		Host.RunSeconds(0.6f);
		_heard.Clear();

		// Once bought, a frame passes and no view opens.
		Assert.True(LockContentLogic.instance.IsLanguageLocked(Product));
		Host.Step();
		Assert.Empty(_heard);
	}

	[Fact]
	public void BoughtContentReachesTheFullFlagAndTakesTheCarouselsLocksAway()
	{
		NewSession();
		var alp = Alphabets.instance;
		// Cards are indexed from 1 like the letters, each with a prefab named by the character's
		// right name.
		var cards = alp.GetCharactersByCurrentLanguage();
		for (int i = 1; i <= alp.AlphabetLength; i++)
		{
			LetterPrefab(alp.getLetter(i));
			Prefab("PREFABS/StartScreen/Cards/" + alp.GetRightNameOfCharacter(cards[i]));
		}
		// The English lock prefab is there to be placed; since AllProduct is bought, the carousel
		// must place none.
		Prefab("PREFABS/StartScreen/Locks/LockContent_en");
		InAppProducts.instance.UpdateBoughtProduct(AllProduct);

		var karusel = new GameObject("Karusel");
		for (int i = 1; i <= 4; i++)
		{
			Child(Child(karusel, "PODSTAVKA_" + i), "LetterControl");
			Child(Child(karusel, "PODVESKA_" + i + "_CONTROL"), "TABLICHKA_CONTROL");
		}
		var fsm = karusel.AddComponent<PlayMakerFSM>();
		var vars = fsm.FsmVariables;
		vars.GetFsmGameObject("tablichka").Value = Prefab("PREFABS/Tablichka");
		vars.GetFsmInt("needNum").Value = 1;
		// The Flag state writes the full-version flag into isItFullVer, and FINISHED takes the
		// graph to Karusel, which reads that same variable.
		fsm.Fsm.AddState("Flag", new GetFullLiteFlag { storeValue = vars.GetFsmBool("isItFullVer") });
		fsm.Fsm.AddState("Karusel", new Screen_KaruselLettersControl
		{
			gameObject = new FsmOwnerDefault(),
			tablichkiParent = vars.GetFsmGameObject("tablichka"),
			SizeItem = 300f,
			isItFullVer = vars.GetFsmBool("isItFullVer"),
			needNum = vars.GetFsmInt("needNum"),
		});
		fsm.Fsm.AddTransition("Flag", "FINISHED", "Karusel");
		Host.Step();

		Assert.Equal("Karusel", fsm.ActiveStateName);
		Assert.True(vars.GetFsmBool("isItFullVer").Value);
		// Every one of the four LetterControl objects holds exactly one filled child.
		Assert.Equal(4, karusel.GetComponentsInChildren<Transform>().Count(t => t.name == "LetterControl" && t.childCount == 1));
		Assert.DoesNotContain(karusel.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("LockContent"));
	}

	// ---- Get full version

	/// <summary>The scene's full-version controller and a button opening its view, from the main menu.</summary>
	static OpenUIView GfvScene()
	{
		new GameObject("GFV").AddComponent<GFVController>();
		Child(Prefab("PREFABS/GetFullVersion/en/" + GfvView), "Buy");
		var open = Button<OpenUIView>("MainMenu");
		// This mode makes the button open the full-version view rather than the purchase view.
		open.modeUIView = CyreDorUIViewMode.BuyFullVersionView;
		return open;
	}

	[Fact]
	public void GetFullVersionOpensTheStorePageThroughTheParentalGate()
	{
		var app = NewSession();
		var open = GfvScene();
		var shown = new List<bool>();
		Messenger.AddListener<bool>("mg_gfvShowUIView", ok => shown.Add(ok));
		Host.Tap(open.gameObject);
		Host.RunSeconds(0.2f);
		Assert.Equal(new[] { true }, shown);
		var view = app.uiContainer.transform.GetChild(0).gameObject;
		Assert.Equal(GfvView, view.name);
		Assert.Equal(CyreDorUIViewMode.BuyFullVersionView, app.uiViewMode);
		// The controller remembers which button opened the view; its name later goes into the
		// analytics event name.
		Assert.Same(open.gameObject, GFVController.instance.senderEvent);

		// The button is added to the view's own Buy child, so it goes when the view is destroyed.
		var buy = view.FindChild("Buy").AddComponent<GetFullVersionButton>();
		buy.widgetSettings.parentalGate = true;
		buy.broadcastDoTouchPMEvent = true;
		buy.Touch();
		Host.RunSeconds(0.2f);
		// No store page opens before the gate is answered.
		Assert.Empty(Host.OpenedUrls);
		AnswerGate(true);
		Host.RunSeconds(0.6f);

		Assert.Equal(new[] { "market://details?id=com.example.alphabet.full" }, Host.OpenedUrls);
		// The event is named for the sender, "MainMenu", and records the touch and then the
		// opening of the store.
		Assert.Equal(new[] { "touch", "open" }, Analytics.Events.Where(e => e.name == "GetFullVersionButton-MainMenu").Select(e => e.data["action"]));
		Assert.Equal(new[] { "MG_GFV_BEFORE_CLOSE_UIVIEW", "MG_GFV_BUTTON_DO_TOUCH", "MG_GFV_CLOSE_UIVIEW" }, PlayMakerFSM.Broadcasts);
		Assert.False(view);
		Assert.Equal(CyreDorUIViewMode.none, app.uiViewMode);
		// On close the sender is cleared, so a later open names its own sender.
		Assert.Null(GFVController.instance.senderEvent);
	}

	[Fact]
	public void GetFullVersionButtonStopsAtAWrongAnswerOrAnInstalledFullVersion()
	{
		NewSession();
		var buy = Button<GetFullVersionButton>("Buy");
		buy.widgetSettings.parentalGate = true;
		buy.Touch();
		Host.RunSeconds(0.2f);
		// A wrong answer opens nothing; only the touch event is sent.
		AnswerGate(false);
		Host.Step();
		Assert.Empty(Host.OpenedUrls);
		Assert.Equal(new[] { "touch" }, Analytics.Events.Select(e => e.data["action"]));

		var fvt = new List<FVTAction>();
		Messenger.AddListener<FVTAction>("mg_fvtAction", action => fvt.Add(action));
		SysUtilsProxy.installedApps.Add(AppSettings.instance.appInfo.GetFullVersionAppUrl());
		// With the full version installed, the touch asks for the full-version view, shows no gate
		// and sends no analytics event.
		buy.Touch();
		Host.RunSeconds(0.2f);

		Assert.Equal(new[] { FVTAction.CreateUIView }, fvt);
		Assert.False(AppState.instance.isShowParentalGate);
		Assert.Single(Analytics.Events);
		SysUtilsProxy.installedApps.Clear();
	}

	[Fact]
	public void GetFullVersionButtonOpensTheInstalledFullVersion()
	{
		NewSession();
		new GameObject("GFV").AddComponent<GFVController>();
		var buy = Button<GetFullVersionButton>("Buy");
		// Installed and without a gate, a tap opens the full version's own URL at once.
		SysUtilsProxy.installedApps.Add("com.example.alphabet.full://");

		Host.Tap(buy.gameObject);

		Assert.Equal(new[] { "com.example.alphabet.full://" }, Host.OpenedUrls);
		SysUtilsProxy.installedApps.Clear();
	}

	[Fact]
	public void GetFullVersionEventNamesTheSenderAsAnalyticsTakesIt()
	{
		var app = NewSession();
		var open = GfvScene();
		open.name = new string('M', 120);
		Host.Tap(open.gameObject);
		Host.RunSeconds(0.2f);

		var buy = Button<GetFullVersionButton>("Buy", app.uiContainer.transform.GetChild(0).gameObject);
		buy.Touch();
		Host.RunSeconds(0.2f);

		// The sender's 120-character name is cut to 100 characters in the event name.
		Assert.Equal("GetFullVersionButton-" + new string('M', 100), Analytics.Events[0].name);
	}

	[Fact]
	public void CloseViewClosesOnTapOrBackKeyButNotUnderTheParentalGate()
	{
		var app = NewSession();
		var open = GfvScene();
		var afterClose = 0;
		Messenger.AddListener("mg_gfvAfterCloseUIView", () => afterClose++);
		Host.Tap(open.gameObject);
		Host.RunSeconds(0.2f);
		var close = Button<GFVCloseView>("Close", app.uiContainer.transform.GetChild(0).gameObject);
		close.Touch();
		Host.RunSeconds(0.2f);
		// The second touch comes while the view is already closing and is ignored, so one
		// after-close and one close event.
		close.Touch();
		Host.RunSeconds(0.6f);
		Assert.Equal(1, afterClose);
		Assert.Equal(new[] { "close" }, Analytics.Events.Select(e => e.data["action"]));
		Assert.Equal(0, app.uiContainer.transform.childCount);

		Host.Tap(open.gameObject);
		Host.RunSeconds(0.2f);
		var back = Button<GFVCloseView>("Back", app.uiContainer.transform.GetChild(0).gameObject);
		// A gate with an empty callback is opened over the view.
		app.parentalGateSvc.CreateUIView(p => { });
		// The back key dismisses the gate only.
		Host.Key(KeyCode.Escape);
		Host.RunSeconds(0.8f);
		Assert.Equal(1, afterClose);
		Assert.False(app.isShowParentalGate);
		// With the gate gone, the next back key closes the view itself.
		Host.Key(KeyCode.Escape);
		Host.RunSeconds(0.8f);

		Assert.Equal(2, afterClose);
		Assert.False(back);
		Assert.Equal(CyreDorUIViewMode.none, app.uiViewMode);
	}
}
