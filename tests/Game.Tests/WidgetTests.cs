/*
 * Drives the widgets through the engine's frame loop: each test resets Host, usually adds an
 * orthographic main camera, places targets with box colliders along the x axis, then injects taps
 * or pointer events and advances simulated time. Assertions read shared static and singleton state
 * such as ButtonWidget.countTouchInProcess and AppState.instance, so each test sets the state it
 * relies on before acting. Tests that add a Messenger listener or push notification data remove it
 * in a finally block, so a failed assertion does not carry it into later tests.
 */
using System.Collections.Generic;
using Alvevan.Effects;
using Assets.Scripts.Common.DrawALetter;
using UnityEngine;
using Xunit;

/// <summary>
/// Buttons, the carousel scroll, multitouch input and the screen fader, run through the engine's
/// frame loop: taps are injected with Host and reach the objects through InputMT.
/// </summary>
[Collection("Engine")]
public class WidgetTests
{
	/// <summary>Counts the multitouch messages an object gets.</summary>
	class TouchRecorder : MonoBehaviour
	{
		/// <summary>
		/// InputMT sends these messages; the test never calls the handlers. downs counts presses,
		/// and taps counts a press and release on the same object.
		/// </summary>
		public int downs, taps;
		void OnMouseDownMT() { downs++; }
		void OnMouseUpAsButtonMT() { taps++; }
	}

	/// <summary>A button that counts the touches it runs.</summary>
	class CountingButton : ButtonWidget
	{
		public int touches;
		/// <summary>
		/// Counting here shows when the button's action runs, which the first test expects only
		/// after the touch effect ends.
		/// </summary>
		protected override void DoTouch() { touches++; }
	}

	/// <summary>Answers the open parental gate view, rightly or not.</summary>
	static void AnswerGate(bool right)
	{
		// Expects exactly one open gate view; FindObjectOfType returns null when there is none,
		// and the next line would then throw.
		var view = Object.FindObjectOfType<ParentalGateView>();
		var question = view.question.Split(' ');
		// The question is read as space-separated tokens with numbers at positions 0 and 2, and
		// the answer is their product: "3 x 4" gives 12, so the wrong answer sent is 13.
		var answer = int.Parse(question[0]) * int.Parse(question[2]);
		view.Answer(right ? answer : answer + 1);
	}

	static void CreateCamera()
	{
		// Taps aimed by world position need Camera.main, which finds the camera by this tag; z of
		// -10 keeps targets at z 0 in front of it.
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>().orthographicSize = 5f;
		camera.transform.position = new Vector3(0f, 0f, -10f);
	}

	static GameObject CreateTarget(string name, float x)
	{
		var target = new GameObject(name);
		target.transform.position = new Vector3(x, 0f, 0f);
		// The collider gives a tap something to hit, and the widget is added to the same object.
		target.AddComponent<BoxCollider>();
		return target;
	}

	[Fact]
	public void TapRunsDoTouchAfterTheTouchEffect()
	{
		Host.Reset();
		CreateCamera();
		// As a scene start does: a touch cut off by an earlier reset never ended.
		ButtonWidget.ResetTouchInProcess();
		var button = CreateTarget("Button", 0f).AddComponent<CountingButton>();

		Host.Tap(button.gameObject);
		// One step after the tap the touch is still in progress: the button has shrunk and DoTouch
		// has not run yet.
		Host.Step();
		Assert.Equal(1, ButtonWidget.countTouchInProcess);
		Assert.Equal(0, button.touches);
		Assert.True(button.transform.localScale.x < 1f);

		// 0.2 s lets the effect finish; the counter returns to zero, DoTouch runs once and the
		// scale is back to one.
		Host.RunSeconds(0.2f);
		Assert.Equal(0, ButtonWidget.countTouchInProcess);
		Assert.Equal(1, button.touches);
		Assert.Equal(Vector3.one, button.transform.localScale);

		// A tap beside the button is not one.
		Host.Tap(Camera.main.WorldToScreenPoint(new Vector3(3f, 0f, 0f)));
		Host.RunSeconds(0.2f);
		Assert.Equal(1, button.touches);
	}

