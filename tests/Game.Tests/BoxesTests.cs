/*
 * Runs the boxes mini game's PlayMaker actions and components one at a time inside the simulated
 * engine. Obj builds the minimal object trees, optionally with a two-vertex square mesh so that
 * bounds have a size. BoxesPrefabs registers the character, box, letter and shadow prefabs under
 * the Resources paths the game loads. Fsm wraps an action in a two-state FSM, Run then Done, and
 * Run adds one Host.Step so the action has been entered before the assertions, with later frames
 * stepped explicitly. MainCamera gives the orthographic view whose half-height of 768 the layouts
 * are measured against, and the purchase tests use a fresh data folder that is reset again in
 * finally.
 */
using System;
using System.Linq;
using Assets.Scripts.Lornetra;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The letter boxes game, word pieces and animations with sound, run through PlayMakerFSM and Host.
/// The object trees are the minimal ones the code looks up in the editor's prefabs.
/// </summary>
[Collection("Engine")]
public class BoxesTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test starts from a reset Host, a quiet log
	/// and English, the language of the names and sounds expected below.
	/// </summary>
	public BoxesTests()
	{
		Host.Reset();
		Host.EchoLog = false;
		AppState.instance.currentLangStr = "en";
	}

	/// <summary>
	/// Size 768 is the half-height in world units, so the view spans y from -768 to 768, and the
	/// camera sits at z -10, which the depth checks below build on.
	/// </summary>
	static GameObject MainCamera(float size = 768f)
	{
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>().orthographicSize = size;
		cam.transform.position = new Vector3(0, 0, -10);
		return cam;
	}

	/// <summary>An object under parent, with a flat square mesh of the given size when size is above 0.</summary>
	static GameObject Obj(string name, GameObject parent = null, float size = 0f, params Type[] components)
	{
		var go = new GameObject(name, components);
		// worldPositionStays false keeps the new object's local values, so it lands on its
		// parent's origin.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		if (size > 0f)
		{
			// Two opposite corners are enough for the bounds: size 100 gives a box from (-50, -50,
			// 0) to (50, 50, 0).
			go.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(-size / 2, -size / 2, 0), new Vector3(size / 2, size / 2, 0) } };
			go.AddComponent<MeshRenderer>();
		}
		return go;
	}

	/// <summary>An FSM on go whose start state runs the actions, then "Done" on FINISHED or on the named events.</summary>
	static PlayMakerFSM Fsm(GameObject go, FsmStateAction action, params string[] events)
	{
		// An existing FSM is reused, so calling this twice on one object adds both sets of states
		// to the same FSM.
		var fsm = go.GetComponent<PlayMakerFSM>() ?? go.AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Run", action);
		fsm.Fsm.AddState("Done");
		// FINISHED is always appended, so an action that finishes by itself ends in Done.
		foreach (var e in events.Append("FINISHED")) fsm.Fsm.AddTransition("Run", e, "Done");
		return fsm;
	}

	/// <summary>Runs the action in an FSM on go for one frame.</summary>
	static PlayMakerFSM Run(GameObject go, FsmStateAction action, params string[] events)
	{
		var fsm = Fsm(go, action, events);
		// Steps one frame, so the action's enter has run before the caller asserts.
		Host.Step();
		return fsm;
	}

	/// <summary>
	/// Only log lines starting with Exception or Error fail a test; warnings are checked separately
	/// where they are expected.
	/// </summary>
	static void NoErrors() => Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception") || l.StartsWith("Error"));

	/// <summary>
	/// Positions come out of matrix products, so exact equality is replaced by a distance under
	/// 0.01.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);

	/// <summary>The prefabs of a boxes round: character, boxes of 1 to 5 letters in the six colours, letters and their shadows.</summary>
	static void BoxesPrefabs(string character, params string[] letters)
	{
		var pers = Obj(character);
		Obj("Character", pers, 400f);
		Obj("Parts", pers);
		Obj("Scenario", pers);
		// The prefab is kept inactive, so only the copies the game makes are live.
		pers.SetActive(false);
		Resources.Register("PREFABS/MiniGames/BoxesGame/CharactersPuzzle/" + character, pers);
		// All 30 boxes, named BOX_count_colour for 1 to 5 letters and 6 colours, so every box the
		// game asks for has a prefab.
		for (int count = 1; count <= 5; count++)
			for (int color = 1; color <= 6; color++)
			{
				var box = Obj("BOX_" + count + "_" + color);
				Obj("TEN_BOX", box);
				Obj("Tex", Obj("BOX", box));
				var mark = Obj("Marka", box, 0f, typeof(MeshFilter), typeof(MeshRenderer), typeof(PlayMakerFSM));
				// Letter slot k sits at x = 150 k inside the mark; a three-letter box, for
				// example, has slots at 150, 300 and 450.
				for (int k = 1; k <= count; k++) Obj("Letter_Control_" + k, mark).transform.localPosition = new Vector3(k * 150, 0, 0);
				Resources.Register("PREFABS/MiniGames/BoxesGame/Boxes/BOX_" + count + "_" + color, box);
			}
		foreach (var l in letters)
		{
			var letter = Obj(l);
			// Under each letter the chain Body/TELO_CONTROL/TELO holds LETTER, which gets a 100
			// wide mesh, and LETTER_CONTOUR.
			var telo = Obj("TELO", Obj("TELO_CONTROL", Obj("Body", letter, 0f, typeof(PlayMakerFSM))));
			Obj("LETTER", telo, 100f);
			Obj("LETTER_CONTOUR", telo);
			Resources.Register("PREFABS/LettersCharacters/" + l, letter);
			// Each letter also gets a 100 wide shadow prefab with its own FSM.
			var shadow = Obj("Shadow", null, 100f);
			shadow.AddComponent<PlayMakerFSM>();
			Resources.Register("PREFABS/MiniGames/BoxesGame/Boxes/Shadows/" + l, shadow);
		}
	}

	/// <summary>
	/// Fresh holder objects are made on each call, and letterNum and persNum pick the letter and
	/// which of its characters, both 1-based as in Alphabets.
	/// </summary>
	static ABC_Boxes_Init BoxesInit(int letterNum, int persNum) => new ABC_Boxes_Init
	{
		letterNum = letterNum, persNum = persNum, mainObjBoxes = Obj("Boxes"), parentForCreated = Obj("Created"),
		defice = Obj("Defice"), boxPar = Obj("BoxPart", null, 0f, typeof(Animation), typeof(PlayMakerFSM)), loaderTexScenar = Obj("Loader")
	};

	[Fact]
	public void BoxesInit_BuildsTheSyllableBoxesAndFitsTheCharacter()
	{
		MainCamera();
		BoxesPrefabs("APPLE", "A", "P", "L", "E");
		var init = BoxesInit(1, 1);
		// APPLE spells as the syllables A/P and P/L/E, which gives the two containers checked
		// below.
		Run(Obj("BOXI"), init);
		Host.Step();
		NoErrors();

		Assert.Equal("Character", init.storePers.Value.name);
		Assert.Equal("Parts", init.storeParts.Value.name);
		Assert.Equal("APPLE", init.storePers.Value.transform.parent.name);
		var containers = init.parentForCreated.Value.transform.Cast<Transform>().ToArray();
		Assert.Equal(new[] { "Container_A/P", "Container_P/L/E" }, containers.Select(c => c.name));
		Assert.All(containers, c => Assert.NotNull(c.GetComponent<EmptyGO_Destroyer>()));
		// The row of 1.56 + 1.87 box widths fits the 2048 wide view at most 1.3 times enlarged, on its bottom edge.
		Assert.Equal(new Vector3(1.3f, 1.3f, 1), containers[0].localScale);
		// Worked: a box is 375 high and scaled by 1.3, so its half is 243.75 and its centre is at
		// -768 + 243.75 = -524.25; the row is 1286.25 wide unscaled, and 2048 / 1286.25 ≈ 1.59, so
		// the 1.3 cap is what sets the scale.
		Assert.Equal(-768f + 1.3f * 375 / 2, containers[0].position.y, 2);
		// The first container's centre is at -(1.87 × 375 × 1.3) / 2 ≈ -455.81, and the second
		// sits 3.43 × 375 × 1.3 / 2 ≈ 836.06 further right, at about 380.25.
		Assert.Equal(-(1.56f + 1.87f - 1.56f) * 375 * 1.3f / 2, containers[0].position.x, 2);
		Assert.Equal(containers[0].position.x + (1.56f + 1.87f) * 375 * 1.3f / 2, containers[1].position.x, 2);
		for (int i = 0; i < 2; i++)
		{
			var part = containers[i].GetChild(0).GetComponent<PlayMakerFSM>().FsmVariables;
			// Each box's entrance starts 0.15 s after the previous one: 0.7 to 0.8 s for the first
			// box and 0.85 to 0.95 s for the second.
			Assert.InRange(part.GetFsmFloat("WaitTime").Value, 0.7f + 0.15f * i, 0.8f + 0.15f * i);
			// Only the first box uses the Box_In_ animations, and later boxes use BoxXX_In_.
			Assert.StartsWith(i == 0 ? "Box_In_" : "BoxXX_In_", part.GetFsmString("AnimName").Value);
			// countNeeded is the box's letter count: 2 for A/P and 3 for P/L/E.
			Assert.Equal(i + 2, part.GetFsmInt("countNeeded").Value);
			Assert.Equal("TEN_BOX", part.GetFsmGameObject("Ten_GO").Value.name);
			var mark = containers[i].gameObject.FindChild("Marka");
			// Each mark's FSM gets the lower-case syllable as the name of the sound to say.
			Assert.Equal(new[] { "ap", "ple" }[i], mark.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmString("SyllableSoundName").Value);
			Assert.True(mark.GetComponent<MeshFilter>().mesh.vertexCount > 0);
		}
		var letters = Object.FindObjectsOfType<PlayMakerFSM>().Where(f => f.name.StartsWith("LETTER_")).ToArray();
		// There is one LETTER_ object per spelled letter, so P appears twice.
		Assert.Equal(new[] { "LETTER_A", "LETTER_P", "LETTER_P", "LETTER_L", "LETTER_E" }, letters.Select(f => f.name));
		// Worked for the fifth letter, E: 0.7 + 0.3 + 1.15 + 0.1 + 0.6 = 2.85 s.
		Assert.Equal(0.7f + 0.15f * 2 + 1.15f + 0.1f + 0.15f * 4, letters[4].FsmVariables.GetFsmFloat("WaitTime").Value, 4);
		// For that letter WaitTime2 is 0.15 + 0.5 = 0.65 s.
		Assert.Equal(0.15f + 0.5f, letters[4].FsmVariables.GetFsmFloat("WaitTime2").Value, 4);
		var pic = init.storePers.Value.GetComponent<Renderer>().bounds;
		// The picture fills the height above the boxes, 25 below the top edge, centred.
		Assert.Equal(768f - 25f, pic.max.y, 1);
		// Worked: the top edge is at 768, so the picture's top is at 743, and the picture is
		// centred on x = 0.
		Assert.Equal(0f, pic.center.x, 1);
		// The width is at least the Character mesh's own 400 and no wider than the view less 25 on
		// each side.
		Assert.InRange(pic.size.x, 400f, 2048f - 50f);
		// Worked: 0.3 + 0.7 + 1.15 + 0.1 + 0.5 + 0.75 = 3.5 s for two boxes and five letters.
		Assert.Equal(2 * 0.15f + 0.7f + 1.15f + 0.1f + 0.5f + 0.15f * 5, init.storeWaitTime.Value, 4);
	}

	[Fact]
	public void BoxesInit_InLettersMode_GivesEachLetterABox_TheDashASmallOne_TheSpaceAGap()
	{
		// OneCharMode 1 switches to letters mode, with one box per letter.
		PlayerPrefs.SetInt("OneCharMode", 1);
		MainCamera();
		BoxesPrefabs("XRAYFISH", "X", "R", "A", "Y", "F", "I", "S", "H");
		// Letter 24 with character 2 is XRAYFISH, which spells as X, -, R/A/Y, space, F/I/S/H.
		var init = BoxesInit(24, 2);
		Run(Obj("BOXI"), init);
		Host.Step();
		NoErrors();

		var boxes = init.parentForCreated.Value.transform.Cast<Transform>().ToArray();
		// Substring(10) drops the Container_ prefix, and the space gets no box of its own.
		Assert.Equal("X - R A Y F I S H", string.Join(" ", boxes.Select(c => c.name.Substring(10))));
		// The dash's letter is shrunk to a quarter of its size.
		Assert.Equal(Vector3.one / 4, boxes[1].gameObject.FindChild("-").transform.localScale);
		// In letters mode the mark under each letter box is hidden, apart from the dash's box.
		Assert.All(boxes.Where(b => b.name != "Container_-"), b => Assert.False(b.gameObject.FindChild("Marka").GetComponent<Renderer>().enabled));
		// A space is 0.66 of a box: Y to F is 1.66 boxes, R to A one.
		Assert.Equal(1.66f * (boxes[3].position.x - boxes[2].position.x), boxes[5].position.x - boxes[4].position.x, 2);
		// Worked: 1.5 + 0.7 + 0.5 + 0.1 + 0.5 + 1.2 = 4.5 s.
		Assert.Equal(10 * 0.15f + 0.7f + 0.5f + 0.1f + 0.5f + 0.15f * 8, init.storeWaitTime.Value, 4);
	}

	[Fact]
	public void BoxesInit_EnteredAgainForTheNextLetter_WaitsForThatRoundsLettersOnly()
	{
		MainCamera();
		BoxesPrefabs("APPLE", "A", "P", "L", "E");
		var init = BoxesInit(1, 1);
		var fsm = Run(Obj("BOXI"), init);
		// The round ends: its boxes and letters go; the next letter's round starts.
		foreach (Transform box in init.parentForCreated.Value.transform) Object.Destroy(box.gameObject);
		// One frame lets the destroyed boxes go before the next round's prefabs are registered.
		Host.Step();
		BoxesPrefabs("BIRD", "B", "I", "R", "D");
		init.letterNum.Value = 2;
		// Entering Run again reruns the same action instance, now for letter 2, BIRD.
		fsm.SetState("Run");
		NoErrors();
		// Worked: 0.15 + 0.7 + 1.15 + 0.1 + 0.5 + 0.6 = 3.2 s for one box of four letters, with
		// nothing added from the APPLE round.
		Assert.Equal(1 * 0.15f + 0.7f + 1.15f + 0.1f + 0.5f + 0.15f * 4, init.storeWaitTime.Value, 4);
	}

	[Theory]
	[InlineData(1, 1, false, "Part100 Part80 Part50|Part30 Part10")]
	[InlineData(1, 1, true, "Part100|Part80|Part50|Part30|Part10")]
	[InlineData(24, 2, false, "Part100 Part80|Part50|Part30 Part10")]
	public void DetaliPickByLetter_GroupsThePartsBySizeOneGroupPerBox(int letterNum, int persNum, bool oneChar, string groups)
	{
		// In these rows, APPLE in syllables mode has two boxes (3 + 2 parts), in letters mode five
		// (one part each), and XRAYFISH in syllables mode has four boxes: X, -, RAY and FISH.
		PlayerPrefs.SetInt("OneCharMode", oneChar ? 1 : 0);
		var parts = Obj("Parts");
		// The parts are added out of order, and the groups come out largest first: 100, 80, 50,
		// 30, 10.
		foreach (var size in new[] { 30, 100, 50, 80, 10 }) Obj("Part" + size, parts, size, typeof(PlayMakerFSM));
		// A one-state template, to which each part's FSM is switched.
		var detal = FsmTemplate.Create("Detal", f => f.AddState("Detal"));
		Run(Obj("BOXI"), new BOX_DetaliPickByLetter { partsParent = parts, LetterNum = letterNum, PersKey = persNum, detal = detal });
		Host.Step();

		NoErrors();
		// The parts are moved into new group children of Parts, one group per box, and the names
		// are read group by group.
		Assert.Equal(groups, string.Join("|", parts.transform.Cast<Transform>().Select(g => string.Join(" ", g.Cast<Transform>().Select(t => t.name)))));
		Assert.All(parts.GetComponentsInChildren<PlayMakerFSM>(), f =>
		{
			Assert.Equal("Detal", f.ActiveStateName);
			Assert.NotNull(f.GetComponent<BoxCollider>());
		});
	}

	[Fact]
	public void DetaliPickByLetter_FitsTheCollidersToTheParts_SoOnlyTheBigPartTakesLonger()
	{
		var parts = Obj("Parts");
		// The collider must follow each part's 100 or 30 mesh, or the size check below could not
		// tell the parts apart.
		GameObject big = Obj("Part100", parts, 100f, typeof(PlayMakerFSM)), small = Obj("Part30", parts, 30f, typeof(PlayMakerFSM));
		Run(Obj("BOXI"), new BOX_DetaliPickByLetter { partsParent = parts, LetterNum = 1, PersKey = 1, detal = FsmTemplate.Create("Detal", f => f.AddState("Detal")) });

		foreach (var (part, time) in new[] { (big, 2f), (small, 1f) })
		{
			// SpecifyGameObject points the action at the part rather than at the Timer object that
			// runs it; with maxSize 50, only the 100 part has its time doubled from 1 to 2.
			var change = new BOX_ChangeTimeForBigPart { owner = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = part }, time = 1f, maxSize = 50f, timeMuliply = 2f };
			Run(Obj("Timer"), change);
			Assert.Equal(time, change.time.Value);
		}
	}

	[Fact]
	public void MarkaParentResize_GivesTheMarkTheFirstChildsScaleLeavingTheChildrenInPlace()
	{
		foreach (var toOne in new[] { false, true })
		{
			var mark = Obj("Marka");
			var a = Obj("A", mark);
			a.transform.localPosition = new Vector3(100, 0, 0);
			a.transform.localScale = new Vector3(2, 2, 1);
			var b = Obj("B", mark);
			// With toOne false the mark takes its first child's scale (2, 2, 1), and with toOne
			// true it stays at one.
			Run(mark, new BOX_MarkaParentResize { parent = new FsmOwnerDefault(), toOne = toOne });

			Assert.Equal(toOne ? Vector3.one : new Vector3(2, 2, 1), mark.transform.localScale);
			// Either way the children keep their world scale and position and stay under the mark.
			Assert.Equal(new Vector3(2, 2, 1), a.transform.lossyScale);
			Assert.Equal(new Vector3(100, 0, 0), a.transform.position);
			Assert.Equal(Vector3.one, b.transform.lossyScale);
			Assert.Same(mark.transform, b.transform.parent);
		}
	}

	[Fact]
	public void ChangeScaleBoxForIPH_ScalesByTheMultiplierOfTheScreen()
	{
		var change = new BOXES_ChangeScaleBoxForIPH { iph4 = false, iph5 = true, mult4 = 0.8f, mult5 = 0.9f, scale = new Vector3(1, 2, 1), floatScale = 2f };
		var fsm = Run(Obj("Box"), change);

		// iph5 is the flag that is set, so mult5 0.9 applies: (1, 2, 1) × 0.9 and 2 × 0.9 = 1.8,
		// after which the action finishes into Done.
		Assert.Equal(new Vector3(0.9f, 1.8f, 0.9f), change.scale.Value);
		Assert.Equal(1.8f, change.floatScale.Value, 4);
		Assert.Equal("Done", fsm.ActiveStateName);
	}

	[Fact]
	public void Flappers_ShowTheCardsOfTheCentredLetter_ATapPicksTheCharacter()
	{
		MainCamera();
		var boxes = Obj("Boxes");
		foreach (var letter in new[] { "A", "B" })
			Obj(letter, Obj("Letter_Control", Obj("Body", Obj("Box" + letter, boxes))));
		// Box A stays at the origin, the centre of the view, while B is moved 2000 to the right,
		// out of it.
		boxes.transform.GetChild(1).position = new Vector3(2000, 0, 0);
		// Card pictures are loaded from Cards/Prefabs by character name: APPLE and AIRPLANE for A,
		// and BIRD, BEAR and BULL for B.
		foreach (var name in new[] { "APPLE", "AIRPLANE", "BIRD", "BEAR", "BULL" }) Resources.Register("Cards/Prefabs/" + name, Obj(name, null, 100f));
		var frames = Obj("Frames");
		Obj("Frame1", frames);
		Obj("Frame2", frames);
		// The card prefab, out of view: its Flapper clip poses the card in the row.
		var card = Obj("Card", null, 0f, typeof(Animation), typeof(BoxCollider));
		card.transform.position = new Vector3(5000, 0, 0);
		card.GetComponent<Animation>().AddClip(new AnimationClip("Flapper", 1f), "Flapper");
		card.AddComponent<BOX_Flapper_Control>();
		// BOXI's FSM moves to Chosen only on UI_CHOOSE_ACTIVE_PERS, which a card tap must send.
		var boxi = Obj("BOXI").AddComponent<PlayMakerFSM>();
		boxi.Fsm.AddState("Play");
		boxi.Fsm.AddState("Chosen");
		boxi.Fsm.AddTransition("Play", "UI_CHOOSE_ACTIVE_PERS", "Chosen");
		var flappers = Obj("Flappers").AddComponent<BOX_Flappers_Controller>();
		flappers.Box = card;
		flappers.FlapperParent = frames;
		flappers.BoxesParent = boxes;
		flappers.startedMoveSpd = flappers.destroyMoveSpd = 10f;

		Host.RunSeconds(0.5f);
		NoErrors();
		// The row sits 30 below the top edge, at y = 768 - 30 = 738 and z 1.
		Assert.Equal(new Vector3(0, 768 - 30, 1), flappers.transform.position);
		var cards = flappers.GetComponentsInChildren<BOX_Flapper_Control>();
		// The picture is the card's grandchild, and two characters give PersCount.Two.
		Assert.Equal(new[] { "APPLE(Clone)", "AIRPLANE(Clone)" }, cards.Select(c => c.transform.GetChild(0).GetChild(0).name));
		Assert.All(cards, c => Assert.Equal(BOX_Flapper_Control.PersCount.Two, c.pc));
		// The stand-in does not evaluate clips: the test lays the cards out as the clip does.
		cards[0].transform.position = new Vector3(-300, 500, 0);
		cards[1].transform.position = new Vector3(300, 500, 0);
		// Tapping the second card stores 2 in the global Pers_Num and moves BOXI to Chosen.
		Host.Tap(cards[1].gameObject);
		Host.RunSeconds(0.3f);
		Assert.Equal(2, FsmVariables.GlobalVariables.GetFsmInt("Pers_Num").Value);
		Assert.Equal("Chosen", boxi.ActiveStateName);

		// Another letter scrolled to the centre: the cards slide out and the new letter's come.
		boxes.transform.GetChild(0).position = new Vector3(-2000, 0, 0);
		boxes.transform.GetChild(1).position = Vector3.zero;
		// A full second lets the old cards leave and B's three cards arrive.
		Host.RunSeconds(1f);
		cards = flappers.GetComponentsInChildren<BOX_Flapper_Control>();
		Assert.Equal(new[] { "BIRD(Clone)", "BEAR(Clone)", "BULL(Clone)" }, cards.Select(c => c.transform.GetChild(0).GetChild(0).name));
		Assert.Equal(BOX_Flapper_Control.PersCount.Three, cards[2].pc);
	}

	/// <summary>A part flying from (-500, -300) to (500, -300) under the gravity 4000, peaking halfway to the top edge: 1.0334 s.</summary>
	static PlayMakerFSM FlyPart(out BOX_DetalMoveByCurve move)
	{
		// The camera supplies the top edge of 768 that sets the height of the arc.
		MainCamera();
		var part = Obj("Part");
		part.transform.position = new Vector3(-500, -300, 5);
		move = new BOX_DetalMoveByCurve { gameObject = new FsmOwnerDefault(), TargetPosition = new Vector3(500, -300, 0), Gravity = 4000f };
		return Run(part, move);
	}

	[Fact]
	public void DetalMoveByCurve_FliesAnArcToTheTarget()
	{
		var fsm = FlyPart(out var move);
		var part = fsm.transform;
		// Worked: the peak is (768 + 300) / 2 = 534 above the start, so rising takes √(2 × 534 /
		// 4000) ≈ 0.5167 s and the whole flight ≈ 1.0334 s.
		var time = 2 * Mathf.Sqrt(2f * (768 + 300) / 2 / 4000f);
		Assert.Equal(time, move.storeTime.Value, 3);

		// Stops one 60 Hz frame short of half the flight, where the part is at the apex: x 0 and y
		// -300 + 534 = 234.
		Host.RunSeconds(time / 2 - 1f / 60);
		Assert.Equal(0f, part.position.x, 0);
		Assert.Equal(234f, part.position.y, 0);
		// z keeps the start's 5 during the flight, and only the end snaps to the target, z 0
		// included.
		Assert.Equal(5f, part.position.z);
		Assert.True(Host.RunUntil(() => fsm.ActiveStateName == "Done", 40));
		Assert.Equal(new Vector3(500, -300, 0), part.position);
	}

	[Fact]
	public void DetalMoveByCurve_EnteredAgain_FliesTheWholeArcAgain()
	{
		var fsm = FlyPart(out var move);
		// AGAIN leads from Done back to Run, so the action can be entered a second time.
		fsm.Fsm.AddTransition("Done", "AGAIN", "Run");
		Assert.True(Host.RunUntil(() => fsm.ActiveStateName == "Done", 80));

		fsm.transform.position = new Vector3(-500, -300, 5);
		fsm.SendEvent("AGAIN");
		Host.Step();
		Assert.Equal("Run", fsm.ActiveStateName);
		// After one frame the part is within 20 of the start, so the flight restarted rather than
		// carrying on from where it ended.
		Assert.InRange(fsm.transform.position.x, -500f, -480f);
	}

	[Fact]
	public void PosForRazbeganiye_PicksAPointOffScreenLeftOrRight()
	{
		var part = Obj("Part");
		part.transform.position = new Vector3(1, 2, 3);
		var pos = new BOX_PosForRazbeganiye { gameObject = new FsmOwnerDefault() };
		Run(part, pos);

		// The point is off screen: 2000 to 3000 out on either side, beyond the view's 1024
		// half-width, with the depth kept.
		Assert.InRange(Mathf.Abs(pos.StoreV3.Value.x), 2000f, 3000f);
		Assert.InRange(pos.StoreV3.Value.y, -1600f, 1600f);
		Assert.Equal(3f, pos.StoreV3.Value.z);
	}

	[Fact]
	public void GetRightBegAnim_RunsTowardTheTarget()
	{
		foreach (var (x, anim) in new[] { (100f, "Run_R"), (-100f, "Run_L") })
		{
			// A target to the right gives Run_R, and a target to the left gives Run_L.
			var get = new BOXES_GetRightBegAnim { owner = new FsmOwnerDefault(), posTo = new Vector3(x, 0, 0), animR = "Run_R", animL = "Run_L" };
			Run(Obj("Part"), get);
			Assert.Equal(anim, get.storeAnim.Value);
		}
	}

	[Fact]
	public void ChangeTimeForBigPart_SlowsOnlyPartsLargerThanTheLimit()
	{
		// 300 is over the limit of 200, so the first part's time doubles; 150 and 100 are not, so
		// the second part's time stays 1.
		foreach (var (size, time) in new[] { (new Vector3(100, 300, 1), 2f), (new Vector3(150, 100, 1), 1f) })
		{
			var part = Obj("Part", null, 0f, typeof(BoxCollider));
			part.GetComponent<BoxCollider>().size = size;
			var change = new BOX_ChangeTimeForBigPart { owner = new FsmOwnerDefault(), time = 1f, maxSize = 200f, timeMuliply = 2f };
			Run(part, change);
			Assert.Equal(time, change.time.Value);
		}
	}

	[Fact]
	public void CorrectBoxCollSize_WidensASmallColliderToTheMinimumKeepingItsDepth()
	{
		var part = Obj("Part", null, 0f, typeof(BoxCollider));
		// Worked: scale (2, 4, 1) makes the collider 20 by 160 in the world; 20 is under 100, so
		// local x becomes 100 / 2 = 50, while y stays 40 and the depth 30 is kept.
		part.transform.localScale = new Vector3(2, 4, 1);
		part.GetComponent<BoxCollider>().size = new Vector3(10, 40, 30);
		Run(part, new BOXES_CorrectBoxCollSize { gameObject = new FsmOwnerDefault(), minSize = 100f });

		Assert.Equal(new Vector3(50, 40, 30), part.GetComponent<BoxCollider>().size);
	}

	[Fact]
	public void AddBoxCollSize_GrowsTheColliderKeepingItsDepth()
	{
		var part = Obj("Part", null, 0f, typeof(BoxCollider));
		part.GetComponent<BoxCollider>().size = new Vector3(10, 20, 30);
		Run(part, new SCREEN_addBoxCollSize { gameObject = new FsmOwnerDefault(), addSize = new Vector2(5, 6) });

		// (5, 6) is added to x and y, and z is left as it was.
		Assert.Equal(new Vector3(15, 26, 30), part.GetComponent<BoxCollider>().size);
	}

	[Fact]
	public void AutoScalingBoxCollider_EnlargesTheSmallCollidersBelowTheOwner()
	{
		var owner = Obj("Parts", null, 0f, typeof(BoxCollider));
		var small = Obj("Small", owner, 0f, typeof(BoxCollider));
		var deep = Obj("Deep", Obj("Group", owner), 0f, typeof(BoxCollider));
		var wide = Obj("Wide", owner, 0f, typeof(BoxCollider));
		var big = Obj("Big", owner, 0f, typeof(BoxCollider));
		small.GetComponent<BoxCollider>().size = deep.GetComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		wide.GetComponent<BoxCollider>().size = new Vector3(900, 100, 1);
		big.GetComponent<BoxCollider>().size = new Vector3(900, 600, 1);
		// Worked with scaleCoof 2: colliders with a 100 side, nested or not, are doubled on all
		// three axes, while the 900 by 600 collider and the owner's own are left as they are.
		Run(owner, new AutoScalingBoxCollider { owner = new FsmOwnerDefault(), scaleCoof = 2f });

		Assert.Equal(new Vector3(200, 200, 2), small.GetComponent<BoxCollider>().size);
		Assert.Equal(new Vector3(200, 200, 2), deep.GetComponent<BoxCollider>().size);
		Assert.Equal(new Vector3(1800, 200, 2), wide.GetComponent<BoxCollider>().size);
		Assert.Equal(new Vector3(900, 600, 1), big.GetComponent<BoxCollider>().size);
		Assert.Equal(Vector3.one, owner.GetComponent<BoxCollider>().size);
	}

	[Fact]
	public void ChangingOffset_BringsTheDetalForwardAndOnWideScreensEnlargesASmallOne()
	{
		var camera = MainCamera().GetComponent<Camera>();
		// At 16:9 the small detal is enlarged 1.5 times and shifted by (-100, 100), and at 4:3 it
		// keeps its place and scale; in both it is brought to z -8500.
		foreach (var (aspect, scale, pos) in new[] { (16f / 9, 1.5f, new Vector3(-90, 120, -8500)), (4f / 3, 1f, new Vector3(10, 20, -8500)) })
		{
			camera.aspect = aspect;
			var detal = Obj("Detal", null, 100f);
			detal.transform.position = new Vector3(10, 20, 0);
			var offset = new ChangingOffset { currentDetail = new FsmOwnerDefault(), bigScaleValue = Vector3.one, increaseCoof = 1.5f };
			Run(detal, offset);
			Assert.Equal(pos, offset.posWithOffset.Value);
			Assert.Equal(Vector3.one * scale, offset.bigScaleValue.Value);
		}
	}

	[Fact]
	public void ShadowBlink_PulsesTheLettersShadowOrHighlightsTheDetalUntilRemoved()
	{
		var shadows = Obj("Shadows");
		var shadow = Obj("Shadow_A", Obj("Control", shadows), 10f);
		var other = Obj("Shadow_B", shadows, 10f);
		// With isLetter set, the shadow is found by the letter's name, Letter_A to Shadow_A, even
		// under an extra holder, and Shadow_B is left untouched.
		Run(Obj("Add"), new BOX_AddShadowBlink { parentShadow = shadows, parentGo = Obj("Letter_A"), isLetter = true });
		Host.RunSeconds(0.5f);
		Assert.NotNull(shadow.GetComponent<Shadow_Blink>());
		Assert.Null(other.GetComponent<Shadow_Blink>());
		// Half a second in, the pulse has made the shadow almost transparent.
		Assert.InRange(shadow.GetComponent<Renderer>().material.color.a, 0f, 0.1f);
		Run(Obj("Remove"), new BOX_RemoveShadowBlink { ParentShadow = shadows, isLetter = true });
		Host.Step();
		Assert.Null(shadow.GetComponent<Shadow_Blink>());
		// Removing the pulse restores full opacity.
		Assert.Equal(1f, shadow.GetComponent<Renderer>().material.color.a);

		var detal = Obj("Detal", null, 10f);
		// Without isLetter, the object itself is highlighted instead of a shadow.
		Run(Obj("Add"), new BOX_AddShadowBlink { parentShadow = detal, isLetter = false });
		Host.RunSeconds(1f);
		var material = detal.GetComponent<Renderer>().material;
		// After a second it carries the outline shader in a translucent dark green.
		Assert.Equal("Custom/OutlineShader2", material.shader.name);
		Assert.Equal(new Color(0f, 0.3f, 0f, 0.6f), material.color);
		Run(Obj("Remove"), new BOX_RemoveShadowBlink { ParentShadow = detal, isLetter = false });
		Host.Step();
		Assert.Null(detal.GetComponent<HighlightingDetail>());
	}

	[Fact]
	public void SetShader_ChangesTheShaderAndItsColour()
	{
		var part = Obj("Part", null, 10f);
		// The shader is replaced, and the colour is set through the named property.
		Run(part, new BOX_SetShader { gameObject = new FsmOwnerDefault(), shaderName = "Unlit/Color", colorProp = "_Color", mainColor = Color.red });

		Assert.Equal("Unlit/Color", part.GetComponent<Renderer>().material.shader.name);
		Assert.Equal(Color.red, part.GetComponent<Renderer>().material.color);
	}

	[Fact]
	public void SetOutlineShader_SetsTheOutlinePropertiesTheShaderHas()
	{
		var part = Obj("Part", null, 10f);
		var material = part.GetComponent<Renderer>().material;
		// The floats are put on the material first, and _OutlineColor is never added, so the
		// action must handle a property the material lacks.
		material.SetFloat("_Outline", 0f);
		material.SetFloat("_TexInfluence", 0f);
		Run(part, new BOX_SetOutlineShader
		{
			gameObject = new FsmOwnerDefault(), shaderName = "Custom/OutlineShader2", sizeProp = "_Outline", outlineSize = 4f, mainTexInfluence = 0.5f,
			colorProp = "_OutlineColor", outlineColor = Color.green, mainColorProp = "_Color", mainOutlineColor = Color.blue
		});

		Assert.Equal("Custom/OutlineShader2", material.shader.name);
		Assert.Equal(4f, material.GetFloat("_Outline"));
		Assert.Equal(0.5f, material.GetFloat("_TexInfluence"));
		Assert.Equal(Color.blue, material.color);
		// A property the material lacks is not created: the colour is logged instead, and
		// _Sharpness never appears.
		Assert.False(material.HasProperty("_OutlineColor"));
		Assert.False(material.HasProperty("_Sharpness"));
		Assert.Contains("Log: hasn't color Prop  _OutlineColor", Host.Log);
	}

	[Fact]
	public void SentPersAnaliticsEvent_ReportsTheCharacterAndModeByLanguage()
	{
		// Letter 2, character 2 is BEAR; with OneCharMode unset the mode reported is Syllables,
		// and the event name ends with the language.
		Run(Obj("BOXI"), new BOX_SentPersAnaliticsEvent { LetterNum = 2, PersNum = 2 });

		var sent = Assert.Single(UnityEngine.Analytics.Analytics.Events);
		Assert.Equal("ZZZ_PersClick_en", sent.name);
		Assert.Equal("BEAR", sent.data["Pers"]);
		Assert.Equal("Syllables", sent.data["GameMode"]);
	}

	[Fact]
	public void EmptyGODestroyer_RemovesTheContainerOnceItsLastChildIsGone()
	{
		var container = Obj("Container", null, 0f, typeof(EmptyGO_Destroyer));
		var box = Obj("Box", container);
		// After three frames with a child, the container is still there.
		Host.Run(3);
		Assert.True(container);

		Object.Destroy(box);
		// Within two frames of its last child going, the container has destroyed itself.
		Host.Run(2);
		Assert.False(container);
	}

	[Fact]
	public void CheatButton_FirstTapBlowsUpTheBoxes_SecondClearsThePartsAndThenItGoes()
	{
		MainCamera();
		var nums = Obj("Nums");
		Obj("Num", nums);
		var boxes = Obj("Boxes");
		var box = Obj("Box", boxes);
		Obj("Letter_Control_1", box);
		Obj("Letter_Control_2", box);
		// The box's FSM records the events it receives, which are counted below.
		var boxFsm = box.AddComponent<PlayMakerFSM>();
		boxFsm.Fsm.AddState("Box");
		var parts = Obj("Parts");
		Obj("Part", parts);
		var pers = Obj("Pers", null, 10f);
		FsmVariables.GlobalVariables.GetFsmGameObject("BOX_Pers").Value = pers;
		// The BoxCollider gives the taps something to hit.
		var cheat = Obj("Cheat", null, 0f, typeof(BoxCollider)).AddComponent<BOX_CheatButton>();
		cheat.nums = new[] { nums };
		cheat.detaliPar = parts;
		cheat.boxesPar = boxes;
		// The top right corner of the 2048 x 1536 view.
		Assert.Equal(new Vector3(1024 - 120, 768 - 240, 0), cheat.transform.position);

		// The position asserted above works out to 1024 - 120 = 904 and 768 - 240 = 528; the first
		// tap empties Nums and sends Kaboom to the box three times, but leaves the parts.
		Host.Tap(cheat.gameObject);
		Host.RunSeconds(0.3f);
		Assert.Equal(0, nums.transform.childCount);
		Assert.Equal(1, parts.transform.childCount);
		Assert.Equal(3, boxFsm.Fsm.EventsSent.Count(e => e == "Kaboom"));

		// The second tap removes the parts and changes the character's shader, and the cheat
		// component then destroys itself while its object stays.
		Host.Tap(cheat.gameObject);
		Host.RunSeconds(0.3f);
		Assert.Equal(0, parts.transform.childCount);
		Assert.Equal("Unlit/AndroidTransparentCaltavel", pers.GetComponent<Renderer>().material.shader.name);
		Assert.False(cheat);
		Assert.True(cheat.gameObject);
	}

	[Fact]
	public void BroadcastOnDestroy_TellsEveryFsmWhenThePartGoes()
	{
		var listener = Obj("Listener").AddComponent<PlayMakerFSM>();
		listener.Fsm.AddState("Wait");
		listener.Fsm.AddState("Heard");
		listener.Fsm.AddTransition("Wait", "PART_GONE", "Heard");
		var part = Obj("Part");
		// Destroying the part must broadcast PART_GONE to every FSM, which moves the listener from
		// Wait to Heard.
		part.AddComponent<Broadcast_FSM_Event_OnDestroy>().eventName = "PART_GONE";
		Host.Step();

		Object.Destroy(part);
		Host.Step();
		Assert.Equal("Heard", listener.ActiveStateName);
		Assert.Equal(new[] { "PART_GONE" }, PlayMakerFSM.Broadcasts);
	}

	/// <summary>
	/// Pointer input is in screen space, so world points are converted through the main camera.
	/// </summary>
	static Vector3 ScreenAt(float x, float y) => Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));

	/// <summary>A part at (-300, 0) grabbed 10 left and below its centre, in a drag state that ends on ARRIVED or UP.</summary>
	static PlayMakerFSM Grab(FollowMouse_Number follow)
	{
		var part = Obj("Part");
		part.transform.position = new Vector3(-300, 0, 0);
		follow.gameObject = new FsmOwnerDefault();
		// Reuses the test's camera if one already exists.
		follow.cameraObj = Camera.main ? Camera.main.gameObject : MainCamera();
		follow.ArrivedEvent = FsmEvent.GetFsmEvent("ARRIVED");
		follow.CustomMouseUpEvent = FsmEvent.GetFsmEvent("UP");
		follow.CheckedDistanceToVedro = 50f;
		follow.needRotateToZero = false;
		// The pointer goes down before the FSM is added, 10 left of and below the part's centre,
		// so the drag keeps an offset of (10, 10).
		Host.PointerDown(ScreenAt(-310, -10));
		var fsm = Fsm(part, follow, "ARRIVED", "UP");
		Host.Step();
		return fsm;
	}

	static PlayMakerFSM Bucket()
	{
		var bucket = Obj("Vedro");
		bucket.transform.position = new Vector3(400, -200, 0);
		var timer = bucket.AddComponent<PlayMakerFSM>();
		timer.Fsm.AddState("Timer");
		return timer;
	}

	[Fact]
	public void FollowMouse_PartFollowsThePointerToTheBucket()
	{
		var bucket = Bucket();
		var fsm = Grab(new FollowMouse_Number { Vedro = bucket.gameObject });
		var part = fsm.transform;
		// Worked: the part is brought to z = -10 + 8000 = 7990.
		Near(new Vector3(-300, 0, -10 + 8000), part.position);

		Host.PointerMove(ScreenAt(100, 50));
		Host.Step();
		// The pointer at (100, 50) plus the (10, 10) offset gives (110, 60).
		Near(new Vector3(110, 60, 7990), part.position);
		Assert.Equal("Run", fsm.ActiveStateName);
		// This puts the part at (380, -190), about 22 from the bucket at (400, -200) and within
		// the 50 checked, so ARRIVED is sent.
		Host.PointerMove(ScreenAt(370, -200));
		Host.Step();
		Assert.Equal("Done", fsm.ActiveStateName);
		Assert.Contains("ARRIVED", fsm.Fsm.EventsSent);
	}

	[Fact]
	public void FollowMouse_BucketTimerIsUpdatedOnceAFrame()
	{
		var bucket = Bucket();
		Grab(new FollowMouse_Number { Vedro = bucket.gameObject });
		Host.Run(4);

		// The grab's frame plus four more frames give five UpdateTimer events, one per frame.
		Assert.Equal(5, bucket.Fsm.EventsSent.Count(e => e == "UpdateTimer"));
	}

	[Fact]
	public void FollowMouse_LetterLooksForItsShadowAfterTheWait_AndMouseUpDropsIt()
	{
		var shadows = Obj("Shadows");
		var shadow = Obj("Shadow_A", Obj("Control", shadows));
		shadow.transform.position = new Vector3(200, 0, 50);
		Obj("Shadow_B", shadows).transform.position = new Vector3(-300, 0, 0);
		var follow = new FollowMouse_Number { isLetter = true, shadowsParent = shadows, goParents = Obj("Letter_A"), timeToWait = 0.5f };
		var fsm = Grab(follow);
		// The pointer at (190, -10) plus the offset puts the letter at (200, 0), over Shadow_A.
		Host.PointerMove(ScreenAt(190, -10));
		// 0.4 s is under timeToWait 0.5, so there is no match yet; by 0.6 s the shadow is stored
		// and the state has ended.
		Host.RunSeconds(0.4f);
		Assert.Equal("Run", fsm.ActiveStateName);
		Host.RunSeconds(0.2f);
		Assert.Equal("Done", fsm.ActiveStateName);
		Assert.Same(shadow, follow.shadowStore.Value);

		// A second grab with default settings, where releasing the pointer sends UP.
		var drop = Grab(new FollowMouse_Number());
		Host.PointerUp();
		Host.Step();
		Assert.Equal("Done", drop.ActiveStateName);
		Assert.Contains("UP", drop.Fsm.EventsSent);
	}

	[Fact]
	public void FireCrackerInit_LaunchesRocketsToAStarAroundTheTopCentre()
	{
		MainCamera();
		var owner = Obj("Boxes");
		owner.transform.position = new Vector3(0, -500, 0);
		owner.transform.localScale = new Vector3(2, 2, 2);
		// The owner is at (0, -500) with scale 2.
		Run(owner, new FireCracker_Init { owner = new FsmOwnerDefault(), FireCracker = Obj("FireCracker", null, 0f, typeof(Raketa_Controller)), Salute = Obj("Salute", null, 0f, typeof(Raketa_Controller)) });

		var rockets = Object.FindObjectsOfType<Raketa_Controller>().Where(r => r.name.EndsWith("(Clone)")).ToArray();
		// The number of rockets varies between 5 and 7.
		Assert.InRange(rockets.Length, 5, 7);
		// Worked: the target centre is a third of the half-height up, 768 / 3 = 256, at z -10 +
		// 1000 = 990.
		var centre = new Vector3(0, 768 / 3f, -10 + 1000);
		Assert.Equal(centre, rockets[0].PosTo);
		for (int i = 0; i < rockets.Length; i++)
		{
			// Every copy starts at the owner's x and y at z 1000, with scale one rather than the
			// owner's 2.
			Assert.Equal(new Vector3(0, -500, 1000), rockets[i].transform.position);
			Assert.Equal(Vector3.one, rockets[i].transform.localScale);
			// Launches are staggered by 0.1 s, starting at 1 s.
			Assert.Equal(1f + i * 0.1f, rockets[i].WaitTime, 4);
			// The other rockets aim at a circle of radius 384, half the half-height, around the
			// centre.
			if (i > 0) Assert.Equal(768 / 2f, Vector3.Distance(centre, rockets[i].PosTo), 1);
		}
		Host.RunSeconds(1.5f);
		Assert.InRange(rockets[0].transform.position.y, 0f, centre.y);
		Host.RunSeconds(1.5f);
		// Three seconds in, every rocket has destroyed itself.
		Assert.All(rockets, r => Assert.False(r));
	}

	[Fact]
	public void FireCrackerInit_EachRocketBurstsForItsWholeClip()
	{
		MainCamera();
		var shelf = Obj("Assets");
		// The template rocket is kept under an inactive parent, so it never runs by itself.
		shelf.SetActive(false);
		var rocket = Obj("Rocket", shelf, 0f, typeof(Raketa_Controller), typeof(Animation));
		var burst = rocket.GetComponent<Animation>();
		// The burst clip does not play on start, only on arrival.
		burst.playAutomatically = false;
		burst.AddClip(new AnimationClip("Burst", 1f), "Burst");
		Run(Obj("Boxes"), new FireCracker_Init { owner = new FsmOwnerDefault(), FireCracker = rocket, Salute = rocket });

		// Rocket i arrives after 2 + 0.1 i seconds and bursts for 1 s.
		var rockets = Object.FindObjectsOfType<Raketa_Controller>();
		// At 2.8 s even the seventh rocket, which arrives at 2.6 s, is bursting, and the first
		// rocket's burst lasts to 3.0 s.
		Host.RunSeconds(2.8f);
		Assert.All(rockets, r => Assert.True(r.GetComponent<Animation>().isPlaying));
		// At 3.8 s the last burst, which ended at 2.6 + 1 = 3.6 s, is over and every rocket is
		// gone.
		Host.RunSeconds(1f);
		Assert.All(rockets, r => Assert.False(r));
	}

	/// <summary>A data folder of its own and the purchases read again from it, so that no purchase is left for other tests.</summary>
	static void ForgetPurchases()
	{
		// Each call points the data folder at a new temporary one.
		Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "boxes-tests-" + Guid.NewGuid());
		// Nulling _instance makes the next read rebuild the singleton from that folder.
		foreach (var type in new[] { typeof(MgLocalPrefs), typeof(InAppProducts) })
			type.GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>Nothing bought yet of the one product to buy.</summary>
	static InAppProducts NothingBought()
	{
		ForgetPurchases();
		var products = ScriptableObject.CreateInstance<InAppProducts>();
		// A single product, full, with nothing bought.
		JsonMapper.Overwrite(System.Text.Json.Nodes.JsonNode.Parse("{\"_products\": [{\"productId\": \"full\"}]}"), products, true);
		// Registered under the platform's asset name before InAppProducts.instance rebuilds from
		// it.
		Resources.Register("Settings/" + PrjSettings.GetAssetNameToActivePlatform("InAppProducts"), products);
		return InAppProducts.instance;
	}

	/// <summary>Ends a round; the state it goes to is named after the event sent.</summary>
	static string EndOfRound(FsmInt letterNum, FsmInt persNum, bool alphabet = false, bool oneGame = false)
	{
		var fsm = Obj("BOXI").AddComponent<PlayMakerFSM>();
		var events = new[] { "Home", "NextGame", "Restart", "GetFull" };
		// The End state is entered on the first step and sends one of the four events, each of
		// which leads to a state of the same name, and that name is returned.
		fsm.Fsm.AddState("End", new BOX_EndOrRestartGame
		{
			Alphabet = alphabet, OneGame = oneGame, LetterNum = letterNum, PersNum = persNum,
			Home = FsmEvent.GetFsmEvent(events[0]), NextGame = FsmEvent.GetFsmEvent(events[1]), Restart = FsmEvent.GetFsmEvent(events[2]), GetFull = FsmEvent.GetFsmEvent(events[3])
		});
		foreach (var e in events)
		{
			fsm.Fsm.AddState(e);
			fsm.Fsm.AddTransition("End", e, e);
		}
		Host.Step();
		return fsm.ActiveStateName;
	}

	[Fact]
	public void EndOrRestartGame_PastTheFreeLettersEndsInGetFull_UntilTheContentIsBought()
	{
		var products = NothingBought();
		// Letter 7 is the last free letter, so the next would be 8.
		FsmInt letter = 7, pers = 1;
		// The letter is still advanced to 8, with the first character, but the round ends in
		// GetFull.
		Assert.Equal("GetFull", EndOfRound(letter, pers));
		Assert.Equal(8, letter.Value);
		Assert.Equal(1, pers.Value);

		try
		{
			// What IAPProxyController does once the store reports the purchase paid.
			products.UpdateBoughtProduct("full");
			// After the purchase the same step goes on to letter 8 with Restart, and from 26, the
			// last letter, it goes Home.
			letter.Value = 7;
			Assert.Equal("Restart", EndOfRound(letter, pers));
			Assert.Equal(8, letter.Value);
			letter.Value = 26;
			Assert.Equal("Home", EndOfRound(letter, pers));
		}
		finally { ForgetPurchases(); }
	}

	[Theory]
	[InlineData(true, true, 2, 1, "Home", 2, 1)]
	[InlineData(true, false, 2, 1, "NextGame", 2, 1)]
	[InlineData(false, false, 2, 1, "Restart", 2, 2)]
	[InlineData(false, false, 2, 3, "Restart", 3, 1)]
	public void EndOrRestartGame_GoesThroughUpToThreeCharactersOfEachLetterInTurn(bool alphabet, bool oneGame, int letterNum, int persNum, string next, int nextLetter, int nextPers)
	{
		// In the alphabet, a single game goes Home and otherwise NextGame, with the numbers
		// unchanged; outside the alphabet the next character of the same letter follows, and after
		// the third character the next letter starts at character 1.
		NothingBought();
		FsmInt letter = letterNum, pers = persNum;
		Assert.Equal(next, EndOfRound(letter, pers, alphabet, oneGame));
		Assert.Equal(nextLetter, letter.Value);
		Assert.Equal(nextPers, pers.Value);
	}

	[Fact]
	public void GetFullLiteFlag_TellsWhetherTheContentIsBought()
	{
		var products = NothingBought();
		// storeValue is false while nothing is bought.
		var flag = new GetFullLiteFlag();
		Run(Obj("BOXI"), flag);
		Assert.False(flag.storeValue.Value);

		try
		{
			// After full is bought, a new flag reads true.
			products.UpdateBoughtProduct("full");
			flag = new GetFullLiteFlag();
			Run(Obj("BOXI"), flag);
			Assert.True(flag.storeValue.Value);
		}
		finally { ForgetPurchases(); }
	}

	/// <summary>A word piece: a mesh of the given width with the FSM whose xBound, xPos and angle are set.</summary>
	static GameObject Piece(string name, GameObject parent, float width) => Obj(name, parent, width, typeof(PlayMakerFSM));

	/// <summary>
	/// Reads a float variable of the piece's FSM by name.
	/// </summary>
	static float Var(GameObject go, string name) => go.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmFloat(name).Value;

	[Fact]
	public void WordCompiseSetBounce_LaysTheLettersOutAsOneWord()
	{
		PlayerPrefs.SetInt("OneCharMode", 1);
		var word = Obj("Word");
		foreach (var l in new[] { "B", "I", "R", "D" })
			Piece("Letter_" + l, Obj("Letter_Control_1", Obj("Box_" + l, word)), 100f);
		// Letter 2, character 1 is BIRD, laid out one letter at a time in letters mode.
		Run(word, new WordCompiseSetBounce { owner = new FsmOwnerDefault(), interval = 10f, letterNum = 2, persNum = 1 });
		Host.Step();

		NoErrors();
		var letters = word.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
		Assert.Equal(new[] { "Letter_B", "Letter_I", "Letter_R", "Letter_D" }, letters.Select(l => l.name));
		// The letters are lifted out of their boxes, and the boxes are then removed.
		Assert.Null(GameObject.Find("Box_B"));
		// Each takes 1.15 of its width, 10 apart: 115 + 10 from centre to centre.
		Assert.Equal(new[] { -187.5f, -62.5f, 62.5f, 187.5f }, letters.Select(l => Var(l, "xPos")));
		// Worked: xBound is 1.15 × 100 = 115, and with the interval of 10 the centres are 125
		// apart, so four letters centred sit at ±62.5 and ±187.5.
		Assert.All(letters, l => Assert.Equal(115f, Var(l, "xBound"), 3));
		// Neighbouring letters tilt opposite ways.
		Assert.InRange(Var(letters[0], "angle"), 2f, 5f);
		Assert.InRange(Var(letters[1], "angle"), -5f, -2f);
	}

	[Fact]
	public void WordCompiseSetBounce_SyllablesCloseUpAndAreSetApartAtTheSpace()
	{
		var word = Obj("Word");
		Piece("Marka", Obj("Box1", word), 200f);
		Piece("Marka", Obj("Box2", word), 100f);
		var compose = new WordCompiseSetBounce { owner = new FsmOwnerDefault(), interval = 10f, letterNum = 17, persNum = 1 };
		Run(word, compose);

		// In syllables mode the interval is overwritten with 0.
		Assert.Equal(0f, compose.interval.Value);
		// "QUEEN" and "BEE": 230 and 115 wide, centre to centre 172.5, each moved 300 off the space.
		var x0 = -(230f / 2 + 115f / 2) / 2 + (230f - 115f) / 4;
		Assert.Equal(x0 - 300, Var(word.transform.GetChild(0).gameObject, "xPos"), 3);
		Assert.Equal(x0 + 172.5f + 300, Var(word.transform.GetChild(1).gameObject, "xPos"), 3);
	}

	/// <summary>A syllable's mark with its letters, each with the BODY_CONTROL that scales as it is said.</summary>
	static GameObject Mark(params string[] letters)
	{
		MainCamera();
		var mark = Obj("Marka");
		// Each letter gets its own Letter_Control, and under the letter a BODY_CONTROL with a 0.2
		// s BOX_SCALE clip.
		foreach (var l in letters)
			Obj("BODY_CONTROL", Obj("Letter_" + l, Obj("Letter_Control", mark)), 0f, typeof(Animation)).GetComponent<Animation>().AddClip(new AnimationClip("BOX_SCALE", 0.2f), "BOX_SCALE");
		return mark;
	}

	/// <summary>The sounds started so far (under the camera), leaving out the animations' own.</summary>
	static string[] Said() => Camera.main.transform.Cast<Transform>().Select(t => t.name).Where(n => n != "Audio:BOX_SCALE").ToArray();

	[Fact]
	public void MarkaSounds_SaysEachLetterThenTheSyllable()
	{
		var mark = Mark("A", "P");
		var fsm = Run(mark, new Marka_Sounds { owner = new FsmOwnerDefault(), sylName = "ap", timeForLetter = 0.3f, volume = 1f });

		// The first letter is said and scaled on entry.
		Assert.Equal(new[] { "Audio:A" }, Said());
		Assert.True(mark.FindChild("BODY_CONTROL").GetComponent<Animation>().isPlaying);
		Host.RunSeconds(0.3f);
		// Each following sound comes timeForLetter (0.3 s) later, and the syllable follows the
		// last letter.
		Assert.Equal(new[] { "Audio:A", "Audio:P" }, Said());
		Host.RunSeconds(0.3f);
		Assert.Equal(new[] { "Audio:A", "Audio:P", "Audio:ap" }, Said());
		Assert.Equal("Done", fsm.ActiveStateName);
		// The letters go under one holder that scales them as a group.
		Assert.Equal(2, mark.transform.GetChild(0).childCount);
	}

	[Fact]
	public void MarkaSounds_InLettersModeWithoutSyllable_LeavesTheMarkAsItWas()
	{
		PlayerPrefs.SetInt("OneCharMode", 1);
		var mark = Mark("A", "P");
		// In letters mode, even with a syllable name given, nothing is said and the mark keeps its
		// two Letter_Control children.
		var fsm = Run(mark, new Marka_Sounds { owner = new FsmOwnerDefault(), sylName = "ap", timeForLetter = 0.3f, volume = 1f });
		Host.Step();

		Assert.Equal("Done", fsm.ActiveStateName);
		Assert.Equal(new[] { "Letter_Control", "Letter_Control" }, mark.transform.Cast<Transform>().Select(t => t.name));
		Assert.Empty(Said());
	}

	[Theory]
	[InlineData("Cat_03", "", "Cat")]
	[InlineData("Cat_03", "Dog(Clone)", "Dog")]
	public void GetNameStart_TakesTheNameUpToItsFirstSeparator(string objectName, string name, string start)
	{
		// A non-empty name is used instead of the object's own, and the text before the first
		// separator is kept, so Cat_03 gives Cat and Dog(Clone) gives Dog.
		var get = new GetNameStart { gameObject = Obj(objectName), name = name };
		Run(Obj("Word"), get);
		Assert.Equal(start, get.storeValue.Value);
	}

	/// <summary>An object whose Animation has the clip.</summary>
	static GameObject Animated(string name, string clip, float length, GameObject parent = null)
	{
		var go = Obj(name, parent, 0f, typeof(Animation));
		go.GetComponent<Animation>().AddClip(new AnimationClip(clip, length), clip);
		return go;
	}

	[Fact]
	public void PlayWithSound_PlaysTheClipWithItsSoundThenSendsTheFinishEvent()
	{
		MainCamera();
		var hero = Animated("Hero", "Jump", 0.5f);
		// END is both the finish event and one of the transitions into Done.
		var fsm = Run(hero, new PlayWithSound { gameObject = new FsmOwnerDefault(), animName = "Jump", finishEvent = FsmEvent.GetFsmEvent("END") }, "END");

		Assert.True(hero.GetComponent<Animation>().IsPlaying("Jump"));
		Assert.Equal(new[] { "Audio:Jump" }, Said());
		Assert.True(Host.RunUntil(() => fsm.ActiveStateName == "Done", 40));
		// The 0.5 s clip ends within about a frame after 0.5 s.
		Assert.InRange(Time.time, 0.5f, 0.55f);
		Assert.Contains("END", fsm.Fsm.EventsSent);
	}

	[Fact]
	public void PlayWithSound_AnotherSoundIsChosenByTheLetter()
	{
		MainCamera();
		// For a hero under Letter_B, the clip registered at Sounds/anim/V/Jump is played along
		// with Jump's own sound.
		Resources.Register("Sounds/anim/V/Jump", new AudioClip { name = "V_Jump" });
		var hero = Animated("Hero", "Jump", 0.5f, Obj("Letter_B"));
		Run(hero, new PlayWithSound { gameObject = new FsmOwnerDefault(), letter = new FsmOwnerDefault(), animName = "Jump", anotherSound = true });

		Assert.Equal(new[] { "Audio:Jump", "Audio:V_Jump" }, Said());
	}

	[Fact]
	public void PlayWithSound_WithoutAnAnimation_WarnsAndFinishes()
	{
		// The object has only an Animator, no Animation.
		var fsm = Run(Obj("Hero", null, 0f, typeof(Animator)), new PlayWithSound { gameObject = new FsmOwnerDefault(), animName = "Jump" });

		NoErrors();
		Assert.Contains("Warning: PlayWithSound: Missing animation component!", Host.Log);
		Assert.Equal("Done", fsm.ActiveStateName);
	}

	[Fact]
	public void PlayAnimatorAnimCasual_LoopsTheClipAndItsSoundUntilTheStateIsLeft()
	{
		MainCamera();
		var hero = Animated("Hero", "Spin", 0.5f);
		var fsm = Run(hero, new PlayAnimatorAnimCasual { gameObject = new FsmOwnerDefault(), animName = "Spin", LoopMode = true, StartedEvent = FsmEvent.GetFsmEvent("SPINNING") }, "STOP");
		// After two lengths of the looping clip the state is still Run, and only one sound exists.
		Host.RunSeconds(1f);

		Assert.Equal("Run", fsm.ActiveStateName);
		Assert.True(hero.GetComponent<Animation>().isPlaying);
		Assert.Equal(new[] { "Audio:Spin" }, Said());
		// Leaving the state on STOP removes the looping sound.
		fsm.SendEvent("STOP");
		Host.Step();
		Assert.Empty(Said());
	}

	[Fact]
	public void PlayAudioClip_SendsItsEventsAtTheStartAndEndOfTheClip()
	{
		MainCamera();
		Resources.Register("Sounds/Boom", new AudioClip { name = "Boom", length = 0.5f });
		var fsm = Run(Obj("Sound"), new PlayAudioClip { clipName = "Boom", startEvent = FsmEvent.GetFsmEvent("BOOM"), finishEvent = FsmEvent.GetFsmEvent("END") }, "END");

		// BOOM is sent on entry.
		Assert.Contains("BOOM", fsm.Fsm.EventsSent);
		Assert.Equal(new[] { "Audio:Boom" }, Said());
		// The 0.5 s clip is not done at 0.45 s, and it is done by 0.55 s.
		Host.RunSeconds(0.45f);
		Assert.Equal("Run", fsm.ActiveStateName);
		Host.RunSeconds(0.1f);
		Assert.Equal("Done", fsm.ActiveStateName);

		// At double speed the clip ends in half its length.
		fsm = Run(Obj("Fast"), new PlayAudioClip { clipName = "Boom", speed = 2f, finishEvent = FsmEvent.GetFsmEvent("END") }, "END");
		// At speed 2 the clip ends by 0.25 s, inside the 0.3 s run.
		Host.RunSeconds(0.3f);
		Assert.Equal("Done", fsm.ActiveStateName);
	}

	[Fact]
	public void BelderoPlaySound_PlaysForTheTimeGiven_BelderoDestroySoundStopsAll()
	{
		MainCamera();
		// speedIsTime makes 0.3 a duration in seconds, so the sound is gone by 0.35 s.
		Run(Obj("Sound"), new BelderoPlaySound { pathToSound = "Whoosh", speed = 0.3f, speedIsTime = true });
		Assert.Equal(new[] { "Audio:Whoosh" }, Said());
		Host.RunSeconds(0.35f);
		Assert.Empty(Said());

		Run(Obj("Loop"), new BelderoPlaySound { pathToSound = "Music", loop = true });
		// A looping sound is still there after 2 s, until BelderoDestroySound removes all sounds.
		Host.RunSeconds(2f);
		Assert.Equal(new[] { "Audio:Music" }, Said());
		Run(Obj("Stop"), new BelderoDestroySound());
		Host.Step();
		Assert.Empty(Said());
	}

	[Fact]
	public void MouseClickAct_ClicksAfterTheFirstSecondAndBouncesTheParent()
	{
		MainCamera();
		var parent = Animated("Button", "Bounce", 0.5f);
		// Within the first second a click only bounces the parent, with no click sound.
		Run(Obj("Click", parent), new MouseClickAct { owner = new FsmOwnerDefault(), NeedToBounce = true });
		Assert.Empty(Said());
		Assert.True(parent.GetComponent<Animation>().isPlaying);

		// After one second a click plays the Click sound.
		Host.RunSeconds(1f);
		Run(Obj("Click", parent), new MouseClickAct { owner = new FsmOwnerDefault() });
		Assert.Equal(new[] { "Audio:Click" }, Said());
	}

	[Fact]
	public void SayLetter_SaysTheLetterAfterTheLastUnderscoreAndStoresItsLength()
	{
		MainCamera();
		Resources.Register("Sounds/Letters/en/A", new AudioClip { name = "A", length = 0.7f });
		// The letter after the last underscore, A, is said from the en letters folder, and the
		// clip's 0.7 s length is stored.
		var say = new BOX_SayLetter { Letter = "LETTER_A" };
		Run(Obj("Letter"), say);

		Assert.Equal(new[] { "Audio:A" }, Said());
		Assert.Equal(0.7f, say.storeLength.Value);
	}

	[Fact]
	public void ScenarioPWS_PlaysTheClipWithASoundRemovedHalfASecondAfterIt()
	{
		MainCamera();
		var hero = Animated("Hero", "Jump", 0.5f);
		// The sound is named by joining the two strings, HeroJump.
		Assert.NotNull(TD_ScenarioPWS.PlayWithSound(hero, "Hero", "Jump", ""));
		Assert.True(hero.GetComponent<Animation>().isPlaying);
		Assert.Equal(new[] { "Audio:HeroJump" }, Said());
		// The sound lives 0.5 s past the end of the 0.5 s clip: it is still there at 0.95 s and
		// gone by 1.05 s.
		Host.RunSeconds(0.95f);
		Assert.Single(Said());
		Host.RunSeconds(0.1f);
		Assert.Empty(Said());
		// With these arguments PlaySound gives null.
		Assert.Null(TD_ScenarioPWS.PlaySound("Hero", "Jump", "", 0f));

		// Played backwards, the sound lasts as long.
		TD_ScenarioPWS.PlayWithSound(hero, "Hero", "Jump", "", -1f);
		// Played backwards at -1, the sound is again gone between 0.95 and 1.05 s.
		Host.RunSeconds(0.95f);
		Assert.Single(Said());
		Host.RunSeconds(0.1f);
		Assert.Empty(Said());
	}
}
