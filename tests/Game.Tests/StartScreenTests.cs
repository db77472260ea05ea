/*
 * Drives the start screen's components through a simulated engine loop (Host) and checks what they
 * leave in the scene, in PlayerPrefs and in shared static state. The constructor wipes that shared
 * state before every test, and the xUnit collection keeps these tests from running alongside
 * others that use the same engine. Helpers build the objects each component expects, register
 * prefabs under Resources paths from an inactive root, and read back the carousel's slots, plates
 * and letter bodies. Each test then sets prefs, runs frames with Host.Step, Host.Run or
 * Host.RunSeconds, and asserts on the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Assets.Scripts.Common.DrawALetter;
using Assets.Scripts.Lornetra;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

/// <summary>
/// The start screen: the letter carousel with its promo tiles and locks, the letter strip, the
/// scenario start screen, language and mode switching, the back key and the screen effects, run
/// through PlayMakerFSM and Host as the engine runs them.
/// </summary>
[Collection("Engine")]
public class StartScreenTests
{
	/// <summary>
	/// Width of one carousel item in scroll units. PosBobruisk moves by this much per item, so -6 *
	/// ItemWidth scrolls six items to the left and +ItemWidth scrolls one item back.
	/// </summary>
	const float ItemWidth = 300f;
	/// <summary>
	/// Inactive root that every registered prefab hangs under, so templates never wake or show. A
	/// copy instantiated from one is active, because the copy is not placed under this root.
	/// </summary>
	readonly GameObject _prefabs;

	/// <summary>
	/// xUnit makes a new instance for each test, but static tables live on. Everything a component
	/// may have filled in an earlier test is therefore cleared here first.
	/// </summary>
	public StartScreenTests()
	{
		// Host keeps engine state and a log across tests. EchoLog only stops echoing; Host.Log is
		// still searched later for error lines.
		Host.Reset();
		Host.EchoLog = false;
		// Message listeners, scenario globals and installed apps are all static, so they would
		// otherwise carry over from the previous test.
		Messenger.eventTable.Clear();
		ScenarioPlayer.global_vars.Clear();
		SysUtilsProxy.installedApps.Clear();
		// PromoInitialize removes installed apps' promos from this shared list for good.
		StringConstants.crossCharacters = new List<string> { StringConstants.SUPERNUMBERS, StringConstants.BOXES,
			StringConstants.FF2, StringConstants.DRAWABC, StringConstants.DRAW123, StringConstants.MINI };
		// Each test gets a fresh directory under the temp path, so anything saved under
		// persistentDataPath starts out empty.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "start-screen-tests-" + Guid.NewGuid());
		// Settings are registered only when Resources has none yet, so later tests reuse the first
		// asset. The JSON gives the android platform a google app store.
		if (Resources.Load<PrjSettings>("Settings/PrjSettings") == null)
			Resources.Register("Settings/PrjSettings", Asset<PrjSettings>("{\"_platformSettings\": {\"android\": {\"_appStore\": \"google\"}}}"));
		// The product list's asset name depends on the active platform, so its path is asked of
		// PrjSettings. The list holds one product, "full", which the lock test later sees
		// requested.
		var products = "Settings/" + PrjSettings.GetAssetNameToActivePlatform("InAppProducts");
		if (Resources.Load<InAppProducts>(products) == null)
			Resources.Register(products, Asset<InAppProducts>("{\"_products\": [{\"productId\": \"full\"}]}"));
		_prefabs = new GameObject("Prefabs");
		// The root is deactivated before any prefab is parented to it, so no registered root ever
		// runs Awake.
		_prefabs.SetActive(false);
	}

	/// <summary>
	/// Creates an empty asset of the type, then lets JsonMapper write the parsed JSON's fields onto
	/// it. This stands in for settings assets that would otherwise be loaded from the project.
	/// </summary>
	static T Asset<T>(string json) where T : ScriptableObject
	{
		var asset = ScriptableObject.CreateInstance<T>();
		JsonMapper.Overwrite(JsonNode.Parse(json), asset, true);
		return asset;
	}

	/// <summary>Makes an object tree loadable from Resources, kept out of the scene as prefabs are.</summary>
	GameObject Prefab(string path, GameObject root)
	{
		// worldPositionStays is false, so the root keeps the local transform it was built with.
		root.transform.SetParent(_prefabs.transform, false);
		Resources.Register(path, root);
		return root;
	}

	/// <summary>
	/// Creates a named child with the given components at the parent's origin. It returns the
	/// child, so calls can nest to build a whole path, as in CarouselPrefabs and Carousel.
	/// </summary>
	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var go = new GameObject(name, components);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>A FSM field bound to the FSM's variable of that name.</summary>
	static T Var<T>(string name) where T : NamedVariable, new() => new T { Name = name, UseVariable = true };

	/// <summary>
	/// Compares with the Vector4 == operator instead of Assert.Equal and puts both values in the
	/// failure message. Vector3 and Color arguments convert to Vector4.
	/// </summary>
	static void Near(Vector4 expected, Vector4 actual) => Assert.True(expected == actual, expected + " != " + actual);

	/// <summary>An object with a component whose fields are set before Awake, as a scene's are.</summary>
	static T Placed<T>(string name, Action<T> setUp) where T : Component
	{
		var go = new GameObject(name);
		// The object is inactive while the component is added, so Awake waits until setUp has
		// filled the fields. SetActive(true) then runs Awake, as loading a scene would.
		go.SetActive(false);
		var component = go.AddComponent<T>();
		setUp(component);
		go.SetActive(true);
		return component;
	}

	/// <summary>
	/// Tagged MainCamera so that Camera.main finds it. It is orthographic with size 5 and sits at z
	/// -10 looking at the origin; the touch-effect test later sees this size copied onto another
	/// camera.
	/// </summary>
	static GameObject MainCamera()
	{
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>().orthographicSize = 5f;
		camera.transform.position = new Vector3(0f, 0f, -10f);
		return camera;
	}

	// ---- the carousel

	/// <summary>
	/// The carousel's prefabs: each letter (LETTER with its state machine and collider, down to TELO
	/// holding the letter and its contour), its character's card, the lock, and the promo tiles.
	/// </summary>
	void CarouselPrefabs(params string[] promos)
	{
		// Builds one letter prefab and one character card per letter of the current alphabet,
		// counting from 1. In English that is 26 letters, as the first carousel test asserts.
		var alp = Alphabets.instance;
		for (int num = 1; num <= alp.AlphabetLength; num++)
		{
			var root = new GameObject(alp.getLetter(num));
			// Telo walks exactly this path, LETTER/BODY_CONTROL/BODY/TELO_CONTROL/TELO. The state
			// machine and collider sit on the LETTER node directly under the root.
			var telo = Child(Child(Child(Child(Child(root, "LETTER", typeof(PlayMakerFSM), typeof(BoxCollider)), "BODY_CONTROL"), "BODY"), "TELO_CONTROL"), "TELO");
			Child(telo, "LETTER_CONTOUR");
			Child(telo, "LETTER");
			Prefab("PREFABS/LettersCharacters/" + root.name, root);
			// The card's name comes from the character list at the same index num, passed through
			// GetRightNameOfCharacter.
			var card = alp.GetRightNameOfCharacter(alp.GetCharactersByCurrentLanguage()[num]);
			Prefab("PREFABS/StartScreen/Cards/" + card, new GameObject(card));
		}
		// Only the English lock is registered, so locks are looked for under the name
		// LockContent_en(Clone).
		Prefab("PREFABS/StartScreen/Locks/LockContent_en", new GameObject("LockContent_en"));
		// The shared promo icon frame, with Back and Frame/Mask/Content children. Each promo named
		// in promos also gets its own prefab in the same folder.
		var icon = new GameObject("Promo_Icon");
		Child(icon, "Back");
		Child(Child(Child(icon, "Frame"), "Mask"), "Content");
		Prefab("PREFABS/StartScreen/Promo/Icon/Promo_Icon", icon);
		foreach (var promo in promos)
			Prefab("PREFABS/StartScreen/Promo/Icon/" + promo, new GameObject(promo));
	}

	/// <summary>
	/// The carousel: slots PODSTAVKA_n/LetterControl and plates PODVESKA_n_CONTROL/TABLICHKA_CONTROL,
	/// filled by Screen_KaruselLettersControl in the state "Karusel", with more actions after it.
	/// </summary>
	PlayMakerFSM Carousel(int needNum, string neededLetter, Func<GameObject, FsmStateAction> more = null)
	{
		// Four item slots and four plate hangers, numbered 1 to 4 as in the scene.
		var root = new GameObject("Karusel");
		for (int n = 1; n <= 4; n++)
		{
			Child(Child(root, "PODSTAVKA_" + n), "LetterControl");
			Child(Child(root, "PODVESKA_" + n + "_CONTROL"), "TABLICHKA_CONTROL");
		}
		// The plate template carries GetColorForNamePlate and a Border renderer. Parenting it
		// under _prefabs keeps it a template; its Border colour is what the first test compares
		// with Palette.
		var plate = new GameObject("Plate", typeof(GetColorForNamePlate));
		Child(plate, "Border", typeof(MeshRenderer));
		plate.transform.SetParent(_prefabs.transform);
		var fsm = root.AddComponent<PlayMakerFSM>();
		// needNum and neededLetter are seeded before the first frame. The action reads them
		// through the variables bound by Var.
		fsm.FsmVariables.GetFsmInt("needNum").Value = needNum;
		fsm.FsmVariables.GetFsmString("neededLetter").Value = neededLetter;
		var control = new Screen_KaruselLettersControl
		{
			tablichkiParent = plate, SizeItem = ItemWidth, PosBobruisk = Var<FsmFloat>("PosBobruisk"),
			isItFullVer = Alphabets.instance.IsFullContent, needNum = Var<FsmInt>("needNum"),
			maxOpenNumForLite = Var<FsmInt>("maxOpenNumForLite"), neededLetter = Var<FsmString>("neededLetter"),
			AlphabetLength = Var<FsmInt>("AlphabetLength"),
		};
		// The optional extra action runs in the same state, after the control. It receives the
		// root so it can reach the slots.
		fsm.Fsm.AddState("Karusel", control, more?.Invoke(root));
		return fsm;
	}

	static Transform Slot(GameObject carousel, int n) => carousel.FindChild("PODSTAVKA_" + n).FindChild("LetterControl").transform;

	/// <summary>The items shown, slots 0 to 3 as the action numbers them (PODSTAVKA_4, _1, _2, _3).</summary>
	static string[] Shown(GameObject carousel) =>
		new[] { 4, 1, 2, 3 }.Select(n => string.Join("+", Slot(carousel, n).Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")))).ToArray();

	/// <summary>
	/// Lists the names under each plate hanger's first child, in the same slot order as Shown. A
	/// slot holding a promo has no plate, so it gives an empty string.
	/// </summary>
	static string[] Plates(GameObject carousel) =>
		new[] { 4, 1, 2, 3 }.Select(n => string.Join("+", carousel.FindChild("PODVESKA_" + n + "_CONTROL").transform.GetChild(0).Cast<Transform>().Select(t => t.name))).ToArray();

	/// <summary>
	/// A slot's first child is the letter instance; its TELO is found down the prefab's path.
	/// </summary>
	static GameObject Telo(GameObject carousel, int n) => Slot(carousel, n).GetChild(0).Find("LETTER/BODY_CONTROL/BODY/TELO_CONTROL/TELO").gameObject;

	/// <summary>What a letter's body shows: the letter, or its contour once drawn.</summary>
	static string Part(GameObject telo) => string.Join("+", telo.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));

	/// <summary>
	/// Items are the 26 letters with one promo inserted after B. needNum is the 1-based item shown
	/// in PODSTAVKA_2, the third entry of Shown. With needNum 3 the promo is in that slot, A and B
	/// come before it, and C after.
	/// </summary>
	[Fact]
	public void CarouselShowsLettersPromosAndLocksAndWrapsAroundAsItScrolls()
	{
		// CrossAtAll turns promos on, and the lite cross string decides their places. The
		// installed app's promo is left out of the list.
		PlayerPrefs.SetInt("CrossAtAll", 1);
		PlayerPrefs.SetString("LiteCross_en", "01");
		SysUtilsProxy.installedApps.Add("com.example.supernumbers://");
		// A_en marks A as drawn in English, which is why its body shows the contour below.
		PlayerPrefs.SetInt("A_en", 1);
		CarouselPrefabs(StringConstants.BOXES);
		var fsm = Carousel(3, "");
		var carousel = fsm.gameObject;
		var pos = fsm.FsmVariables.GetFsmFloat("PosBobruisk");
		var needNum = fsm.FsmVariables.GetFsmInt("needNum");
		// Two frames run before the slots are read.
		Host.Run(2);

		// Super Numbers is installed, so the first promo left is Boxes, after B.
		Assert.False(Alphabets.instance.IsFullContent);
		Assert.Equal(new[] { "A", "B", "Boxes_Promo", "C" }, Shown(carousel));
		Assert.Equal(new[] { "Plate_APPLE", "Plate_BIRD", "", "Plate_COW" }, Plates(carousel));
		Assert.Equal(26, fsm.FsmVariables.GetFsmInt("AlphabetLength").Value);
		// maxOpenNumForLite counts letters, not items. Seven letters, A to G, are free, while G is
		// item 8 once the promo is counted.
		Assert.Equal(7, fsm.FsmVariables.GetFsmInt("maxOpenNumForLite").Value);
		Assert.Equal("LETTER_CONTOUR", Part(Telo(carousel, 4)));
		Assert.Equal("LETTER", Part(Telo(carousel, 1)));

		// Six items to the left: G is the last free letter, H the first locked one.
		pos.Value = -6 * ItemWidth;
		// At -1800 the carousel moves six items left, so PODSTAVKA_2 holds item 3 + 6 = 9.
		// Counting A1, B2, promo3, C4 and so on to G8, that item is H, and needNum becomes 9.
		Host.Step();
		Assert.Equal(new[] { "F", "G", "H", "I" }, Shown(carousel));
		Assert.Equal(9, needNum.Value);
		Assert.Equal(new[] { false, false, true, true }, new[] { 4, 1, 2, 3 }.Select(n => Telo(carousel, n).FindChild("LockContent_en(Clone)") != null));

		// Back past the first item, the last letter comes round.
		pos.Value = ItemWidth;
		// +ItemWidth makes PODSTAVKA_2 hold item 3 - 1 = 2, which is B. Slot 0 would hold item 0,
		// which wraps to item 27, the last letter Z.
		Host.Step();
		Assert.Equal(new[] { "Z", "A", "B", "Boxes_Promo" }, Shown(carousel));
		Assert.Equal(new[] { "Plate_ZEBRA", "Plate_APPLE", "Plate_BIRD", "" }, Plates(carousel));
		Assert.Equal(2, needNum.Value);
		pos.Value = 0f;
		// Returning to 0 restores the first layout and needNum 3 exactly.
		Host.Step();
		Assert.Equal(new[] { "A", "B", "Boxes_Promo", "C" }, Shown(carousel));
		Assert.Equal(3, needNum.Value);

		// The plates shown take border colours of the palette, each different, as they start.
		Host.Step();
		// PODSTAVKA_2 holds the promo and has no plate, so only three borders are read.
		var colors = new[] { 4, 1, 3 }.Select(n => carousel.FindChild("PODVESKA_" + n + "_CONTROL").FindChild("Border").GetComponent<Renderer>().material.color).ToList();
		Assert.Equal(3, colors.Distinct().Count());
		Assert.All(colors, c => Assert.Contains(c, Palette));
		// Over the whole run no line in Host.Log starts with Error or Exception.
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
	}

	/// <summary>
	/// CheckNullKaruselObject runs after the control each frame and raises REFRESH when a slot is
	/// empty. Refresh clears the slots and plates with ClearMainMenuCharacters, then FINISHED
	/// returns to Karusel, which fills them again.
	/// </summary>
	[Fact]
	public void PromoTileOpensItsMenuAndAnEmptySlotRestartsTheCarouselAtTheFirstLetter()
	{
		PlayerPrefs.SetInt("CrossAtAll", 1);
		PlayerPrefs.SetString("LiteCross_en", "01");
		CarouselPrefabs(StringConstants.SUPERNUMBERS);
		// The menu the centred SUPERNUMBERS promo opens. Its InterfaceUnlockOnDestroy is what
		// clears breakScroll and lockWidgets when the menu goes.
		Prefab("PREFABS/StartScreen/Promo/Menu/Numbers_Menu", new GameObject("Numbers_Menu", typeof(InterfaceUnlockOnDestroy)));
		var fsm = Carousel(3, "", root => new CheckNullKaruselObject
		{
			firstPlatform = Slot(root, 1).gameObject, secondPlatform = Slot(root, 2).gameObject, thirdPlatform = Slot(root, 3).gameObject,
			lastPlatform = Slot(root, 4).gameObject, neededNum = Var<FsmInt>("needNum"), neededNumberNow = Var<FsmInt>("needNumNow"),
			neededLetter = Var<FsmString>("neededLetter"), refresh = FsmEvent.GetFsmEvent("REFRESH"),
		});
		var carousel = fsm.gameObject;
		var controls = new[] { 1, 2, 3, 4 }.Select(n => (FsmGameObject)Slot(carousel, n).gameObject).ToArray();
		var plates = new[] { 1, 2, 3, 4 }.Select(n => (FsmGameObject)carousel.FindChild("PODVESKA_" + n + "_CONTROL").FindChild("TABLICHKA_CONTROL")).ToArray();
		fsm.Fsm.AddState("Refresh", new ClearMainMenuCharacters { letterControls = controls, nameplateControls = plates });
		fsm.Fsm.AddTransition("Karusel", "REFRESH", "Refresh");
		fsm.Fsm.AddTransition("Refresh", "FINISHED", "Karusel");
		// A separate FSM stands in for the tap. Its CheckCrossPromo looks only at PODSTAVKA_2, the
		// centred slot.
		var tap = new GameObject("PromoTap").AddComponent<PlayMakerFSM>();
		tap.Fsm.AddState("Idle");
		tap.Fsm.AddState("Open", new CheckCrossPromo { letterControl = Slot(carousel, 2).gameObject });
		tap.Fsm.AddTransition("Idle", "TAP", "Open");
		Host.Run(2);
		Assert.Equal(new[] { "A", "B", "SuperNumbers_Promo", "C" }, Shown(carousel));

		// The centred promo opens its menu, which holds the scroll until it closes.
		tap.SendEvent("TAP");
		var menu = GameObject.Find("Numbers_Menu(Clone)");
		Assert.NotNull(menu);
		Assert.True(AppState.instance.breakScroll);
		// lockWidgets is set by hand so the test shows that destroying the menu clears it as well.
		AppState.instance.lockWidgets = true;
		UnityEngine.Object.Destroy(menu);
		Host.Step();
		Assert.False(AppState.instance.breakScroll);
		Assert.False(AppState.instance.lockWidgets);

		// A letter was finished, then a slot lost its item: the carousel starts again at A.
		fsm.FsmVariables.GetFsmString("neededLetter").Value = "C";
		// DestroyImmediate empties PODSTAVKA_1 at once, before the next frame runs the check.
		UnityEngine.Object.DestroyImmediate(Slot(carousel, 1).GetChild(0).gameObject);
		// Over two frames the check logs its error, the Refresh round trip runs, and the control
		// refills from item 1. A goes in PODSTAVKA_2, and the two slots before it wrap back to
		// items 27 and 26, Z and Y; neededLetter is emptied.
		Host.Run(2);
		Assert.Contains("Error: NULL. TRY TO FIX;", Host.Log);
		Assert.Equal("Karusel", fsm.ActiveStateName);
		Assert.Equal(1, fsm.FsmVariables.GetFsmInt("needNum").Value);
		Assert.Equal(1, fsm.FsmVariables.GetFsmInt("needNumNow").Value);
		Assert.Equal("", fsm.FsmVariables.GetFsmString("neededLetter").Value);
		Assert.Equal(new[] { "Y", "Z", "A", "B" }, Shown(carousel));
		Assert.Equal(new[] { "Plate_YAHTA", "Plate_ZEBRA", "Plate_APPLE", "Plate_BIRD" }, Plates(carousel));
	}

	/// <summary>
	/// With Y finished and needNum 1, the shown slots prove the promo sits right after Y, so Y is
	/// item 25, the promo 26 and Z 27. The control skips the promo and centres Z, so needNum
	/// becomes 27, the last item.
	/// </summary>
	[Fact]
	public void FinishedLetterCentresTheItemAfterItSkippingAPromoUpToTheLastItem()
	{
		PlayerPrefs.SetInt("CrossAtAll", 1);
		PlayerPrefs.SetString("LiteCross_en", new string('0', 24) + "1");
		CarouselPrefabs(StringConstants.SUPERNUMBERS);
		var fsm = Carousel(1, "Y");
		var needNum = fsm.FsmVariables.GetFsmInt("needNum");
		Host.Step();

		Assert.Equal(new[] { "Y", "SuperNumbers_Promo", "Z", "A" }, Shown(fsm.gameObject));
		Assert.Equal(27, needNum.Value);
		// One item back puts the promo itself in PODSTAVKA_2, so needNum is 26.
		fsm.FsmVariables.GetFsmFloat("PosBobruisk").Value = ItemWidth;
		Host.Step();
		Assert.Equal(new[] { "X", "Y", "SuperNumbers_Promo", "Z" }, Shown(fsm.gameObject));
		Assert.Equal(26, needNum.Value);
	}

	/// <summary>
	/// G is item 8 once the promo after B is counted, and it is the last free letter. Finishing it
	/// does not move past it: G stays in PODSTAVKA_2 and needNum stays 8.
	/// </summary>
	[Fact]
	public void FinishingTheLastFreeLetterKeepsItCentred()
	{
		PlayerPrefs.SetInt("CrossAtAll", 1);
		PlayerPrefs.SetString("LiteCross_en", "01");
		CarouselPrefabs(StringConstants.SUPERNUMBERS);
		var fsm = Carousel(8, "G");
		Host.Step();

		Assert.Equal(new[] { "E", "F", "G", "H" }, Shown(fsm.gameObject));
		Assert.Equal(8, fsm.FsmVariables.GetFsmInt("needNum").Value);
	}

	/// <summary>
	/// Free_en 26 makes every letter free, and no promo is registered. needNum 26 puts Z in
	/// PODSTAVKA_2 and wraps A into the last slot; no slot gets a lock.
	/// </summary>
	[Fact]
	public void WithEveryLetterFreeNoCarouselItemIsLocked()
	{
		PlayerPrefs.SetInt("Free_en", 26);
		CarouselPrefabs();
		var fsm = Carousel(26, "");
		Host.Step();

		Assert.Equal(new[] { "X", "Y", "Z", "A" }, Shown(fsm.gameObject));
		Assert.All(new[] { 4, 1, 2, 3 }, n => Assert.Null(Telo(fsm.gameObject, n).FindChild("LockContent_en(Clone)")));
	}

	[Fact]
	public void CarouselDraggedByOneAndAHalfItemsSettlesOnTheNextItem()
	{
		// The orthographic size is set before the widget is created, and pointer positions are
		// given in world x. After the second move the widget stands at -420, the same value as the
		// world x.
		MainCamera().GetComponent<Camera>().orthographicSize = 800f;
		CarouselPrefabs();
		var fsm = Carousel(3, "");
		var swiper = new GameObject("Swiper").AddComponent<HScrollProxyWidget>();
		// The scroll position is read into PosBobruisk each frame, as the carousel's graph does.
		Action frame = () => { fsm.FsmVariables.GetFsmFloat("PosBobruisk").Value = swiper.transform.localPosition.x; Host.Step(); };
		frame();
		Assert.Equal(new[] { "A", "B", "C", "D" }, Shown(fsm.gameObject));

		var camera = Camera.main;
		// The pointer goes down at the origin and then moves twice. A frame follows each event so
		// the widget sees it.
		Host.PointerDown(camera.WorldToScreenPoint(Vector3.zero));
		frame();
		Host.PointerMove(camera.WorldToScreenPoint(new Vector3(-0.7f * ItemWidth, 0f, 0f)));
		frame();
		Host.PointerMove(camera.WorldToScreenPoint(new Vector3(-1.4f * ItemWidth, 0f, 0f)));
		frame();
		Assert.Equal(-1.4f * ItemWidth, swiper.transform.localPosition.x, 2);
		Host.PointerUp();
		// Thirty frames let the widget settle after release.
		for (int i = 0; i < 30; i++)
			frame();

		// The widget settles on -ItemWidth, one item on, so D moves into PODSTAVKA_2.
		Assert.Equal(-ItemWidth, swiper.transform.localPosition.x);
		Assert.Equal(new[] { "B", "C", "D", "E" }, Shown(fsm.gameObject));
	}

	/// <summary>
	/// PromoInit rebuilds the list it is given on every call. The second call leaves 28 entries
	/// rather than adding 28 more, so the list is cleared first.
	/// </summary>
	[Fact]
	public void PromoTilesFollowTheCrossStringLeavingOutInstalledApps()
	{
		var list = new List<string>();
		PlayerPrefs.SetString("LiteCross_en", "6021");
		PlayerPrefs.SetString("FullCross_en", "1111");
		PromoInitialize.PromoInit(list);
		// Without CrossAtAll the list is just the 26 letters, whatever the cross strings hold.
		Assert.Equal(Enumerable.Range(1, 26).Select(Alphabets.instance.getLetter), list);

		// Mini and the paid Super Numbers are installed; the lite string counts in what is left.
		PlayerPrefs.SetInt("CrossAtAll", 1);
		SysUtilsProxy.installedApps.Add("com.example.mini://");
		SysUtilsProxy.installedApps.Add("com.example.supernumbers.full://");
		// Installed apps' promos are removed from StringConstants.crossCharacters itself, which is
		// why the constructor rebuilds that list. Here MINI and SUPERNUMBERS go, and the 26
		// letters plus the two promos placed make 28.
		PromoInitialize.PromoInit(list);
		Assert.Equal(new[] { StringConstants.BOXES, StringConstants.FF2, StringConstants.DRAWABC, StringConstants.DRAW123 }, StringConstants.crossCharacters);
		Assert.Equal(new[] { "A", "B", "C", StringConstants.FF2, "D", StringConstants.BOXES, "E" }, list.Take(7));
		Assert.Equal(28, list.Count);
		SysUtilsProxy.installedApps.Add("com.example.mini123://");
		// GetCorrectPromoList reads the installed apps when it is called. The new install drops
		// DRAW123 without another PromoInit.
		Assert.Equal(new[] { StringConstants.BOXES, StringConstants.FF2, StringConstants.DRAWABC }, PromoInitialize.GetCorrectPromoList());
	}

	/// <summary>
	/// On the next frame the container presses the lock button for the current language, Lock_en in
	/// English, which sends mg_iapCreateUIView with its product id. A language with no button falls
	/// back to the first button in the array.
	/// </summary>
	[Fact]
	public void LockedContentPressesTheLockButtonOfTheCurrentLanguage()
	{
		var requested = new List<string>();
		// Records each product id the pressed button asks for.
		Messenger.AddListener<string, GameObject>("mg_iapCreateUIView", (productId, parent) => requested.Add(productId));
		var locks = new GameObject("LockContent");
		// The object stays inactive until lockObjects is set, so the container's Awake sees the
		// buttons.
		locks.SetActive(false);
		var buttons = new[] { "ru", "en" }.Select(lang => Child(locks, "Lock_" + lang, typeof(IAPUILockButton))).ToArray();
		buttons[0].GetComponent<IAPUILockButton>().productId = "ru_letters";
		buttons[1].GetComponent<IAPUILockButton>().productId = "full";
		locks.AddComponent<LockObjectContainer>().lockObjects = buttons;
		locks.SetActive(true);

		// IsLanguageLocked reports "full" as not locked in both languages. The buttons are still
		// pressed below.
		Assert.False(LockContentLogic.instance.IsLanguageLocked("full"));
		Host.Step();
		Assert.Equal(new[] { "full" }, requested);

		// No lock for German: the first one is pressed.
		AppState.instance.currentLangStr = "de";
		Assert.False(LockContentLogic.instance.IsLanguageLocked("full"));
		Host.Step();
		Assert.Equal(new[] { "full", "ru_letters" }, requested);
	}

	/// <summary>A carousel letter as IsLetterDrawed finds it: TELO_CONTROL/TELO holding the letter and its contour.</summary>
	static GameObject DrawnLetter(string name, Transform parent)
	{
		var letter = new GameObject(name);
		letter.transform.SetParent(parent, false);
		var telo = Child(Child(letter, "TELO_CONTROL"), "TELO");
		Child(telo, "LETTER_CONTOUR");
		Child(telo, "LETTER");
		// IsLetterDrawed is added last, once TELO and its two children exist, because adding a
		// component to an active object wakes it at once.
		letter.AddComponent<IsLetterDrawed>();
		return telo;
	}

	/// <summary>
	/// Drawn letters are kept per language. SaveIsDrawedParam stores the letter under the part of
	/// its name after "Letter_" for the current language. IsLetterDrawed then shows the contour on
	/// a B woken in English, but the plain letter on a B woken while Russian is current.
	/// </summary>
	[Fact]
	public void LetterDrawnInOneLanguageShowsAsDrawnThereAndNotInAnother()
	{
		// A game marks its letter drawn; the games name their letters "Letter_<key>".
		var game = new GameObject("Game").AddComponent<PlayMakerFSM>();
		game.Fsm.AddState("Drawn", new SaveIsDrawedParam { letterGo = new GameObject("Letter_B") });
		Host.Step();

		// Back on the start screen B is centred; the flags show once the scroll stands on it.
		var swiper = new GameObject("Swiper").AddComponent<HScrollProxyWidget>();
		var centre = new GameObject("LetterControl");
		var telo = DrawnLetter("B(Clone)", centre.transform);
		var flags = new[] { new GameObject("Flag_1", typeof(BoxCollider)), new GameObject("Flag_2", typeof(BoxCollider)) };
		var fsm = new GameObject("Flags").AddComponent<PlayMakerFSM>();
		// FlagsAnimController watches the letter under centerCharacterControl and the swiper. With
		// the scroll at rest on a drawn letter it sends FLAGS_IN and enables the flag colliders;
		// when the centred letter is not drawn it sends FLAGS_OUT.
		fsm.Fsm.AddState("Watch", new FlagsAnimController
		{
			flags = flags.Select(f => (FsmGameObject)f).ToArray(), centerCharacterControl = centre, swiperObject = swiper.gameObject,
			inEvent = FsmEvent.GetFsmEvent("FLAGS_IN"), outEvent = FsmEvent.GetFsmEvent("FLAGS_OUT"),
		});
		// Show has no actions, so it finishes at once and FINISHED returns to Watch. The events
		// sent are read back from EventsSent.
		fsm.Fsm.AddState("Show");
		fsm.Fsm.AddTransition("Watch", "FLAGS_IN", "Show");
		fsm.Fsm.AddTransition("Watch", "FLAGS_OUT", "Show");
		fsm.Fsm.AddTransition("Show", "FINISHED", "Watch");
		Host.Run(2);
		Assert.Equal("LETTER_CONTOUR", Part(telo));
		Assert.Equal(new[] { "FLAGS_IN" }, fsm.Fsm.EventsSent.Where(e => e.StartsWith("FLAGS")));
		Assert.All(flags, f => Assert.True(f.GetComponent<BoxCollider>().enabled));

		// While the scroll moves the flags take no touches.
		swiper.transform.localPosition = new Vector3(-150f, 0f, 0f);
		// A scroll offset of half an item counts as moving, so the colliders are switched off.
		Host.Step();
		Assert.All(flags, f => Assert.False(f.GetComponent<BoxCollider>().enabled));
		swiper.transform.localPosition = Vector3.zero;
		Host.Run(2);

		// In Russian B was never drawn.
		AppState.instance.currentLangStr = "ru";
		// Changing only the language makes the controller send FLAGS_OUT for the same B.
		Host.Run(2);
		Assert.Equal(new[] { "FLAGS_IN", "FLAGS_OUT" }, fsm.Fsm.EventsSent.Where(e => e.StartsWith("FLAGS")));
		// A B woken now, under Russian, shows the plain letter.
		var ruTelo = DrawnLetter("B(Clone)", new GameObject("LetterControl").transform);
		Host.Step();
		Assert.Equal("LETTER", Part(ruTelo));
	}

	// ---- the letter strip

	/// <summary>
	/// The letter strip over the carousel's items in a row, the fourth in the middle. The strip's
	/// letters are named by number, one unit apart; the overlay over the locked ones is a strip of
	/// four columns.
	/// </summary>
	Alphabet_Navigation_Controller Strip(params string[] items)
	{
		// The camera and an InputMT object are both needed for taps on the strip's letters.
		MainCamera();
		new GameObject("InputMT", typeof(InputMT));
		// The letters are named 1 to 26, each a cube mesh with a collider so it can be tapped.
		// Letter num sits at x = num - 10.5, so C (3) is at -7.5 and F (6) at -4.5, the marker
		// positions asserted later.
		var active = Prefab("PREFABS/StartScreen/Navigation/Active_en", new GameObject("Active_en"));
		for (int num = 1; num <= 26; num++)
		{
			var letter = Child(active, num.ToString(), typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
			letter.GetComponent<MeshFilter>().mesh = Mesh.Cube();
			letter.transform.localPosition = new Vector3(num - 10.5f, -4f, 0f);
		}
		var overlay = Prefab("PREFABS/StartScreen/Navigation/UnAvailable_en", new GameObject("UnAvailable_en", typeof(MeshFilter), typeof(MeshRenderer)));
		// The overlay mesh has five pairs of vertices, bottom and top, at x -6, -3, 0, 3 and 6,
		// making four columns. Its u coordinate is (x + 6) / 12, running from 0 to 1 across.
		var xs = new[] { -6f, -3f, 0f, 3f, 6f };
		var mesh = new Mesh { vertices = xs.SelectMany(x => new[] { new Vector3(x, -1f, 0f), new Vector3(x, 1f, 0f) }).ToArray() };
		mesh.uv = xs.SelectMany(x => new[] { new Vector2((x + 6f) / 12f, 0f), new Vector2((x + 6f) / 12f, 1f) }).ToArray();
		overlay.GetComponent<MeshFilter>().mesh = mesh;

		// Adds one object per carousel item, named as its clone and holding a Body child, which is
		// how the strip finds items. Layout then places them.
		var boxes = new GameObject("Boxes");
		foreach (var item in items)
			Child(Child(boxes, item + "(Clone)"), "Body");
		var strip = new GameObject("Navigation");
		// The strip stays inactive while its references are set, so the controller's Awake finds
		// them all.
		strip.SetActive(false);
		var controller = strip.AddComponent<Alphabet_Navigation_Controller>();
		controller.PassiveL = new GameObject("Passive", typeof(MeshRenderer));
		controller.marker = new GameObject("Marker");
		controller.BoxesParent = boxes;
		controller.Bobruisk = new GameObject("Swiper").AddComponent<HScrollProxyWidget>();
		strip.SetActive(true);
		Layout(controller);
		Host.Step();
		return controller;
	}

	/// <summary>Places the carousel's items as the scroll stands.</summary>
	static void Layout(Alphabet_Navigation_Controller strip)
	{
		var boxes = strip.BoxesParent.transform;
		for (int i = 0; i < boxes.childCount; i++)
			boxes.GetChild(i).localPosition = new Vector3((i - 3) * ItemWidth + strip.Bobruisk.transform.localPosition.x, 0f, 0f);
	}

	/// <summary>
	/// With the items A, B, BOXES, C, D, E, F and G, C is the fourth and sits in the middle. Only
	/// letter 3 is lit, and the marker stands under it at -7.5.
	/// </summary>
	[Fact]
	public void TappedStripLetterScrollsTheCarouselToItAndTheStripIsCutAfterTheFreeLetters()
	{
		PlayerPrefs.SetInt("CrossAtAll", 1);
		PlayerPrefs.SetString("LiteCross_en", "01");
		// C in the middle.
		var controller = Strip("A", "B", StringConstants.BOXES, "C", "D", "E", "F", "G");
		var strip = controller.gameObject;
		var swiper = controller.Bobruisk;

		var letters = strip.transform.Find("Active_en(Clone)");
		Func<string, bool> lit = num => letters.Find(num).GetComponent<MeshRenderer>().enabled;
		Assert.True(lit("3"));
		Assert.Equal(1, letters.Cast<Transform>().Count(t => t.GetComponent<MeshRenderer>().enabled));
		Assert.Equal(-7.5f, controller.marker.transform.position.x);

		// F is three items on, past the promo tile.
		Host.Tap(letters.Find("6").gameObject);
		// F is the seventh item, index 6, which is three places after C once the promo is counted.
		// Tapping it scrolls the swiper to -3 * ItemWidth = -900.
		Host.RunSeconds(1.2f);
		Assert.Equal(-3 * ItemWidth, swiper.transform.localPosition.x);
		// Layout is run again by hand to place the items as the scroll now stands. The strip then
		// lights letter 6 and moves the marker to -4.5.
		Layout(controller);
		Host.Step();
		Assert.True(lit("6"));
		Assert.False(lit("3"));
		Assert.Equal(-4.5f, controller.marker.transform.position.x);

		// The overlay keeps the locked letters from H on covered, its left edge at the cut.
		var cut = strip.transform.Find("UnAvailable_en(Clone)").GetComponent<MeshFilter>().mesh;
		// The cut moves the first vertex pair onto the second, at x -3, and sets its u to match,
		// (-3 + 6) / 12 = 0.25. The texture is cropped rather than stretched, and the other pairs
		// are unchanged.
		Assert.Equal(new[] { -3f, -3f, 0f, 3f, 6f }, cut.vertices.Where(v => v.y > 0f).Select(v => v.x));
		Assert.Equal(new[] { 0.25f, 0.25f, 0.5f, 0.75f, 1f }, cut.uv.Where(v => v.y > 0f).Select(v => v.x));
	}

	/// <summary>
	/// With every letter free the overlay is hidden and each strip letter carries
	/// Alphabet_Navigation_Letter. Items A to E put D in the middle, and Z (26) is reached by
	/// wrapping back four items, so the swiper ends at 4 * ItemWidth = 1200.
	/// </summary>
	[Fact]
	public void WithEveryLetterFreeTheStripIsUncoveredAndEveryLetterTaps()
	{
		PlayerPrefs.SetInt("Free_en", 26);
		var controller = Strip("A", "B", "C", "D", "E");
		var letters = controller.transform.Find("Active_en(Clone)");

		Assert.False(controller.transform.Find("UnAvailable_en(Clone)").gameObject.activeSelf);
		Assert.All(letters.Cast<Transform>(), t => Assert.NotNull(t.GetComponent<Alphabet_Navigation_Letter>()));
		// Z is four items back from D.
		Host.Tap(letters.Find("26").gameObject);
		Host.RunSeconds(1.2f);
		Assert.Equal(4 * ItemWidth, controller.Bobruisk.transform.localPosition.x);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void CarouselBackdropFollowsTheScrollAndRollsWithItsSound()
	{
		var swiper = new GameObject("Swiper");
		var backdrop = new GameObject("Backdrop", typeof(Animation), typeof(MeshRenderer), typeof(AudioSource));
		backdrop.GetComponent<Animation>().AddClip(new AnimationClip("Swing", 2f), "Swing");
		var sound = backdrop.GetComponent<AudioSource>();
		sound.clip = new AudioClip { name = "Rolling", length = 1f };
		// The sound loops and starts silent, so any volume comes from RollingPlay.
		sound.loop = true;
		sound.volume = 0f;
		var fsm = backdrop.AddComponent<PlayMakerFSM>();
		// Three actions share the Pos variable in one state. Screen_SetAnimTime sets the Swing
		// clip's time from the scroll, Screen_SetLentaUV sets the texture offset, and RollingPlay
		// sets the rolling sound's volume from the swiper's motion.
		fsm.Fsm.AddState("Follow",
			new Screen_SetAnimTime { SizeItem = ItemWidth, PosBobruisk = Var<FsmFloat>("Pos"), animName = "Swing" },
			new Screen_SetLentaUV { SizeItem = ItemWidth, PosBobruisk = Var<FsmFloat>("Pos"), multiplier = 0.5f },
			new RollingPlay { bobruysk = swiper, maxVol = 0.5f, speedUp = 6f, speedDown = 3f });
		var pos = fsm.FsmVariables.GetFsmFloat("Pos");
		Host.Step();

		// Three quarters of an item to the left: the clip wraps to a quarter of its length.
		for (int frame = 1; frame <= 10; frame++)
		{
			// Each of the ten frames moves both the swiper and Pos by -22.5, giving -225 in all,
			// three quarters of an item.
			pos.Value = swiper.transform.position.x - 22.5f;
			swiper.transform.position = new Vector3(pos.Value, 0f, 0f);
			Host.Step();
		}
		// Traced: -225 / 300 = -0.75 of an item, which wraps to 0.25, and 0.25 of the two-second
		// clip is 0.5. The clip's time is set but it does not play. The offset is -0.75 times the
		// multiplier 0.5, which is -0.375.
		Assert.Equal(0.5f, backdrop.GetComponent<Animation>()["Swing"].time, 3);
		Assert.False(backdrop.GetComponent<Animation>().isPlaying);
		Assert.Equal(-0.375f, backdrop.GetComponent<Renderer>().material.mainTextureOffset.x, 3);
		Assert.True(sound.isPlaying);
		// While the swiper moves, the volume lies between 0.5 and 0.6.
		Assert.InRange(sound.volume, 0.5f, 0.6f);

		// After four frames with no motion, the volume has fallen to between 0.3 and 0.4.
		Host.Run(4);
		Assert.InRange(sound.volume, 0.3f, 0.4f);
	}

	[Fact]
	public void RoofIsBuiltOfStripsAndItsColliderGrows()
	{
		// SCREEN_KrishaControl builds a trapezoid out of stripesCount strips: bottom width 4 at y
		// -1, top width 2 at y 1, at z 0.01. With two strips the bottom x values are -2, 0 and 2,
		// the top ones -1, 0 and 1, paired bottom then top, with u stepping 0, 0.5, 1. Each strip
		// is two triangles over its four vertices.
		var roof = new GameObject("Krisha", typeof(MeshFilter), typeof(BoxCollider));
		var fsm = roof.AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Build", new SCREEN_KrishaControl { widths = new Vector2(4f, 2f), height = 2f, stripesCount = 2 },
			new SCREEN_addBoxCollSize { addSize = new Vector2(0.5f, 1f) });
		Host.Step();

		var mesh = roof.GetComponent<MeshFilter>().mesh;
		Assert.Equal(new[] { new Vector3(-2f, -1f, 0.01f), new Vector3(-1f, 1f, 0.01f), new Vector3(0f, -1f, 0.01f), new Vector3(0f, 1f, 0.01f),
			new Vector3(2f, -1f, 0.01f), new Vector3(1f, 1f, 0.01f) }, mesh.vertices);
		Assert.Equal(new[] { 0, 1, 3, 0, 3, 2, 2, 3, 5, 2, 5, 4 }, mesh.triangles);
		Assert.Equal(new[] { 0f, 0f, 0.5f, 0.5f, 1f, 1f }, mesh.uv.Select(uv => uv.x));
		// SCREEN_addBoxCollSize adds (0.5, 1) to the collider's size; starting from a unit box,
		// that gives 1.5 by 2.
		var size = roof.GetComponent<BoxCollider>().size;
		Assert.Equal(new Vector2(1.5f, 2f), new Vector2(size.x, size.y));
	}

	// ---- the scenario start screen

	[Fact]
	public void StartScreenScenarioWaitsForTheChoiceThenFadesIntoTheNextScene()
	{
		// Static flags on ScreenFader, Start123Beldero and ChooseScriptMini outlive each test, so
		// they are cleared first.
		ScreenFader.dir = 0;
		Start123Beldero.TapBack = false;
		ChooseScriptMini.TapDancing = ChooseScriptMini.TapDrawing = false;
		// MyVarPref holds the score. It is copied into [ura] at the start and written back from
		// [ura] when the scenario moves on.
		PlayerPrefs.SetInt("MyVarPref", 2);
		// With [endpers] at "1" the first two characters stand out; at "2" all three do.
		ScenarioPlayer.global_vars["[endpers]"] = "1";
		// Both objects are found by name. UIContainer shows while the screen is idle and is hidden
		// once a scenario plays; AnimDrawGUI_New holds the Choose clip of the draw-or-dance
		// buttons.
		var ui = new GameObject("UIContainer");
		var buttons = new GameObject("AnimDrawGUI_New", typeof(Animation));
		buttons.GetComponent<Animation>().AddClip(new AnimationClip("Choose", 0.3f), "Choose");
		// A child of ScenROOT named Scenario_1 is what marks a scenario as playing. All of
		// ScenROOT's children are removed when the next scene is asked for.
		var scenarios = new GameObject("ScenROOT");
		// SCENARIO_UP is the player that gets held, deactivated while a view is open and disabled
		// while a choice waits.
		var up = new GameObject("SCENARIO_UP", typeof(ScenarioPlayer));
		Child(up, "Idle");
		new GameObject("SCENARIO_START", typeof(ScenarioPlayer));
		var fader = new GameObject("Fader", typeof(ScreenFader)).GetComponent<ScreenFader>();
		var start = new GameObject("Start");
		// The screen stays inactive until tapObjects and Scenars are set.
		start.SetActive(false);
		var screen = start.AddComponent<Start123Beldero>();
		screen.tapObjects = Enumerable.Range(1, 3).Select(n => new Start123Beldero.GhostObject
		{
			pers = new GameObject("Pers" + n, typeof(MeshRenderer)), figure = new GameObject("Figure" + n, typeof(MeshRenderer)),
		}).ToArray();
		screen.Scenars = new[] { new GameObject("Scenario_1") };
		start.AddComponent<ChooseScriptMini>();
		start.SetActive(true);
		Func<GameObject, float> alpha = go => go.GetComponent<Renderer>().material.color.a;

		// The characters drawn so far stand out, the others are faint; the UI shows while idle.
		Host.RunSeconds(0.7f);
		Assert.Equal(new[] { 1f, 1f, 0.65f }, screen.tapObjects.Select(g => alpha(g.pers)));
		Assert.Equal(0.5f, alpha(screen.tapObjects[2].figure));
		// Drawing the last one makes it stand out too.
		ScenarioPlayer.global_vars["[endpers]"] = "2";
		// One frame is enough for the new [endpers] value to show.
		Host.Step();
		Assert.Equal(new[] { 1f, 1f, 1f }, screen.tapObjects.Select(g => alpha(g.figure)));
		Assert.True(ui.activeSelf);
		Assert.False(AppState.instance.lockWidgets);
		// The screen also writes [t_fade] and copies the saved score into [ura].
		Assert.Equal("0.5", ScenarioPlayer.global_vars["[t_fade]"]);
		Assert.Equal("2", ScenarioPlayer.global_vars["[ura]"]);
		// An open view holds the scenario.
		AppState.instance.uiViewMode = CyreDorUIViewMode.SettingsView;
		Host.Step();
		Assert.False(up.activeSelf);
		AppState.instance.uiViewMode = CyreDorUIViewMode.none;
		Host.Step();
		Assert.True(up.activeSelf);

		// A scenario plays: widgets locked, the UI hidden after a second.
		Child(scenarios, "Scenario_1");
		// The new ScenROOT child locks widgets on the next frame, and the UI is hidden after about
		// a second.
		Host.Step();
		Assert.True(AppState.instance.lockWidgets);
		Host.RunSeconds(1.1f);
		Assert.False(ui.activeSelf);

		// It asks to draw or dance: the scenario waits until a button is tapped.
		ScenarioPlayer.global_vars["[choose]"] = "1";
		// [choose] "1" disables SCENARIO_UP's player and plays Choose forward.
		Host.Step();
		Assert.False(up.GetComponent<ScenarioPlayer>().enabled);
		Assert.True(buttons.GetComponent<Animation>().IsPlaying("Choose"));
		// A dancing tap sets [toplay] to "1" and clears [choose]. 0.6 seconds later the player is
		// enabled again and Choose plays backwards.
		ChooseScriptMini.TapDancing = true;
		Host.Step();
		Assert.Equal("1", ScenarioPlayer.global_vars["[toplay]"]);
		Assert.Equal("0", ScenarioPlayer.global_vars["[choose]"]);
		Host.RunSeconds(0.6f);
		Assert.True(up.GetComponent<ScenarioPlayer>().enabled);
		Assert.True(buttons.GetComponent<Animation>()["Choose"].speed < 0f);

		// It scores and moves on: the score is saved, the screen fades and the next scene loads.
		ScenarioPlayer.global_vars["[ura]"] = "3";
		ScenarioPlayer.global_vars["[next]"] = "1";
		// Within two frames the score 3 is saved to MyVarPref, the fader starts with direction 60
		// while the static dir stays 0, and ScenROOT is emptied. 0.6 seconds later scene 1 is
		// loaded.
		Host.Run(2);
		Assert.Equal(3, PlayerPrefs.GetInt("MyVarPref"));
		Assert.Equal(60, fader.direction);
		Assert.Equal(0, ScreenFader.dir);
		Assert.Empty(scenarios.transform.Cast<Transform>());
		Host.RunSeconds(0.6f);
		Assert.Equal(new[] { 1 }, Host.LoadedScenes);
	}

	// ---- language

	[Fact]
	public void LanguageChangeReachesEveryLanguageSwitcher()
	{
		// Russian is saved, and SetLanguageFromPrefs reads it on the first frame.
		PlayerPrefs.SetString("CurrentLang", "ru");
		// Two separate materials and meshes let Assert.Same tell the supported look apart from the
		// unsupported one.
		var supMat = new Material(Shader.Find("Standard"));
		var unsupMat = new Material(Shader.Find("Standard"));
		Mesh supMesh = Mesh.Cube(), unsupMesh = new Mesh();
		var panel = new GameObject("Panel", typeof(Language_AllSetter));
		var sign = new GameObject("Sign", typeof(BoxCollider), typeof(MeshFilter), typeof(MeshRenderer));
		sign.transform.SetParent(panel.transform, false);
		// The sign stays inactive while its three language components are added, so they all wake
		// together on SetActive(true).
		sign.SetActive(false);
		sign.AddComponent<Language_Enabled_Set>();
		var look = sign.AddComponent<Language_Mesh_Mat_Set>();
		look.supMat = supMat; look.unsupMat = unsupMat; look.supMesh = supMesh; look.unsupMesh = unsupMesh;
		var place = sign.AddComponent<Language_PosObj_Set>();
		place.supportedLangPos = new Vector3(1f, 0f, 0f);
		place.unsupportedLangPos = new Vector3(-1f, 0f, 0f);
		sign.SetActive(true);
		var flags = new GameObject("Flags");
		var flagEn = Child(flags, "en");
		var flagRu = Child(flags, "ru");
		// ObjLangSwitcher_Fixed shows the flags of languages other than the current one. With
		// Russian current, the English flag shows and the Russian one is hidden.
		Placed<ObjLangSwitcher_Fixed>("Switcher", s => s.settings = new ObjLangSwitcher_Fixed.ObjectLangSwitcherSettings
		{
			langObjects = new Dictionary<CyreDorUILang, GameObject> { { CyreDorUILang.en, flagEn }, { CyreDorUILang.ru, flagRu } },
		});
		var title = new GameObject("Title");
		foreach (var lang in new[] { "EN", "ru", "fr" })
			Child(title, lang);
		// RM_SwitchLangOnObject keeps only the child for the current language active, and it
		// checks again when the title is re-enabled, which is why the test toggles it. The English
		// child is named "EN", and it is the one shown before any language is applied.
		title.AddComponent<RM_SwitchLangOnObject>().dontDestroy = true;
		Func<string> titleShown = () => string.Join(",", title.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
		Assert.Equal("EN", titleShown());
		Assert.False(flagEn.activeSelf);

		var fsm = new GameObject("Language").AddComponent<PlayMakerFSM>();
		// FromPrefs applies the saved language and stores the current code in lang; French sets
		// "fr" and stores it the same way.
		fsm.Fsm.AddState("FromPrefs", new SetLanguageFromPrefs(), new GetCurrentLanguage { storeLanguage = Var<FsmString>("lang") });
		fsm.Fsm.AddState("French", new SetCurrentLanguage { language = "fr" }, new GetCurrentLanguage { storeLanguage = Var<FsmString>("lang") });
		fsm.Fsm.AddTransition("FromPrefs", "FRENCH", "French");
		Host.Step();
		Assert.Equal("ru", fsm.FsmVariables.GetFsmString("lang").Value);
		Assert.True(sign.GetComponent<BoxCollider>().enabled);
		Assert.Same(supMat, sign.GetComponent<Renderer>().sharedMaterial);
		Assert.Same(supMesh, sign.GetComponent<MeshFilter>().mesh);
		Assert.Equal(new Vector3(1f, 0f, 0f), sign.transform.localPosition);
		Assert.True(flagEn.activeSelf);
		Assert.False(flagRu.activeSelf);
		title.SetActive(false);
		title.SetActive(true);
		Assert.Equal("ru", titleShown());

		// French: no sign; no French flag, so the default language's is the one left out.
		fsm.SendEvent("FRENCH");
		// French is treated as unsupported: the sign loses its collider and renderer and takes the
		// unsupported material, mesh and position.
		Assert.Equal("fr", fsm.FsmVariables.GetFsmString("lang").Value);
		Assert.False(sign.GetComponent<BoxCollider>().enabled);
		Assert.False(sign.GetComponent<Renderer>().enabled);
		Assert.Same(unsupMat, sign.GetComponent<Renderer>().sharedMaterial);
		Assert.Same(unsupMesh, sign.GetComponent<MeshFilter>().mesh);
		Assert.Equal(new Vector3(-1f, 0f, 0f), sign.transform.localPosition);
		Assert.False(flagEn.activeSelf);
		Assert.True(flagRu.activeSelf);
		title.SetActive(false);
		title.SetActive(true);
		Assert.Equal("fr", titleShown());

		// The editor's preview of the supported look, for everything on the panel.
		panel.GetComponent<Language_AllSetter>().goSup();
		// goSup reaches the sign through the panel and turns its renderer back on with the
		// supported material and position.
		Assert.True(sign.GetComponent<Renderer>().enabled);
		Assert.Same(supMat, sign.GetComponent<Renderer>().sharedMaterial);
		Assert.Equal(new Vector3(1f, 0f, 0f), sign.transform.localPosition);
	}

	/// <summary>
	/// When currentLang is none at Awake, the switcher behaves as for English: the English flag is
	/// hidden and the Russian one shown, the same as French gave in the test above.
	/// </summary>
	[Fact]
	public void LanguageSwitcherWakingWithoutALanguageShowsTheDefaultLanguagesLook()
	{
		AppState.instance.currentLang = CyreDorUILang.none;
		var flags = new GameObject("Flags");
		GameObject flagEn = Child(flags, "en"), flagRu = Child(flags, "ru");
		Placed<ObjLangSwitcher_Fixed>("Switcher", s => s.settings = new ObjLangSwitcher_Fixed.ObjectLangSwitcherSettings
		{
			langObjects = new Dictionary<CyreDorUILang, GameObject> { { CyreDorUILang.en, flagEn }, { CyreDorUILang.ru, flagRu } },
		});
		Assert.False(flagEn.activeSelf);
		Assert.True(flagRu.activeSelf);
	}

	[Fact]
	public void SavedLanguageIsKeptOrWrittenAndUnknownCodesFallBack()
	{
		var fsm = new GameObject("Language").AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("FromPrefs", new SetLanguageFromPrefs(), new GetCurrentLanguage { storeLanguage = Var<FsmString>("lang") });
		fsm.Fsm.AddState("Idle");
		fsm.Fsm.AddTransition("FromPrefs", "FINISHED", "Idle");
		fsm.Fsm.AddTransition("Idle", "AGAIN", "FromPrefs");

		// First run: the current language is saved.
		Host.Step();
		Assert.Equal("en", PlayerPrefs.GetString("CurrentLang"));

		// A saved code the game does not know leaves the language and is overwritten; Japanese
		// has no texts of its own, so English ones are used.
		AppState.instance.currentLangStr = "ja";
		PlayerPrefs.SetString("CurrentLang", "xx");
		// AGAIN re-enters FromPrefs. The unknown "xx" is ignored, the current ja is kept and saved
		// over it, and GetCurrentLanguage reports "en".
		fsm.SendEvent("AGAIN");
		Assert.Equal(CyreDorUILang.ja, AppState.instance.currentLang);
		Assert.Equal("ja", PlayerPrefs.GetString("CurrentLang"));
		Assert.Equal("en", fsm.FsmVariables.GetFsmString("lang").Value);
	}

	// ---- letters or syllables mode

	/// <summary>The mode menu: a letters and a sounds button, each showing whether letters mode is on.</summary>
	GameObject ModeMenu()
	{
		// BOX_Send_Mode_Event sits on the root. The menu is parented under _prefabs, so it is a
		// template that Init_ChooseModeMenu or the test instantiates.
		var menu = new GameObject("ChooseModeMenu", typeof(BOX_Send_Mode_Event));
		menu.transform.SetParent(_prefabs.transform, false);
		foreach (var letters in new[] { true, false })
		{
			var button = Child(menu, letters ? "Letters" : "Sounds", typeof(BoxCollider));
			// The buttons sit two units either side of the origin, so a tap through the main
			// camera hits only one of them.
			button.transform.localPosition = new Vector3(letters ? -2f : 2f, 0f, 0f);
			var mode = button.AddComponent<LettersGameModeButton>();
			// activeButton marks the letters button. Each button's On or Off child shows whether
			// letters mode is on.
			mode.activeButton = letters;
			mode.oneCharTrue = Child(button, "On");
			mode.oneCharFalse = Child(button, "Off");
		}
		return menu;
	}

	static bool[] ModeShown() => new[] { "Letters", "Sounds" }.Select(b => GameObject.Find(b).FindChild("On").activeSelf).ToArray();

	/// <summary>
	/// On a first launch Init_ChooseModeMenu instantiates the menu, sets ModeChoosed to 1 and
	/// removes itself. OneCharMode is still unset, so both buttons show Off.
	/// </summary>
	[Fact]
	public void FirstLaunchAsksForTheModeAndReportsTheChoice()
	{
		MainCamera();
		var prefab = ModeMenu();
		new GameObject("Init").AddComponent<Init_ChooseModeMenu>().chooseModeMenu = prefab;
		Host.Step();
		var menu = GameObject.Find("ChooseModeMenu(Clone)");
		Assert.Equal(1, PlayerPrefs.GetInt("ModeChoosed"));
		Assert.Null(UnityEngine.Object.FindObjectOfType<Init_ChooseModeMenu>());
		Assert.Equal(new[] { false, false }, ModeShown());

		// Tapping Letters saves OneCharMode 1 within 0.2 seconds, and both buttons switch to On.
		Host.Tap(GameObject.Find("Letters"));
		Host.RunSeconds(0.2f);
		Assert.Equal(1, PlayerPrefs.GetInt("OneCharMode"));
		Assert.Equal(new[] { true, true }, ModeShown());

		// The choice is reported only when the menu is destroyed, as a single FirstMode_Init event
		// with Mode set to Letters.
		UnityEngine.Object.Destroy(menu);
		Host.Step();
		var report = Assert.Single(Analytics.Events);
		Assert.Equal("FirstMode_Init", report.name);
		Assert.Equal("Letters", report.data["Mode"]);

		// Later launches go straight on.
		new GameObject("Init").AddComponent<Init_ChooseModeMenu>().chooseModeMenu = prefab;
		Host.Step();
		Assert.Null(GameObject.Find("ChooseModeMenu(Clone)"));
	}

	/// <summary>
	/// In French, with no menu prefab set, Init still marks the mode as chosen and writes
	/// OneCharMode as 0 or 1. A Sounds tap writes 0, but destroying the menu sets 1 again and
	/// reports Letters.
	/// </summary>
	[Fact]
	public void FrenchKeepsLettersModeWhateverIsChosen()
	{
		MainCamera();
		AppState.instance.currentLangStr = "fr";
		PlayerPrefs.SetInt("ChooseModeMenu", 0);
		PlayerPrefs.SetInt("ModeRandomValue", 1);
		new GameObject("Init").AddComponent<Init_ChooseModeMenu>();
		Host.Step();
		Assert.Equal(1, PlayerPrefs.GetInt("ModeChoosed"));
		Assert.InRange(PlayerPrefs.GetInt("OneCharMode", -1), 0, 1);

		// The copy is instantiated outside _prefabs, so it is active.
		var menu = (GameObject)UnityEngine.Object.Instantiate(ModeMenu());
		Host.Tap(GameObject.Find("Sounds"));
		Host.RunSeconds(0.2f);
		Assert.Equal(0, PlayerPrefs.GetInt("OneCharMode"));
		UnityEngine.Object.Destroy(menu);
		Host.Step();
		Assert.Equal(1, PlayerPrefs.GetInt("OneCharMode"));
		Assert.Equal("Letters", Analytics.Events.Single().data["Mode"]);
	}

	// ---- back key and settings panel

	[Fact]
	public void BackKeyOpensTheExitViewOrPressesHome()
	{
		// The camera is moved so the exit view's placement can be checked: the view takes the
		// camera's x and y, with z -9900.
		var camera = MainCamera();
		camera.transform.position = new Vector3(3f, 2f, -10f);
		Placed<UIViewRecognizer>("Recognizer", r => r.exitView = Prefab("PREFABS/Menu/ExitView", new GameObject("ExitView")));
		Host.Step();
		// While the settings view is open, the back key opens nothing.
		AppState.instance.uiViewMode = CyreDorUIViewMode.SettingsView;
		Host.Key(KeyCode.Escape);
		Host.Step();
		Assert.Null(GameObject.Find("ExitView(Clone)"));

		AppState.instance.uiViewMode = CyreDorUIViewMode.none;
		Host.Key(KeyCode.Escape);
		// Two presses with no view open still leave only one ExitView.
		Host.Step();
		Host.Key(KeyCode.Escape);
		Host.Step();
		var views = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name == "ExitView(Clone)").ToList();
		Assert.Equal(new Vector3(3f, 2f, -9900f), Assert.Single(views).transform.position);

		// Inside a game the home button takes the back key, once.
		var home = new GameObject("ButtonHome").AddComponent<PlayMakerFSM>();
		home.Fsm.AddState("Idle");
		home.Fsm.AddState("Home");
		home.Fsm.AddTransition("Idle", "Interface/HOMECkick", "Home");
		home.Fsm.AddTransition("Home", "Interface/HOMECkick", "Idle");
		// A ButtonHome FSM in the scene takes the back key, and Interface/HOMECkick moves it from
		// Idle to Home. After two presses it is still in Home, so only one event reached it.
		Host.Step();
		Host.Key(KeyCode.Escape);
		Host.Step();
		Host.Key(KeyCode.Escape);
		Host.Step();
		Assert.Equal("Home", home.ActiveStateName);
	}

	/// <summary>
	/// A tap plays Settings_Open forward, and taps are ignored while the clip plays. The next tap
	/// after the clip ends plays it backwards from the end.
	/// </summary>
	[Fact]
	public void SettingsButtonOpensThenClosesItsPanelAndTakesNoTouchWhilePlaying()
	{
		MainCamera();
		var button = new GameObject("Settings", typeof(BoxCollider), typeof(Animation));
		var panel = button.GetComponent<Animation>();
		panel.AddClip(new AnimationClip("Settings_Open", 0.5f), "Settings_Open");
		button.AddComponent<Menu_Settings_OpenButton>().animName = "Settings_Open";

		Host.Tap(button);
		Host.RunSeconds(0.2f);
		Assert.True(panel.IsPlaying("Settings_Open"));
		Assert.True(panel["Settings_Open"].speed > 0f);
		// This tap comes mid-clip and is ignored; the clip has ended by 0.5 seconds.
		Host.Tap(button);
		Host.RunSeconds(0.5f);
		Assert.False(panel.isPlaying);

		// The next tap plays it back from the end: the panel closes.
		Host.Tap(button);
		Host.RunSeconds(0.2f);
		Assert.True(panel.IsPlaying("Settings_Open"));
		Assert.True(panel["Settings_Open"].speed < 0f);
		// Playing 0.2 seconds backwards from 0.5 lands near 0.3, inside the asserted range.
		Assert.InRange(panel["Settings_Open"].time, 0.25f, 0.45f);
	}

	// ---- screen effects

	[Fact]
	public void TouchEffectFollowsTheFingerAndTheTrailFitsTheGameShown()
	{
		var main = MainCamera().GetComponent<Camera>();
		// The main camera has depth 2. The touch camera ends up at depth 12 and copies the main
		// camera's orthographic size of 5.
		main.depth = 2f;
		var fxCamera = new GameObject("TouchCamera", typeof(Camera));
		fxCamera.transform.position = new Vector3(0f, 0f, -10f);
		fxCamera.GetComponent<Camera>().orthographicSize = 1f;
		// TouchParams sizes the trail according to which of these three games are active.
		var games = Enumerable.Range(1, 3).Select(n => new GameObject("Game" + n)).ToArray();
		var trail = Child(new GameObject("Trail"), "Point", typeof(TrailRenderer));
		var spark = new GameObject("Spark");
		spark.transform.SetParent(_prefabs.transform);
		// The games and the trail point are set before Awake, as Placed arranges.
		Placed<TouchParams>("TouchParams", p => { p.firstGame = games[0]; p.secondGame = games[1]; p.thirdGame = games[2]; p.point = trail; });
		fxCamera.AddComponent<TouchEffect>().effectTouch = spark;

		// The spark is created under the touch camera and follows the pointer's world x and y at z
		// 5. TransparentFX is taken out of the main camera's culling mask.
		Host.PointerDown(main.WorldToScreenPoint(new Vector3(2f, 1f, 0f)));
		Host.Step();
		var effect = fxCamera.transform.Find("Spark(Clone)");
		Assert.True(effect.gameObject.activeSelf);
		Near(new Vector3(2f, 1f, 5f), effect.position);
		Assert.Equal(5f, fxCamera.GetComponent<Camera>().orthographicSize);
		Assert.Equal(12f, fxCamera.GetComponent<Camera>().depth);
		Assert.Equal(0, main.cullingMask & (1 << LayerMask.NameToLayer("TransparentFX")));
		Host.PointerMove(main.WorldToScreenPoint(new Vector3(-1f, 0.5f, 0f)));
		Host.Step();
		Near(new Vector3(-1f, 0.5f, 5f), effect.position);
		// With all three games active the trail is 390 wide and its parent is scaled 7. With the
		// third game hidden, these become 130 and 2.
		Assert.Equal(390f, trail.GetComponent<TrailRenderer>().startWidth);
		Assert.Equal(new Vector3(7f, 7f, 1f), trail.transform.parent.localScale);

		Host.PointerUp();
		games[2].SetActive(false);
		// The spark is still there 0.4 seconds after release and gone by 0.6 seconds.
		Host.RunSeconds(0.4f);
		Assert.True(effect);
		Assert.Equal(130f, trail.GetComponent<TrailRenderer>().startWidth);
		Assert.Equal(new Vector3(2f, 2f, 1f), trail.transform.parent.localScale);
		Host.RunSeconds(0.2f);
		Assert.False(effect);
	}

	/// <summary>
	/// ScreenDimmer with autoStart stops the screen from sleeping as soon as it wakes. It restores
	/// the system setting once startDelay has passed, which has happened by 1.1 seconds in all.
	/// </summary>
	[Fact]
	public void BackgroundEffectsRunOnTheirOwn()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		Placed<ScreenDimmer>("Dimmer", d => { d.autoStart = true; d.startDelay = 1f; });
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		// The star has a glow Period of 2 and a rotation speed of 90 degrees per second.
		var star = Placed<Star_Glow_Controller>("Star", g => { g.speedRotate = 90f; g.Period = 2f; }).gameObject;
		star.AddComponent<MeshRenderer>().material.color = new Color(1f, 0.5f, 0f, 1f);
		var bubble = new GameObject("Bubble", typeof(MeshRenderer), typeof(CircleMovement), typeof(SetRandomColor));
		bubble.transform.localScale = new Vector3(0.5f, 0.8f, 1f);
		Host.Step();

		Host.RunSeconds(0.5f);
		// After 0.5 seconds the star's alpha is sin(pi/4) and its RGB is unchanged. For the
		// rotation, 90 * 31 / 60 = 46.5 degrees backwards reads as 313.5 in Euler angles.
		Near(new Vector4(1f, 0.5f, 0f, Mathf.Sin(Mathf.PI / 4f)), star.GetComponent<Renderer>().material.color);
		// A quarter turn a second, backwards, over 31 frames.
		Assert.Equal(360f - 90f * 31f / 60f, star.transform.eulerAngles.z, 2);
		// CircleMovement and SetRandomColor act on the bubble. Its scale becomes equal in x and z,
		// near 0.5; its position stays within 200 by 500; its colour comes from Palette without
		// indices 4 to 7.
		var scale = bubble.transform.localScale;
		Assert.Equal(scale.x, scale.z);
		Assert.InRange(scale.x, 0.46f, 0.54f);
		Assert.InRange(Mathf.Abs(bubble.transform.localPosition.x), 0f, 200f);
		Assert.InRange(Mathf.Abs(bubble.transform.localPosition.y), 0f, 500f);
		var bubbleColor = bubble.GetComponent<Renderer>().material.color;
		Assert.Contains(bubbleColor, Palette.Take(4).Concat(Palette.Skip(8)));
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

		// Another 0.6 seconds passes startDelay, and the sleep timeout returns to the system
		// setting.
		Host.RunSeconds(0.6f);
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
	}

	/// <summary>
	/// Ten colours. The nameplate borders take theirs from this list, each plate a different one;
	/// without indices 4 to 7, it is also the set the bubble's colour is drawn from.
	/// </summary>
	static readonly Color[] Palette =
	{
		new Color(1f, 0.94f, 0f, 1f), new Color(1f, 0f, 0f, 1f), new Color(1f, 0.45f, 0f, 1f), new Color(1, 0.63f, 0, 1f), new Color(0.5f, 0f, 1f, 1f),
		new Color(0f, 0.78f, 1f, 1f), new Color(0f, 0.13f, 1f, 1f), new Color(0.43f, 0f, 0.43f, 1f), new Color(0f, 1f, 0f, 1f), new Color(0f, 0.86f, 0f, 1f),
	};
}