	[Fact]
	public void TapIsRefusedWhileWidgetsAreLockedOrTheButtonCannotExecute()
	{
		Host.Reset();
		CreateCamera();
		ButtonWidget.ResetTouchInProcess();
		var button = CreateTarget("Button", 0f).AddComponent<CountingButton>();
		var appState = AppState.instance;
		// While widgets are locked, a tap must not run DoTouch or leave a touch counted as in
		// progress.
		appState.lockWidgets = true;
		Host.Tap(button.gameObject);
		Host.RunSeconds(0.2f);
		Assert.Equal(0, button.touches);
		Assert.Equal(0, ButtonWidget.countTouchInProcess);

		appState.lockWidgets = false;
		// canExecute is checked per button, apart from the global lock.
		button.widgetSettings.canExecute = false;
		Host.Tap(button.gameObject);
		Host.RunSeconds(0.2f);
		Assert.Equal(0, button.touches);

		button.widgetSettings.canExecute = true;
		Host.Tap(button.gameObject);
		Host.RunSeconds(0.2f);
		Assert.Equal(1, button.touches);
	}

	[Fact]
	public void GatedTapOpensThePurchaseViewOnlyAfterTheRightAnswer()
	{
		Host.Reset();
		CreateCamera();
		var appState = AppState.instance;
		var requested = new List<string>();
		// Records each product id sent with the create-view message, so the test can see whether
		// the purchase view was requested.
		Callback<string, GameObject> onCreate = (productId, parent) => requested.Add(productId);
		Messenger.AddListener("mg_iapCreateUIView", onCreate);
		try
		{
			var button = CreateTarget("Lock", 0f).AddComponent<IAPUILockButton>();
			button.productId = "alphabet.full";
			button.widgetSettings.parentalGate = true;

			Host.Tap(button.gameObject);
			Host.RunSeconds(0.2f);
			Assert.True(appState.isShowParentalGate);
			Assert.Empty(requested);
			// A wrong answer closes the gate without sending the request.
			AnswerGate(false);
			Assert.False(appState.isShowParentalGate);
			Assert.Empty(requested);

			Host.Step();
			Host.Tap(button.gameObject);
			Host.RunSeconds(0.2f);
			Assert.True(appState.isShowParentalGate);
			Assert.Empty(requested);
			// Only the right answer sends the message, once, with the button's product id.
			AnswerGate(true);
			Assert.Equal(new[] { "alphabet.full" }, requested);
		}
		finally
		{
			Messenger.RemoveListener("mg_iapCreateUIView", onCreate);
		}
	}

	[Fact]
	public void OpenUIViewOpensItsViewUntilTheCloseMessage()
	{
		Host.Reset();
		CreateCamera();
		var appState = AppState.instance;
		appState.uiViewMode = 0;
		appState.uiContainer = new GameObject("UIContainer");
		var prefab = new GameObject("SettingsView");
		prefab.transform.localScale = new Vector3(2f, 2f, 1f);
		var button = CreateTarget("Settings", 0f).AddComponent<OpenUIView>();
		button.prefabUIView = prefab;
		button.modeUIView = CyreDorUIViewMode.SettingsView;
		// The view is expected at scale 1, which matches prefab scale 2 times scaleUIView 0.5 on
		// each axis.
		button.scaleUIView = new Vector3(0.5f, 0.5f, 1f);

		Host.Tap(button.gameObject);
		Host.RunSeconds(0.2f);
		Assert.Equal(CyreDorUIViewMode.SettingsView, appState.uiViewMode);
		var view = appState.uiContainer.transform.GetChild(0);
		Assert.Equal("SettingsView", view.name);
		Assert.Equal(new Vector3(1f, 1f, 1f), view.localScale);

		// Another view's close leaves it; its own closes it.
		Messenger.Broadcast("CyreDorUIViewEvent.CloseUIView", CyreDorUIViewMode.CrossPromotionView);
		Assert.True(appState.isShowUIView);
		Messenger.Broadcast("CyreDorUIViewEvent.CloseUIView", CyreDorUIViewMode.SettingsView);
		// By the next frame the flag is cleared and the container is empty.
		Host.Step();
		Assert.False(appState.isShowUIView);
		Assert.Equal(0, appState.uiContainer.transform.childCount);
	}

	[Fact]
	public void PushOpenButtonOpensTheStorePageAndLeavesTheBanner()
	{
		Host.Reset();
		CreateCamera();
		// Lets the test check that the opened URL contains this id; ClearData in finally resets
		// it.
		ZalteRex.Services.Push.PushNotificationState.bundleID = "com.example.zoo";
		try
		{
			var open = CreateTarget("Open", -3f).AddComponent<AlvevanPushOpenButton>();
			Host.Tap(open.gameObject);
			Host.RunSeconds(0.2f);
			Assert.True(open.inProcess);
			Assert.Single(Host.OpenedUrls);
			Assert.Contains("com.example.zoo", Host.OpenedUrls[0]);
			Assert.Equal(new[] { 0 }, Host.LoadedScenes);
		}
		finally
		{
			ZalteRex.Services.Push.PushNotificationState.ClearData();
		}
	}

	[Fact]
	public void MoveItemsScrollsWholeItemsOverTheTime()
	{
		Host.Reset();
		// No camera is needed, since MoveItems runs on time and not on input.
		var scroll = new GameObject("Bobruisk").AddComponent<HScrollProxyWidget>();
		scroll.settings.itemWidth = 300f;

		// -2 items of width 300 is a target of x = -600; halfway through, x must lie strictly
		// between the start and the target.
		scroll.MoveItems(-2, 0.5f);
		Host.RunSeconds(0.25f);
		var x = scroll.transform.localPosition.x;
		Assert.InRange(x, -599f, -1f);

		Host.RunSeconds(0.3f);
		Assert.Equal(-600f, scroll.transform.localPosition.x);

		// From midway between items the count starts at the nearest boundary.
		scroll.transform.localPosition = new Vector3(-740f, 0f, 0f);
		// -740 is 2.47 widths; counting from the nearest boundary, -600, one item to the right
		// ends at -300.
		scroll.MoveItems(1, 0.2f);
		Host.RunSeconds(0.3f);
		Assert.Equal(-300f, scroll.transform.localPosition.x);
	}

	[Fact]
	public void OnMouseDownMTReachesTheTappedObjectAndNoOther()
	{
		Host.Reset();
		CreateCamera();
		var inputMT = MonoBehaviourSingleton<InputMT>.Instance;
		var left = CreateTarget("Left", -3f).AddComponent<TouchRecorder>();
		var right = CreateTarget("Right", 3f).AddComponent<TouchRecorder>();

		// Both messages are expected right after Tap, with no step between.
		Host.Tap(left.gameObject);
		Assert.Equal(1, left.downs);
		Assert.Equal(1, left.taps);
		Assert.Equal(0, right.downs);
		Assert.Equal(0, right.taps);

		// Pressed on one object and lifted over the other: a press, but no tap.
		Host.PointerDown(Camera.main.WorldToScreenPoint(right.transform.position));
		Host.Step();
		Assert.True(InputMT.GetMouseButton(0));
		Host.PointerMove(Camera.main.WorldToScreenPoint(left.transform.position));
		Host.PointerUp();
		Host.Step();
		// The release over left is a tap for neither object, so left keeps its earlier single tap.
		Assert.True(InputMT.GetMouseButtonUp(0));
		Assert.Equal(1, right.downs);
		Assert.Equal(0, right.taps);
		Assert.Equal(1, left.taps);
	}

	[Fact]
	public void ScreenFaderCoversTheScreenAndClearsIt()
	{
		Host.Reset();
		CreateCamera();
		// OutContinued fades the overlay in over 0.5 s, so a quarter second in, alpha should be
		// partway.
		MgScreenFaderController.Run(CyreDorFadingMode.OutContinued, 0.5f);
		var overlay = MgScreenFaderController.instance.transform.GetChild(0).gameObject;
		Host.RunSeconds(0.25f);
		Assert.InRange(overlay.GetComponent<Renderer>().material.color.a, 0.1f, 0.9f);

		// After the duration the overlay stays active and fully opaque.
		Host.RunSeconds(0.3f);
		Assert.True(overlay.activeSelf);
		Assert.Equal(1f, overlay.GetComponent<Renderer>().material.color.a);

		// Fading In over 0.5 s ends with the overlay deactivated.
		MgScreenFaderController.Run(CyreDorFadingMode.In, 0.5f);
		Host.RunSeconds(0.6f);
		Assert.False(overlay.activeSelf);
	}
}
