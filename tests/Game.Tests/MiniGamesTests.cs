/*
 * Builds object trees shaped like the mini-game prefabs and scenes, registers the prefab ones with
 * Resources, runs the games' PlayMaker actions in FSMs made by Chain and steps time with Host. It
 * then checks the positions, names, materials, events and scenario variables that result. The
 * default camera is 2048×1536 with orthographic size 768, so the view spans x -1024 to 1024 and y
 * -768 to 768, the numbers most expectations are built from. The constructor resets Host, the
 * scenario globals and the Alphabets static and picks English, so no test sees state from the one
 * before. Most tests end by scanning the log with NoErrors.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Lornetra;
using Assets.Scripts.Lornetra.PMScripts.LastLevel;
using HidingGame.Playmaker.Actions;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

/// <summary>
/// The mini-games' actions and components (bubbles, last level, hide-and-seek, silhouettes, blob and
/// bucket, fireworks and flights, steering, fades, screen shape, shared FSM actions), run through
/// PlayMakerFSM and Host on the object trees their prefabs and scenes hold.
/// </summary>
[Collection("Engine")]
public class MiniGamesTests
{
	const string BubblesPath = "PREFABS/MiniGames/BubblesGame/";

	public MiniGamesTests()
	{
		Host.Reset();
		Host.EchoLog = false;
		// global_vars is static and filled by actions such as Caltavel_SetScenarVar, so it is
		// emptied for each test.
		ScenarioPlayer.global_vars.Clear();
		// A new run: no click lock left from an earlier test's clock.
		typeof(Alphabets).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		// Letters, characters and colours follow this language; single tests switch it to ru or
		// loop through others.
		AppState.instance.currentLangStr = "en";
	}

	// ---- scene helpers

	static Camera MainCamera(int width = 2048, int height = 1536)
	{
		// Screen size is set first so the camera's aspect, 4/3 by default, is known to the
		// actions: 768 × 4/3 gives the half width 1024.
		Screen.width = width;
		Screen.height = height;
		var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		camera.orthographicSize = 768f;
		camera.transform.position = new Vector3(0f, 0f, -10000f);
		return camera;
	}

	static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f)
	{
		var child = new GameObject(name);
		// worldPositionStays false keeps the child's local values, so the x and y set next are
		// relative to the parent.
		child.transform.SetParent(parent.transform, false);
		child.transform.localPosition = new Vector3(x, y, 0f);
		return child;
	}

	/// <summary>Drawn art: a flat box mesh of the given size with a textured material.</summary>
	static Renderer Art(GameObject go, float w, float h)
	{
		// Two opposite corners are enough for the mesh bounds: w by h about the origin. Tests rely
		// on these sizes; for example, a 278-high blob rests 139 above the bottom.
		go.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(-w / 2, -h / 2, 0f), new Vector3(w / 2, h / 2, 0f) } };
		var renderer = go.AddComponent<MeshRenderer>();
		// A texture on the material lets tests check that materials made by the actions carry the
		// same mainTexture.
		renderer.material.mainTexture = new Texture2D(4, 4);
		return renderer;
	}

	static GameObject _shelf;

	/// <summary>A prefab: kept under an inactive holder, as an asset is not in the scene; registered in Resources when a path is given.</summary>
	static GameObject Prefab(GameObject tree, string path = null)
	{
		// One inactive holder is made on first use, or again if it has been destroyed. Prefabs
		// under it are inactive through their parent, while their clones run.
		if (!_shelf) { _shelf = new GameObject("Assets"); _shelf.SetActive(false); }
		tree.transform.SetParent(_shelf.transform, false);
		// Registering makes Resources.Load on this path return the tree itself, so tests can
		// compare clones and loaded assets with it.
		if (path != null) Resources.Register(path, tree);
		return tree;
	}

	/// <summary>
	/// The bubble games' prefabs: BubbleParent (its letter slot the fourth child of its first child),
	/// the 3D letters (but missing) and white letters; returns the skin groups, one skin in each.
	/// </summary>
	static FsmGameObject[] BubbleKit(string skin, string missing = null)
	{
		// The bubble carries a PlayMakerFSM and a CircleCollider2D, so spawned copies have both.
		var bubble = Prefab(new GameObject("BubbleParent", typeof(PlayMakerFSM), typeof(CircleCollider2D)), BubblesPath + "Bubbles/BubbleParent");
		var body = Child(bubble, "Body");
		// Part0 to Part2 followed by Slot put Slot at index 3, which is the
		// GetChild(0).GetChild(3) path the tests use to reach a spawned bubble's letter.
		for (int i = 0; i < 4; i++) Child(body, i < 3 ? "Part" + i : "Slot");
		foreach (var letter in Letters())
		{
			// Leaving out one letter's 3D prefab lets a test check that bubbles for it are not
			// made; white letters exist for every letter.
			if (letter != missing) Prefab(new GameObject(letter), BubblesPath + "3DLetters/" + letter);
			Prefab(new GameObject(letter), BubblesPath + "WhiteLetters/" + letter);
		}
		var skins = Prefab(new GameObject("Skins"));
		Child(skins, skin);
		// Ten entries, all the same Skins holder, whose one child is the skin named by the caller.
		return Enumerable.Repeat(skins, 10).Select(s => (FsmGameObject)s).ToArray();
	}

	/// <summary>
	/// Letters run from number 1 to AlphabetLength in the current language, so switching
	/// currentLangStr changes this list.
	/// </summary>
	static IEnumerable<string> Letters() => Enumerable.Range(1, Alphabets.instance.AlphabetLength).Select(n => Alphabets.instance.getLetter(n));

	static FsmEvent E(string name) => FsmEvent.GetFsmEvent(name);

	static FsmStateAction[] A(params FsmStateAction[] actions) => actions;

	/// <summary>An FSM on the owner: states S0, S1... of the given actions, each going on to the next at FINISHED, the last to Done.</summary>
	static Fsm Chain(GameObject owner, params FsmStateAction[][] states)
	{
		var fsm = owner.AddComponent<PlayMakerFSM>().Fsm;
		for (int i = 0; i < states.Length; i++) fsm.AddState("S" + i, states[i]);
		fsm.AddState("Done");
		// With two states, S0 goes to S1 at FINISHED and S1 goes to Done. Tests add their own
		// states and transitions on top.
		for (int i = 0; i < states.Length; i++) fsm.AddTransition("S" + i, "FINISHED", i + 1 < states.Length ? "S" + (i + 1) : "Done");
		return fsm;
	}

	/// <summary>
	/// Points an action at the given object instead of the FSM's owner.
	/// </summary>
	static FsmOwnerDefault Target(FsmGameObject go) => new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = go };

	/// <summary>
	/// Fails if any logged line starts with Exception or Error.
	/// </summary>
	static void NoErrors() => Assert.Empty(Host.Log.Where(l => l.StartsWith("Exception") || l.StartsWith("Error")));

	/// <summary>
	/// Compares by distance, 0.01 by default, so float drift in computed positions does not fail a
	/// test; the message shows both vectors.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
		Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + ", got " + actual);

	// ---- bubbles

	[Fact]
	public void Bubbles_FlyIntoViewAndTheHandTakesTheNeededLetter()
	{
		MainCamera();
		BubbleKit("CLOUD_1");
		var bubble = Resources.Load<GameObject>(BubblesPath + "Bubbles/BubbleParent");
		// A Glare added under the prefab's Slot comes before the spawned letter, which is why the
		// letter is found at index 1 of Slot.
		Child(bubble.transform.GetChild(0).GetChild(3).gameObject, "Glare");
		// The Fly state is on the prefab, so every spawned bubble runs it; xspd -600 moves it
		// left.
		bubble.GetComponent<PlayMakerFSM>().Fsm.AddState("Fly", new Bubbles_FlyingBubble { xspd = -600f, yspd = 0f, xa = 20f, ya = 10f, xt = 0.5f, yt = 0.5f });
		var bubbles = new GameObject("Bubbles");
		var found = new FsmGameObject();
		var game = Chain(new GameObject("Game"), A(new GetLetter { bubbleGo = bubble, parentBubbleGo = bubbles, neededLetterNum = 1, flightType = 2 }),
			A(new Bubbles_GetBubbleForHand { parent = bubbles, rightName = "A(Clone)", storeGObj = found, finishEvent = E("FOUND"), restartEvent = E("RESTART") }));
		game.AddState("Hand");
		game.AddTransition("S1", "FOUND", "Hand");
		game.AddTransition("S1", "RESTART", "Done");

		// One step runs GetLetter, which spawns the bubble for letter 1 (A) under Bubbles. It then
		// runs S1, which ends in Done rather than Hand while the bubble is still off screen.
		Host.Step();
		var spawned = bubbles.transform.GetChild(0);
		var letterGo = spawned.GetChild(0).GetChild(3).GetChild(1).gameObject;
		Assert.Equal("A(Clone)", letterGo.name);
		// Spawned at x 1224, which is 200 past the right edge at 1024.
		Assert.Equal(1224f, spawned.position.x, 1);
		Assert.Equal("Done", game.ActiveStateName);
		Host.RunSeconds(1.5f);
		// After 1.5 s at 600 per second it has moved 900, to within 20 either way of 1224 - 900 =
		// 324.
		Assert.InRange(spawned.position.x, 1224f - 920f, 1224f - 880f);
		// Entered again with the bubble on screen, S1 finds the A(Clone) letter, stores it and
		// sends FOUND.
		game.SetState("S1");

		Assert.Equal("Hand", game.ActiveStateName);
		Assert.Same(letterGo, found.Value);
		NoErrors();
	}

	/// <summary>Spawns from the first entry on and returns the letters picked.</summary>
	static List<string> Picks(FsmStateAction spawner, FsmString letter)
	{
		// Entering S0 on the first step gives the first pick; 200 re-entries then give 201 picks
		// in all.
		var fsm = Chain(new GameObject("Game"), A(spawner));
		Host.Step();
		var picks = new List<string> { letter.Value };
		for (int i = 0; i < 200; i++) { fsm.SetState("S0"); picks.Add(letter.Value); }
		return picks;
	}

	[Fact]
	public void BubbleSpawners_AlternateRightAndWrongLettersOverTheWholeAlphabet_AndSkipLettersWithoutPrefab()
	{
		MainCamera();
		// The needed letter "C" has no 3D prefab: its bubbles are not made.
		var skins = BubbleKit("CLOUD_1", "C");
		var bubble = Resources.Load<GameObject>(BubblesPath + "Bubbles/BubbleParent");
		var bubbles = new GameObject("Bubbles");
		var lastBubbles = new GameObject("LastLevelBubbles");
		FsmString letter1 = new FsmString(), letter2 = new FsmString();
		// Both spawners need letter 3, which is C in English and has no 3D prefab here.
		var picks = new[]
		{
			Picks(new GetLetter { bubbleGo = bubble, parentBubbleGo = bubbles, neededLetterNum = 3, currentLetter = letter1, flightType = 4 }, letter1),
			Picks(new GetNeededLetter { parentBubbleGo = lastBubbles, neededLetterNum = 3, currentLetter = letter2, additionalObjects = skins }, letter2),
		};

		var others = Letters().Where(l => l != "C").ToList();
		foreach (var p in picks)
		{
			Assert.Equal("C", p[0]);
			// Each pick becomes R if right or W if wrong. No run of three either way means right
			// and wrong letters alternate in runs of at most two.
			var kinds = string.Concat(p.Select(l => l == "C" ? 'R' : 'W'));
			Assert.DoesNotContain("RRR", kinds);
			Assert.DoesNotContain("WWW", kinds);
			// Every wrong letter is a real one other than C. Y and Z showing up proves the random
			// range reaches the end of the alphabet.
			Assert.Subset(others.ToHashSet(), p.Where(l => l != "C").ToHashSet());
			Assert.Contains("Y", p);
			Assert.Contains("Z", p);
		}
		// Each wrong pick made one bubble and the C picks made none, so the child counts equal the
		// wrong picks.
		Assert.Equal(picks[0].Count(l => l != "C"), bubbles.transform.childCount);
		Assert.Equal(picks[1].Count(l => l != "C"), lastBubbles.transform.childCount);
		NoErrors();
	}

	[Fact]
	public void DropOfTheLetterColour_FliesAlongItsArcIntoTheBucket()
	{
		var fluid = Prefab(new GameObject("Fluid_Red"), BubblesPath + "Bubbles/Fluids/Fluid_Red");
		var blob = Prefab(new GameObject("Blob_Blue"), BubblesPath + "Bubbles/Blobs/Blob_Blue");
		// Level 3 with letterNum -1 chooses Fluid_Red; level 1 with letterNum 2 chooses Blob_Blue,
		// both loaded from the paths registered above.
		FsmInt level = 3, letterNum = -1;
		var drib = new FsmGameObject();
		var pick = Chain(new GameObject("Picker"), A(new Bubbles_GetRightDrib { typeOfLevel = level, letterNum = letterNum, storeGO = drib }));
		Host.Step();
		Assert.Same(fluid, drib.Value);
		level.Value = 1;
		letterNum.Value = 2;
		pick.SetState("S0");
		Assert.Same(blob, drib.Value);

		var drop = new GameObject("Drop");
		var time = new FsmFloat();
		// The checked points fit a 2-second flight with gravity 10. Along y = 10t - 5t², y is 3.75
		// at both 0.5 s and 1.5 s, while x grows 15 per second to reach 30.
		var fly = Chain(drop, A(new Bubbles_DribMoveByCurve { TargetPosition = new Vector3(30f, 0f, 5f), Gravity = 10f, deltaYVedro = 5f, storeTime = time, FinishEvent = E("IN_BUCKET") }));
		fly.AddState("Bucket");
		fly.AddTransition("S0", "IN_BUCKET", "Bucket");
		// The first 0.5 s step also stores the flight time, 2 s.
		Host.Step(0.5f);
		Assert.Equal(2f, time.Value, 3);
		Near(new Vector3(7.5f, 3.75f, 0f), drop.transform.position);
		Host.Step(0.5f);
		Host.Step(0.5f);
		// By 1.5 s, z has reached the target's 5.
		Near(new Vector3(22.5f, 3.75f, 5f), drop.transform.position);
		// The step that passes 2 s puts the drop exactly on the target, and IN_BUCKET moves the
		// FSM to Bucket.
		Host.Step(0.6f);
		Assert.Equal("Bucket", fly.ActiveStateName);
		Assert.Equal(new Vector3(30f, 0f, 5f), drop.transform.position);
		NoErrors();
	}

	[Fact]
	public void LetterColourAndCharacterType_GoToTheObjectAndTheScenario()
	{
		var van = new GameObject("Van");
		var renderer = Art(van, 10f, 10f);
		var num = new FsmInt { Value = 2 };
		// Both actions read num 2, letter B: the first tints the van's material, and the second
		// sets the scenario variables.
		var fsm = Chain(van, A(new ColorForLevel { neededLetterIndex = num }, new Bubbles_SetScenarTypeOfPers { Num = num }));
		Host.Step();
		var blue = LettersColor.instance.LetterColorDictionary["B"];
		Assert.Equal(blue, renderer.material.color);
		// Colour channels are stored as strings of the 0 to 255 value, such as {g} for green.
		// {type} is the animation folder for the letter: anim/N/ for B and anim/U/ for D.
		Assert.Equal((blue.g * 255).ToString(), ScenarioPlayer.global_vars["{g}"]);
		Assert.Equal("anim/N/", ScenarioPlayer.global_vars["{type}"]);
		Assert.Equal("B", ScenarioPlayer.global_vars["{Lett}"]);
		num.Value = 4;
		fsm.SetState("S0");
		Assert.Equal((LettersColor.instance.LetterColorDictionary["D"].r * 255).ToString(), ScenarioPlayer.global_vars["{r}"]);
		Assert.Equal("anim/U/", ScenarioPlayer.global_vars["{type}"]);
		Assert.Equal("D", ScenarioPlayer.global_vars["{Lett}"]);

		// Every letter of every alphabet has its colour.
		foreach (var lang in new[] { "ru", "en", "de", "fr", "es" })
		{
			// Each alphabet's letters must all have colour entries; a missing one fails here and
			// names its language and letter.
			AppState.instance.currentLangStr = lang;
			Assert.All(Letters(), l => Assert.True(LettersColor.instance.LetterColorDictionary.ContainsKey(l), lang + " " + l));
		}
		NoErrors();
	}

	// ---- last level

	[Fact]
	public void LastLevel_TheNeededLetterFliesInAndTheHandHintsIt()
	{
		MainCamera();
		var skins = BubbleKit("HEART_1");
		Prefab(new GameObject("NeededLetterHint"), "PREFABS/MiniGames/SwimCatchGame/AdditionalObjects/NeededLetterHint");
		// The template each spawned letter runs: move left 500 per second until
		// IsLetterInsideScreen sends INSIDE.
		var flight = FsmTemplate.Create("Flight", f =>
		{
			f.AddState("Fly", new MoveByDir { speed = new Vector3(-500f, 0f, 0f), rotateTo = Vector3.zero }, new IsLetterInsideScreen { sendEvent = E("INSIDE") });
			f.AddState("In");
			f.AddTransition("Fly", "INSIDE", "In");
		});
		var bubbles = new GameObject("Bubbles");
		var stored = new FsmGameObject();
		// isMovementFromRight spawns at x 1224; the letter goes under Bubbles and into stored.
		Chain(new GameObject("Game"), A(new GetNeededLetter { isMovementFromRight = true, storeLetterObject = stored, parentBubbleGo = bubbles, neededLetterNum = 1,
			currentLetter = new FsmString(), flyingDownLetter = flight, additionalObjects = skins }));

		Host.Step();
		var spawned = stored.Value;
		Assert.Equal("A(Clone)", spawned.name);
		Assert.Same(bubbles.transform, spawned.transform.parent);
		Assert.Equal(1224f, spawned.transform.position.x, 1);
		// The spawn lane is one of three heights: 768/1.7 (about 451.8) above or below the middle,
		// or 0.
		Assert.Contains(spawned.transform.position.y, new[] { -768f / 1.7f, 0f, 768f / 1.7f });
		// The letter holder sits four levels down at local (0, 10, -10) and holds the A(Clone)
		// letter.
		var letterGo = spawned.transform.GetChild(0).GetChild(3).GetChild(0).GetChild(0);
		Assert.Equal(new Vector3(0f, 10f, -10f), letterGo.localPosition);
		Assert.Equal("A(Clone)", letterGo.GetChild(0).name);
		Assert.True(spawned.GetComponent<CircleCollider2D>().isTrigger);
		// After 0.5 s the letter has moved 250, from 1224 to about 974, inside the view, and its
		// FSM is in In.
		Host.RunSeconds(0.5f);
		var flying = spawned.GetComponent<PlayMakerFSM>();
		Assert.Equal("In", flying.ActiveStateName);
		Assert.InRange(spawned.transform.position.x, 900f, 1024f);

		var hand = new GameObject("Hand");
		hand.transform.position = new Vector3(0f, 100f, -6000f);
		FsmVector3 first = new FsmVector3(), second = new FsmVector3(), center = new FsmVector3();
		var oneLeg = new FsmBool();
		// For a hand at x 0, the hint runs from x 350 to -800 and keeps the hand's y and z. The
		// letter is renamed A_Hinted and gets a NeededLetterHint child.
		var help = Chain(hand, A(new GetParamsHendHelp { firstPoint = first, secondPoint = second, centerPoint = center, lettersParent = bubbles, letter = "A", isVerticalMovement = false, isOneValue = oneLeg }));
		Host.Step();
		Assert.Equal(new Vector3(350f, 100f, -6000f), first.Value);
		Assert.Equal(new Vector3(-800f, 100f, -6000f), second.Value);
		Assert.False(oneLeg.Value);
		Assert.Equal("A_Hinted", spawned.name);
		var hint = spawned.transform.Find("NeededLetterHint(Clone)").gameObject;
		// Near the right edge one leg leads back to the middle; the hinted letter is not hinted again.
		hand.transform.position = new Vector3(500f, 100f, -6000f);
		help.SetState("S0");
		Assert.True(oneLeg.Value);
		Assert.Equal(new Vector3(0f, 100f, -6000f), second.Value);
		Assert.Single(spawned.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("NeededLetterHint")));

		var tip = new FsmBool { Value = true };
		// While isEnabled holds, the hint's scale pulses uniformly as 1 + 0.03·sin(2.5t), about
		// 1.02 near t 0.3. Clearing isEnabled ends the action, and the FSM reaches Done.
		var pulse = Chain(hint, A(new SmootlyScaleForTip { isEnabled = tip }));
		Host.RunSeconds(0.3f);
		var scale = hint.transform.localScale;
		Assert.Equal(1f + 0.03f * Mathf.Sin(Time.time * 2.5f), scale.x, 4);
		Assert.True(scale.x == scale.y && scale.y == scale.z && scale.x != 1f);
		tip.Value = false;
		Host.Step();
		Assert.Equal("Done", pulse.ActiveStateName);
		NoErrors();
	}

	[Fact]
	public void LastLevel_TheNeededCharacterTakesOverThePartsWithItsAnimationsStarsAndBacklight()
	{
		MainCamera();
		var level = new FsmInt();
		// ChooseTypeOfGame sends FIRST for index 0, SECOND for 2 and LAST for 4; index 7 matches
		// no game, so the state just finishes.
		var levels = Chain(new GameObject("Levels"), A(new ChooseTypeOfGame { neededLevelIndex = level, firstGame = E("FIRST"), secondGame = E("SECOND"), thirdLevel = E("THIRD"), lastLevel = E("LAST") }));
		foreach (var e in new[] { "FIRST", "SECOND", "THIRD", "LAST" }) levels.AddGlobalTransition(e, "Done");
		foreach (var (index, sent) in new[] { (4, "LAST"), (0, "FIRST"), (2, "SECOND"), (7, "FINISHED") })
		{
			level.Value = index;
			// EventsSent keeps growing, so the entry at the old count is the one this re-entry
			// sent.
			var count = levels.EventsSent.Count;
			levels.SetState("S0");
			Assert.Equal(sent, levels.EventsSent[count]);
		}

		var placeholder = new GameObject("Placeholder");
		// Four placeholder parts, each with art and an FSM, plus a pupil under the head.
		foreach (var name in new[] { "Pers_Body", "PERS_Head", "Pers_Tail", "Shadow" }) Art(Child(placeholder, name), 100f, 100f).gameObject.AddComponent<PlayMakerFSM>();
		Art(Child(placeholder.transform.Find("PERS_Head").gameObject, "PUPIL_L"), 10f, 10f);
		Prefab(new GameObject("RAKETA"), "PREFABS/MiniGames/SwimCatchGame/CharactersPart/RAKETA");
		var star = Prefab(new GameObject("Star"));
		var stars = new GameObject("Stars");
		var character = new FsmGameObject { Value = placeholder };
		FsmVector3 center = new FsmVector3();
		FsmString move = new FsmString(), yes = new FsmString(), no = new FsmString();
		Color red = new Color(1f, 0f, 0f, 1f), blue = new Color(0f, 0f, 1f, 1f);
		var oldColor = new FsmColor { Value = blue };
		// The five actions run in order in one state. SetNeededParams swaps in character 18,
		// RAKETA, and GetNeededAnimation names its clips. A star is then placed under the
		// character, the Stars object is positioned, and SetUpBacklight re-shades the parts.
		Chain(new GameObject("LastLevel"), A(
			new SetNeededParams { neededCharacterInt = 18, currentCharacter = character, centerPosition = center },
			new GetNeededAnimation { characterName = "RAKETA(Clone)", moveAnim = move, positiveReactAnim = yes, negativeReactAnim = no },
			new StarParticleParams { parent = character, starPrefab = star },
			new StartPosForStars { owner = Target(stars) },
			new SetUpBacklight { owner = Target(character), shaderName = "Custom/Backlight", primaryColor = red, secondaryColor = oldColor, isChangeAlpha = true, durationCoof = 3f }));

		Host.Step();
		var raketa = character.Value;
		Assert.Equal("RAKETA(Clone)", raketa.name);
		// The three body parts move onto the RAKETA clone while Shadow does not, a star clone is
		// added, and the placeholder is destroyed.
		Assert.Equal(new[] { "Pers_Body", "PERS_Head", "Pers_Tail", "Star(Clone)" }, raketa.transform.Cast<Transform>().Select(t => t.name));
		// Moved parts lose their FSMs and keep their own scale, while the clone is scaled to
		// (0.25, 0.25, 1).
		Assert.Null(raketa.transform.Find("Pers_Body").GetComponent<PlayMakerFSM>());
		Assert.Equal(Vector3.one, raketa.transform.Find("PERS_Head").localScale);
		Assert.Equal(new Vector3(0.25f, 0.25f, 1f), raketa.transform.localScale);
		Assert.False(placeholder);
		// The centre is the bottom edge -768 plus 450, that is -318, at z -6000.
		Assert.Equal(new Vector3(0f, -768f + 450f, -6000f), center.Value);
		Assert.Equal(new[] { "moveAnim", "RAKETA_Yes", "RAKETA_No" }, new[] { move.Value, yes.Value, no.Value });
		Assert.Equal(new Vector3(0f, 225f, 10000f), raketa.transform.Find("Star(Clone)").localPosition);
		Assert.Equal(new Vector3(0f, 668f, -6500f), stars.transform.position);

		var body = raketa.transform.Find("Pers_Body").GetComponent<Renderer>().material;
		Assert.Equal("Custom/Backlight", body.shader.name);
		// The part's new material uses the backlight shader with red in _ColorR and keeps the
		// texture; the pupil is scaled to zero.
		Assert.Equal(red, body.GetColor("_ColorR"));
		Assert.NotNull(body.mainTexture);
		Assert.Equal(Vector3.zero, raketa.transform.Find("PERS_Head/PUPIL_L").localScale);
		// The tint swings toward the secondary colour; the parts' own colour is kept in its place.
		Assert.Equal(Color.white, oldColor.Value);
		// A third of a second in, the tint has moved partway, leaving blue between 0.2 and 0.45.
		Host.RunSeconds(1f / 3f);
		Assert.InRange(raketa.transform.Find("Pers_Body").GetComponent<Renderer>().material.color.b, 0.2f, 0.45f);
		// Each frame's tint replaces the last frame's material, which is released.
		var tinted = raketa.transform.Find("Pers_Body").GetComponent<Renderer>().material;
		// The next step destroys the previous frame's material, while the part keeps a live one.
		Host.Step();
		Assert.False(tinted);
		Assert.True(raketa.transform.Find("Pers_Body").GetComponent<Renderer>().material);
		NoErrors();
	}

	[Fact]
	public void LastLevel_EveryEnglishMainCharacterGetsItsScaleAndAnimations()
	{
		MainCamera();
		// For each English character number, its prefab is registered under its right name. The
		// swap must yield that clone, with a non-zero y scale and a move animation.
		foreach (var (num, entry) in Alphabets.instance.GetCharactersByCurrentLanguage())
		{
			var name = Alphabets.instance.GetRightNameOfCharacter(entry);
			Prefab(new GameObject(name), "PREFABS/MiniGames/SwimCatchGame/CharactersPart/" + name);
			var character = new FsmGameObject { Value = new GameObject("Placeholder") };
			var move = new FsmString();
			Chain(new GameObject("LastLevel"), A(new SetNeededParams { neededCharacterInt = num, currentCharacter = character, centerPosition = new FsmVector3() },
				new GetNeededAnimation { characterName = name + "(Clone)", moveAnim = move, positiveReactAnim = new FsmString(), negativeReactAnim = new FsmString() }));
			Host.Step();
			Assert.Equal(name + "(Clone)", character.Value.name);
			Assert.NotEqual(0f, character.Value.transform.localScale.y);
			Assert.False(string.IsNullOrEmpty(move.Value), name);
		}
		NoErrors();
	}

	// ---- hide-and-seek

	[Fact]
	public void HideAndSeek_DistractorsHideAtTheScreenEdgesWithTheirPeekAnimations()
	{
		var camera = MainCamera();
		// Every character prefab gets a 200×300 box collider.
		foreach (var name in Alphabets.instance.GetCharactersByCurrentLanguage().Values.Select(Alphabets.instance.GetRightNameOfCharacter))
			Prefab(new GameObject(name), "PREFABS/MiniGames/Characters/" + name).AddComponent<BoxCollider>().size = new Vector3(200f, 300f, 1f);
		var hideouts = new GameObject("Hideouts");
		FsmFloat xSize = new FsmFloat(), ySize = new FsmFloat(), aspect = new FsmFloat();
		var camPos = new FsmVector3();
		Chain(new GameObject("Game"), A(new GetMainCameraParam { XSize = xSize, YSize = ySize, aspect = aspect, Pos = camPos },
			new CreateIncorrectCharacters { neededParent = hideouts, correctCharacterIndex = 13 }));
		Host.Step();
		// GetMainCameraParam gives half width 1024, half height 768, aspect 4/3 and the camera
		// position.
		Assert.Equal(new[] { 1024f, 768f, 4f / 3f }, new[] { xSize.Value, ySize.Value, aspect.Value });
		Assert.Equal(camera.transform.position, camPos.Value);
		var hidden = hideouts.transform.Cast<Transform>().ToList();
		// The text before the first underscore is the character. Three different ones are hidden,
		// all from the listed set.
		var names = hidden.Select(h => h.name.Split('_')[0]).ToList();
		Assert.Equal(3, names.Distinct().Count());
		Assert.All(names, n => Assert.Contains(n, new[] { "BIRD", "COW", "DINOZAVR", "EXCAVATOR", "FOX", "GIRAFFE", "HEN", "JAGUAR", "KOALA", "LION" }));
		// Hidden characters wait at (10000, 10000, 0), far outside the view, until placed.
		Assert.All(hidden, h => Assert.Equal(new Vector3(10000f, 10000f, 0f), h.position));
		// A name ending in _L is mirrored with x scale -1; the others keep 1.
		Assert.All(hidden, h => Assert.Equal(h.name.EndsWith("_L") ? -1f : 1f, h.localScale.x));

		var spot = new FsmVector3();
		var suffix = new FsmString();
		var tag = new FsmString();
		var who = new FsmGameObject();
		var place = Chain(new GameObject("Placer"), A(new StartPosForPryatkiForPers { parent = Target(who), camSizeX = 2048f, camSizeY = 1536f, zPos = 100f, XSizePers = 300f,
			YSizePers = 300f, sizeHomeButton = 200f, TypeOfPersAnim = tag, StoreVector = spot, storeAnimSuff = suffix }));
		// Forty placements cycle through the three characters. A suffix starting with D or U puts
		// the point on the bottom or top edge, and any other suffix puts it on a side at x ±1024.
		// Every point stays within the view at z 100.
		for (int i = 0; i < 40; i++)
		{
			who.Value = hidden[i % 3].gameObject;
			tag.Value = who.Value.name.Split('_').Last();
			place.SetState("S0");
			var p = spot.Value;
			Assert.Equal(100f, p.z);
			if (suffix.Value.StartsWith("D") || suffix.Value.StartsWith("U")) Assert.Equal(suffix.Value[0] == 'D' ? -768f : 768f, p.y);
			else Assert.Equal(1024f, Mathf.Abs(p.x));
			Assert.InRange(p.x, -1024f, 1024f);
			Assert.InRange(p.y, -768f, 768f);
		}

		FsmString anim = new FsmString(), animGo = new FsmString(), peek = new FsmString();
		FsmBool bottom = new FsmBool(), right = new FsmBool { Value = true };
		var peeks = Chain(new GameObject("Peek"), A(new Pryatki_GetAnimParams { charName = "LADYBUG", storeAnim = anim, storeGO = animGo },
			new Pryatki_SetAnim { anims = new FsmString[] { "DR", "DL", "UR", "UL" }, boolBottom = bottom, boolRight = right, storeAnimName = peek }));
		Host.Step();
		// LADYBUG gives the head animation LADYBUG_PERS_Golova on object LADYBUG_PERS; with bottom
		// false and right true, the peek is UR.
		Assert.Equal(new[] { "LADYBUG_PERS_Golova", "LADYBUG_PERS", "UR" }, new[] { anim.Value, animGo.Value, peek.Value });
		bottom.Value = true;
		// With bottom set, each run gives DR or DL according to right as read after that run.
		for (int i = 0; i < 10; i++) { peeks.SetState("S0"); Assert.Equal(right.Value ? "DR" : "DL", peek.Value); }
		NoErrors();
	}

	[Fact]
	public void HideAndSeek_ACharacterWithUnderscoreInItsNameIsNotHiddenTwice()
	{
		AppState.instance.currentLangStr = "ru";
		foreach (var name in Alphabets.instance.GetCharactersByCurrentLanguage().Values.Select(Alphabets.instance.GetRightNameOfCharacter))
			Prefab(new GameObject(name), "PREFABS/MiniGames/Characters/" + name);
		var hideouts = new GameObject("Hideouts");
		var hide = Chain(new GameObject("Game"), A(new CreateIncorrectCharacters { neededParent = hideouts, correctCharacterIndex = 29 }));
		Host.Step();
		for (int i = 0; i < 100; i++) hide.SetState("S0");
		// Each run adds three hideouts, and Chunk(3) groups their first children's names back into
		// rounds. Every round, including one with PODJOMNIY_KRAN, must hold three different
		// characters.
		var rounds = hideouts.transform.Cast<Transform>().Select(h => h.GetChild(0).name).Chunk(3).ToList();
		Assert.Contains(rounds, r => r.Contains("PODJOMNIY_KRAN(Clone)"));
		Assert.All(rounds, r => Assert.Equal(3, r.Distinct().Count()));
		NoErrors();
	}

	[Fact]
	public void HideAndSeek_StartPointsDepthsAndFreePlaces()
	{
		FsmFloat x = 2048f, y = 1536f;
		var start = new FsmVector3();
		FsmBool bottom = new FsmBool(), right = new FsmBool();
		// With a 2048×1536 area, a bottom start has y -768 - 50 = -818 and a side start has x
		// ±(1024 + 100), that is ±1124. Right always matches the sign of x, and z stays 5.
		var place = Chain(new GameObject("Start"), A(new StartPosForPryatki { x = x, y = y, lx = 100f, ly = 50f, z = 5f, StoreVector = start, Bottom = bottom, Right = right }));
		Host.Step();
		for (int i = 0; i < 30; i++)
		{
			place.SetState("S0");
			var p = start.Value;
			if (bottom.Value) Assert.Equal(-768f - 50f, p.y);
			else Assert.Equal(1024f + 100f, Mathf.Abs(p.x));
			Assert.Equal(right.Value, p.x > 0f);
			Assert.Equal(5f, p.z);
		}

		var row = new GameObject("Row");
		var depths = new[] { new FsmFloat(), new FsmFloat(), new FsmFloat() };
		var characters = new[] { 2f, 5f, 1f }.Select((h, i) => (FsmGameObject)Child(row, "P" + i, 0f, h)).ToArray();
		// Characters at heights 2, 5 and 1 get depths 0, 500 and -500: the highest goes to 500 and
		// the lowest to -500.
		Chain(row, A(new Pryatki_zPosForPers { GO = characters, PosZ = depths }));

		var taken = new GameObject("Taken");
		Child(taken, "A", 100f, 100f);
		var free = new FsmBool();
		var spot = new FsmVector3 { Value = new Vector3(160f, 180f, 999f) };
		// (160, 180) is exactly 100 from A at (100, 100) in x and y and counts as free; (150,
		// 170), about 86 away, does not.
		var check = Chain(new GameObject("Check"), A(new CheckPosForPikabooGO { posToTest = spot, Parent1 = taken, Parent2 = new GameObject("Empty"), distance = 100f, storeValue = free }));
		Host.Step();
		Assert.Equal(new[] { 0f, 500f, -500f }, depths.Select(d => d.Value));
		Assert.True(free.Value);
		spot.Value = new Vector3(150f, 170f, -5f);
		check.SetState("S0");
		Assert.False(free.Value);
		NoErrors();
	}

	// ---- silhouettes

	[Fact]
	public void Silhouettes_AreMadeAndTheHandCarriesADetailToItsShadow()
	{
		MainCamera();
		var shadowColor = new Color(0.2f, 0.2f, 0.2f, 1f);
		var holder = new GameObject("Holder");
		// The cat sits at x 300 under Picabo_KOSHKA; its ear, at (50, 80) inside it, has art, a
		// collider and an FSM.
		var cat = Child(new GameObject("Picabo_KOSHKA"), "KOSHKA", 300f, 0f);
		cat.AddComponent<PlayMakerFSM>();
		cat.AddComponent<BoxCollider>();
		var ear = Child(cat, "Ear", 50f, 80f);
		Art(ear, 40f, 60f);
		ear.AddComponent<BoxCollider>();
		ear.AddComponent<PlayMakerFSM>();
		Art(Child(cat, "PUPIL_L"), 5f, 5f);
		var shadows = new GameObject("Shadows");
		var catShadow = Child(shadows, "Shadow_KOSHKA", -300f, 0f);
		Art(Child(catShadow, "Ear", 50f, 80f), 40f, 60f);
		var letter = new GameObject("Letter");
		Art(letter, 10f, 10f);

		// Makes a shadow copy of the cat under holder and renames the holder KOSHKA_Siluette, then
		// sets the letter's _AlphaMap to its own main texture.
		Chain(holder, A(new Obdavik_CreateSiluettes_Action { ShaderName = "Custom/Siluette", ShadowColor = shadowColor, ExampleObj = cat, StoreGOVal = holder },
			new Letter_SiluetteFix { gameObject = Target(letter) }));
		Host.Step();
		Assert.Equal("KOSHKA_Siluette", holder.name);
		var silhouette = holder.transform.GetChild(0);
		var earShadow = silhouette.Find("Ear_siluette");
		// Each copied part gets the _siluette suffix, the silhouette shader, the shadow colour in
		// both _ColorR and color, and the original texture. Colliders are not copied and pupils
		// are scaled to zero, while the cat keeps its own collider.
		var material = earShadow.GetComponent<Renderer>().material;
		Assert.Equal("Custom/Siluette", material.shader.name);
		Assert.Equal(shadowColor, material.GetColor("_ColorR"));
		Assert.Equal(shadowColor, material.color);
		Assert.Same(ear.GetComponent<Renderer>().material.mainTexture, material.mainTexture);
		Assert.Null(earShadow.GetComponent<BoxCollider>());
		Assert.Equal(Vector3.zero, silhouette.Find("PUPIL_L").localScale);
		Assert.NotNull(ear.GetComponent<BoxCollider>());
		Assert.Same(letter.GetComponent<Renderer>().material.mainTexture, letter.GetComponent<Renderer>().material.GetTexture("_AlphaMap"));

		var hand = new GameObject("Hand");
		FsmVector3 from = new FsmVector3(), to = new FsmVector3();
		FsmGameObject shadow = new FsmGameObject(), original = new FsmGameObject();
		var mode = new FsmInt { Value = 1 };
		var name = new FsmString();
		// Mode 1 carries a detail. The ear is cloned under the hand with its FSM and collider
		// disabled, and carried from its world point (350, 80, 0) to the shadow ear at (-250, 80,
		// 0).
		var carry = Chain(hand, A(new Hand_GetPers { parentPicaboo = cat, parentSiluette = shadows, typeLetterDetalPers012 = mode, storePosFrom = from,
			storePosTo = to, storeShadow = shadow, originalObject = original, neededName = name, finishEvent = E("CARRY"), restartEvent = E("RESTART") }));
		// The pupil is taken out, so that the ear is the detail the hand picks.
		cat.transform.Find("PUPIL_L").SetParent(null);
		Host.Step();
		Assert.Equal("Picabo_KOSHKA", name.Value);
		Assert.Contains("CARRY", carry.EventsSent);
		var earClone = hand.transform.GetChild(0);
		Assert.Equal("Ear(Clone)", earClone.name);
		Assert.False(earClone.GetComponent<PlayMakerFSM>().enabled);
		Assert.False(earClone.GetComponent<BoxCollider>().enabled);
		Assert.Equal(new Vector3(350f, 80f, 0f), from.Value);
		Assert.Equal(new Vector3(-250f, 80f, 0f), to.Value);
		Assert.Same(catShadow.transform.GetChild(0).gameObject, shadow.Value);
		mode.Value = 0;
		// Mode 0 carries the whole character: original is the cat, the target is the shadow at
		// (-300, 0, 0), and a KOSHKA clone joins the hand.
		carry.SetState("S0");
		Assert.Same(cat, original.Value);
		Assert.Equal(new Vector3(-300f, 0f, 0f), to.Value);
		Assert.Equal("KOSHKA(Clone)", hand.transform.GetChild(1).name);

		// The dragged detail dropped near its shadow is taken, not sent back.
		var dragged = new GameObject("Dragged");
		dragged.transform.position = new Vector3(-280f, 20f, -50f);
		var taken = new FsmGameObject();
		// (-280, 20) lies about 28 from the cat's shadow at (-300, 0) in x and y, within Distance
		// 50, so FOUND goes out and the shadow is stored. At (100, 20) the drop goes back.
		var drop = Chain(dragged, A(new PickShadowEventScript { ParentShadow = shadows, ParentGO = cat.transform.parent.gameObject, store = taken, Distance = 50f, CorrectShadowFounded = E("FOUND"), Not = E("NOT") }));
		drop.AddState("Found");
		drop.AddState("Back");
		drop.AddTransition("S0", "FOUND", "Found");
		drop.AddTransition("S0", "NOT", "Back");
		Host.Step();
		Assert.Equal("Found", drop.ActiveStateName);
		Assert.Same(catShadow, taken.Value);
		dragged.transform.position = new Vector3(100f, 20f, 0f);
		drop.SetState("S0");
		Assert.Equal("Back", drop.ActiveStateName);
		NoErrors();
	}

	// ---- blob and bucket

	[Fact]
	public void Blob_FallsCrawlsToTheBucketWhoseEyesFollowIt()
	{
		MainCamera();
		var bucket = new GameObject("Bucket");
		// The bucket sits at (-700, -600) with two eyes, each a pupil in an orbit 30 to one side.
		// Both are driven by Looker and tied to the bucket's animation by DisableLookers.
		bucket.transform.position = new Vector3(-700f, -600f, 0f);
		var eat = bucket.AddComponent<Animation>();
		eat.AddClip(new AnimationClip("EAT", 0.5f), "EAT");
		var eyes = new[] { "L", "R" }.Select(side => Child(Child(bucket, "ORBIT_" + side, side == "L" ? -30f : 30f, 0f), "PUPIL_" + side)).ToArray();
		foreach (var eye in eyes) eye.AddComponent<Looker>();
		var lids = bucket.AddComponent<DisableLookers>();
		lids.goWithAnimation = bucket;
		lids.leftEye = eyes[0];
		lids.rightEye = eyes[1];
		var blob = new GameObject("Blob");
		Art(blob, 278f, 278f);
		blob.transform.position = new Vector3(600f, 300f, 0f);
		var minY = new FsmFloat();
		// The blob falls in S0, crawls in S1 and is pulled to x -700 in S2. The FINISHED
		// transitions from Chain are joined by CRAWL, ARRIVED and EATEN.
		var fsm = Chain(blob, A(new LoockerControl { Vedro = bucket }, new KlyaksaFalling { speed = 600f, checkedDistanceToVedro = 100f, minYPos = minY, vedro = bucket,
				toOtpolzaniye = E("CRAWL"), arrivedEvent = E("ARRIVED"), endFalling = E("CRAWL") }),
			A(new KlyaksaOtpolzanie { speed = -400f, DistanceToVedro = 200f, ArrivedEvent = E("ARRIVED"), Vedro = bucket }),
			A(new MoveToPosBySpeed { xPos = -700f, zPos = 0f, speed = 1000f, finishEv = E("EATEN") }));
		fsm.AddTransition("S0", "CRAWL", "S1");
		fsm.AddTransition("S1", "ARRIVED", "S2");
		fsm.AddTransition("S2", "EATEN", "Done");

		Host.Step();
		// The first step sets z -2000 and stores minY, the bottom edge plus half the 278-high art:
		// -768 + 139 = -629.
		Assert.Equal(-2000f, blob.transform.position.z);
		Assert.Equal(-768f + 139f, minY.Value);
		// On this step both pupils take the blob as their target and shift right, toward the
		// blob's side.
		Host.Step();
		Assert.All(eyes, e => Assert.Same(blob.transform, e.GetComponent<Looker>().lookObject));
		Assert.All(eyes, e => Assert.True(e.transform.localPosition.x > 0f));
		Assert.True(Host.RunUntil(() => fsm.ActiveStateName == "S1", 120));
		// The blob falls until it is near minY, then crawls.
		Assert.InRange(blob.transform.position.y, -640f, -629f);
		Assert.True(Host.RunUntil(() => fsm.ActiveStateName == "S2", 240));
		// It crawls until x is about -500, which is 200 from the bucket at -700.
		Assert.InRange(blob.transform.position.x, -510f, -500f);
		Assert.True(Host.RunUntil(() => fsm.ActiveStateName == "Done", 60));
		// It ends at x -700, y -768 + 139/2 = -698.5, with z still -2000.
		Assert.Equal(new Vector3(-700f, -768f + 139f / 2f, -2000f), blob.transform.position);

		// While EAT plays, SetEyesInVectorZero disables the lookers and centres the pupils in one
		// pass. At 0.6 s, past the 0.5 s clip, the lookers are back on.
		var center = Chain(new GameObject("Eyes"), A(new SetEyesInVectorZero { neededObject = bucket, everyFrame = false }));
		eat.Play("EAT");
		Host.Step();
		Assert.All(eyes, e => Assert.False(e.GetComponent<Looker>().enabled));
		Assert.All(eyes, e => Assert.Equal(Vector3.zero, e.transform.localPosition));
		Assert.Equal("Done", center.ActiveStateName);
		Host.RunSeconds(0.6f);
		Assert.All(eyes, e => Assert.True(e.GetComponent<Looker>().enabled));
		NoErrors();
	}

	// ---- fireworks and flights

	[Fact]
	public void Firework_StartsOnItsPathAndFliesItsArcUntilTheBurst()
	{
		var start = new FsmVector3();
		var pick = Chain(new GameObject("Launcher"), A(new StartPosForFirework { StoreVector = start, x = 1000f, y = 200f, l = 100f, z = -100f }));
		Host.Step();
		// Every start lies l away from the box the path goes round: the sides, the arcs and the bottom.
		var box = new Bounds(new Vector3(0f, -200f, -100f), new Vector3(1000f, 200f, 0f));
		for (int i = 0; i < 60; i++)
		{
			pick.SetState("S0");
			Assert.Equal(100f, (box.ClosestPoint(start.Value) - start.Value).magnitude, 2);
		}

		var rocket = new GameObject("Rocket");
		rocket.transform.position = new Vector3(-300f, -400f, -100f);
		FsmFloat vx = new FsmFloat(), vy = new FsmFloat();
		// In x and y the rocket is (300, 400) from point, direction (0.6, 0.8), so speed 1000
		// gives vx 600 and vy 800. The z of point does not enter, or vx would be lower.
		var fly = Chain(rocket, A(new RandomSpeed4Firework { point = new Vector3(0f, 0f, 50f), spd = 1000f, Xspd = vx, Yspd = vy }),
			A(new Mover4Firework { Gravity = 600f, Xspd = vx, Yspd = vy, TimeForFly = 1f, spdrotate = 90f, timerEvent = E("BURST") }));
		fly.AddTransition("S1", "BURST", "Done");
		Host.Step();
		Assert.Equal(600f, vx.Value, 2);
		Assert.True(Host.RunUntil(() => fly.ActiveStateName == "Done", 80));
		// The flight starts one frame after time zero, the frame S0 used, so t is reduced by 1/60
		// s.
		var t = Time.time - 1f / 60f;
		Assert.Equal(-300f + 600f * t, rocket.transform.position.x, 1);
		// y follows -400 + 800t - 300t² (300 is half of gravity 600), with a little room above for
		// frame stepping. The rotation turns down from 360 at 90 degrees per second.
		Assert.InRange(rocket.transform.position.y, -400f + 800f * t - 300f * t * t - 1f, -400f + 800f * t - 300f * t * t + 10f);
		Assert.Equal(-100f, rocket.transform.position.z);
		Assert.Equal(360f - 90f * t, rocket.transform.eulerAngles.z, 1);
		NoErrors();
	}

	[Fact]
	public void Letters_FlyToTheFingerAndCircleToTheirPlace()
	{
		var finger = new GameObject("Finger");
		finger.transform.position = new Vector3(100f, 0f, 0f);
		var letter = Child(new GameObject("Box"), "Letter");
		letter.transform.localScale = new Vector3(2f, 2f, 2f);
		// FleLetterToMouse takes the letter out of Box and flies it to the finger plus deltaP,
		// (100, 0, -10). It shrinks from 2 toward 1 as the remaining share of the distance falls,
		// so halfway gives 1.5.
		var fsm = Chain(letter, A(new Minies_FleLetterToMouse { target = finger, deltaP = new Vector3(0f, 0f, -10f), scaleTo = Vector3.one, speed = 100f }),
			A(new Minies_MoveToWithCircle { target = new Vector3(100f, 300f, -10f), time = 0.8f, radius = 20f, numOfHalfs = 3 }));
		Host.Step();
		Assert.Null(letter.transform.parent);
		Host.RunSeconds(0.5f);
		var half = letter.transform.position;
		Assert.Equal(1f + (new Vector3(100f, 0f, -10f) - half).magnitude / new Vector3(100f, 0f, -10f).magnitude, letter.transform.localScale.x, 1);
		Assert.True(Host.RunUntil(() => fsm.ActiveStateName == "S1", 60));
		Assert.Equal(Vector3.one, letter.transform.localScale);
		// MoveToWithCircle takes 0.8 s along a curved path: at 0.4 s the letter is off the target,
		// and at the end it is exactly on it.
		Host.RunSeconds(0.4f);
		Assert.NotEqual(new Vector3(100f, 300f, -10f), letter.transform.position);
		Assert.True(Host.RunUntil(() => fsm.ActiveStateName == "Done", 40));
		Assert.Equal(new Vector3(100f, 300f, -10f), letter.transform.position);
		NoErrors();
	}

	[Fact]
	public void Letters_CrossTheScreenFromAlternatingSides()
	{
		MainCamera();
		var letter = new GameObject("Letter");
		Art(letter, 200f, 100f);
		var boxes = new GameObject("Boxes");
		FsmVector3 from = new FsmVector3(), to = new FsmVector3(), side = new FsmVector3();
		var sameSide = new FsmInt();
		var route = Chain(letter, A(new LetterMovements { parentForBoxes = boxes, storeEndPosition = to, storeStartPosition = from, globalSameStartDirection = sameSide },
			new GetRandomDirection { storeVector3 = side, zPos = -50f }));
		Host.Step();
		var starts = "";
		for (int i = 0; i < 60; i++)
		{
			route.SetState("S0");
			Assert.Equal(-from.Value.x, to.Value.x);
			// A 200-wide letter starts at x ±(1024 × 1.25 + 100), that is ±1380, and ends at the
			// mirrored x.
			Assert.Equal(1024f * 1.25f + 100f, Mathf.Abs(from.Value.x), 2);
			starts += from.Value.x > 0 ? 'R' : 'L';
			// GetRandomDirection puts the side point at x ±(1024 + 300) with y at least 75 inside
			// either edge.
			Assert.Equal(1024f + 300f, Mathf.Abs(side.Value.x));
			Assert.InRange(side.Value.y, -768f + 75f, 768f - 75f);
		}
		Assert.DoesNotContain("RRR", starts);
		Assert.DoesNotContain("LLL", starts);

		// In one second at (-600, 60, 0) per second, the letter travels from the origin to (-600,
		// 60, 0) and turns to 90 degrees.
		var fly = Chain(new GameObject("Flyer"), A(new MoveByDir { owner = Target(letter), speed = new Vector3(-600f, 60f, 0f), rotateTo = new Vector3(0f, 0f, 90f) }));
		letter.transform.position = Vector3.zero;
		Host.RunSeconds(1f);
		Near(new Vector3(-600f, 60f, 0f), letter.transform.position, 0.5f);
		Assert.Equal(90f, letter.transform.eulerAngles.z, 1);
		NoErrors();
	}

	[Fact]
	public void Letters_CrossTheScreenInTheBottomMiddleAndTopLanes()
	{
		MainCamera();
		var letter = new GameObject("Letter");
		Art(letter, 200f, 100f);
		FsmVector3 from = new FsmVector3(), to = new FsmVector3();
		var route = Chain(letter, A(new LetterMovements { parentForBoxes = new GameObject("Boxes"), storeEndPosition = to, storeStartPosition = from, globalSameStartDirection = new FsmInt() }));
		Host.Step();
		var lanes = new HashSet<float>();
		// Rounded to a tenth, the lanes are -768 + 85 = -683, 768 - 100 = 668, and their middle
		// -7.5.
		for (int i = 0; i < 30; i++) { route.SetState("S0"); lanes.Add(from.Value.y); lanes.Add(to.Value.y); }
		// A letter 100 high: the bottom lane 85 above the bottom edge, the top one 100 below the top edge, the middle halfway.
		Assert.Equal(new[] { -683f, -7.5f, 668f }, lanes.OrderBy(y => y).Select(y => Mathf.Round(y * 10f) / 10f));
	}

	// ---- steering and parallax

	[Fact]
	public void Swimmer_FollowsTheFingerOverTheScrollingBackground()
	{
		var camera = MainCamera();
		var car = new GameObject("MASHINKA(Clone)");
		Art(car, 300f, 200f);
		car.transform.position = new Vector3(0f, 0f, -500f);
		// The car heads for the touched point at 600 per second, keeps z -500, and sends STEER.
		var steer = Chain(car, A(new Caltavel_UniGoToPoint { freezeZPos = 0f, spd = 600f, minDistanceToPoint = 5f, storeDeltaV3Value = new FsmVector3(), neededEvent = E("STEER"), neededPosition = new FsmVector3() }));
		Host.Step();
		// WorldToScreenPoint turns the world goal into the pixel position the pointer needs.
		Host.PointerDown(camera.WorldToScreenPoint(new Vector3(500f, 200f, 0f)));
		Host.RunSeconds(1.5f);
		// The point is about 539 away, so it is reached in about 0.9 s, well inside 1.5 s.
		Near(new Vector3(500f, 200f, -500f), car.transform.position, 10f);
		Assert.Contains("STEER", steer.EventsSent);
		// The top corners keep the buttons: a finger there does not steer.
		Host.PointerMove(camera.WorldToScreenPoint(new Vector3(900f, 700f, 0f)));
		var before = car.transform.position;
		Host.RunSeconds(0.5f);
		Assert.Equal(before, car.transform.position);
		Host.PointerUp();

		var back = new GameObject("Background");
		for (int i = 0; i < 3; i++) Child(back, "Tile" + i, 1000f * i);
		var isGo = new FsmBool { Value = true };
		// Three tiles 1000 apart move left at 500 per second, so after 2.5 s each has moved 1250.
		// The one past minX -1000 wraps forward by xSize 3000: 0 goes to -1250 and then 1750, 1000
		// to -250, and 2000 to 750.
		Chain(back, A(new Caltavel_Parallax { speedX = 500f, speedY = 0f, minX = -1000f, xSize = 3000f, isGo = isGo }));
		Host.RunSeconds(2.5f);
		Assert.Equal(new[] { 1750f, -250f, 750f }, back.transform.Cast<Transform>().Select(t => Mathf.Round(t.localPosition.x)));
		// With isGo false, the tiles stay where they are.
		isGo.Value = false;
		Host.RunSeconds(0.5f);
		Assert.Equal(1750f, Mathf.Round(back.transform.GetChild(0).localPosition.x));

		var objects = new[] { new Vector3(0f, 0f, 0f), new Vector3(100f, 0f, 0f), new Vector3(200f, 10f, 500f) }
			.Select((p, i) => { var go = new GameObject("O" + i); go.transform.position = p; return (FsmGameObject)go; }).ToArray();
		var num = new FsmInt();
		var nearest = new FsmGameObject();
		// With onlyXY, the third object, about 14 from (190, 0), is nearest despite its z of 500.
		// Once the first object is moved onto the point, it wins on the next frame, since
		// everyFrame is on.
		Chain(new GameObject("Nearest"), A(new Caltavel_Uni_GetNearestToPoint { objects = objects, point = new Vector3(190f, 0f, 0f), storeNum = num, storeGO = nearest, onlyXY = true, everyFrame = true }));
		Host.Step();
		Assert.Equal(2, num.Value);
		objects[0].Value.transform.position = new Vector3(190f, 0f, 0f);
		Host.Step();
		Assert.Same(objects[0].Value, nearest.Value);
		NoErrors();
		// NoErrors is checked before this step, because an empty array makes this action log
		// Error: NullCountOfArray.
		Chain(new GameObject("None"), A(new Caltavel_Uni_GetNearestToPoint { objects = new FsmGameObject[0] }));
		Host.Step();
		Assert.Contains("Error: NullCountOfArray", Host.Log);
	}

	[Fact]
	public void Swimmer_HeldPastItsBordersStopsAtThem()
	{
		var camera = MainCamera();
		var hedgehog = new GameObject("EZZ(Clone)");
		Art(hedgehog, 300f, 200f);
		hedgehog.transform.position = new Vector3(0f, 0f, -500f);
		Chain(hedgehog, A(new Caltavel_UniGoToPoint { freezeZPos = 0f, spd = 600f, minDistanceToPoint = 5f, storeDeltaV3Value = new FsmVector3(), neededPosition = new FsmVector3() }));
		Host.Step();
		// The goal (1000, -700) is out of reach: for 300×200 art the hedgehog stops at x 1024 -
		// 150 = 874 and y -768 + 200 = -568.
		Host.PointerDown(camera.WorldToScreenPoint(new Vector3(1000f, -700f, 0f)));
		Host.RunSeconds(2.5f);
		// EZZ keeps its half width from the side and its height from the bottom.
		Near(new Vector3(1024f - 150f, -768f + 200f, -500f), hedgehog.transform.position, 10f);
		NoErrors();
	}

	// ---- fades

	[Fact]
	public void Fades_OfAGroupEaseFromTheAlphaTheyHave()
	{
		var cloud = new GameObject("Cloud");
		var parentColor = Art(cloud, 10f, 10f);
		var parts = new[] { Art(Child(cloud, "Puff1"), 5f, 5f), Art(Child(cloud, "Puff2"), 5f, 5f) };
		parts[1].material.color = new Color(0.5f, 0.4f, 0.3f, 1f);
		var alpha = new FsmFloat { Value = 0f };
		// The children fade to alpha 0 over 1 s while the parent is left alone. Halfway their
		// alpha is near 0.5, their colour channels are kept, and their shader becomes
		// Unlit/AndroidTransparentCaltavel.
		var fade = Chain(cloud, A(new LA_TransparencyController { includeParent = false, targetAlpha = alpha, immediateChanging = false, time = 1f, useSavedMaterials = true }));
		Host.Step();
		Host.RunSeconds(0.5f);
		Assert.InRange(parts[0].material.color.a, 0.45f, 0.55f);
		Assert.True(Host.RunUntil(() => fade.ActiveStateName == "Done", 40));
		Assert.All(parts, p => Assert.Equal(0f, p.material.color.a));
		Assert.Equal(new Color(0.5f, 0.4f, 0.3f, 0f), parts[1].material.color);
		Assert.Equal("Unlit/AndroidTransparentCaltavel", parts[0].material.shader.name);
		Assert.Equal(1f, parentColor.material.color.a);
		// Entered again, the fade back starts from the hidden state.
		alpha.Value = 1f;
		fade.SetState("S0");
		Host.RunSeconds(0.5f);
		Assert.InRange(parts[0].material.color.a, 0.45f, 0.55f);
		Assert.True(Host.RunUntil(() => fade.ActiveStateName == "Done", 40));
		Assert.All(parts, p => Assert.Equal(1f, p.material.color.a));

		var level = new FsmFloat { Value = 1.5f };
		var objs = new FsmGameObject[] { parts[0].gameObject, new FsmGameObject(), parts[1].gameObject };
		// An alpha of 1.5 is clamped to 1 in place, and -1 disables the renderers and zeroes their
		// alpha. The empty entry in objs is passed over without errors.
		Chain(new GameObject("Alpha"), A(new Caltavel_SetAlphaVar { objs = objs, alpha = level, everyFrame = true }));
		Host.Step();
		Assert.Equal(1f, level.Value);
		level.Value = -1f;
		Host.Step();
		Assert.All(parts, p => Assert.False(p.enabled));
		Assert.All(parts, p => Assert.Equal(0f, p.material.color.a));

		var tween = new GameObject("Tween").AddComponent<Tween>();
		tween.endValue = 10f;
		tween.time = 0.5f;
		// RunEase over 0.5 s toward 10. The first value is 0, the values never fall, the last is
		// within 0.5 of 10, and done is set only once the time has passed.
		tween.RunEase();
		Host.RunSeconds(0.45f);
		Assert.False(tween.done);
		Assert.True(Host.RunUntil(() => tween.done, 10));
		Assert.Equal(0f, tween.values[0]);
		Assert.Equal(tween.values.OrderBy(v => v), tween.values);
		Assert.InRange(tween.values.Last(), 9.5f, 10f);
		NoErrors();
	}

	/// <summary>An ease that keeps the values it is given.</summary>
	class Tween : EasingCalculator
	{
		public readonly List<float> values = new List<float>();
		public bool done;
		/// <summary>
		/// Records each eased value and marks completion for the asserts.
		/// </summary>
		protected override void ApplyEase(float easingValue) { values.Add(easingValue); }
		protected override void CompleteEase() { done = true; }
	}

	// ---- screen shape

	[Fact]
	public void ScreenShape_ThreeToTwoScreenTakesThePhoneSet()
	{
		// 960×640 is 3:2. The component is added while the panel is inactive and applies on
		// activation, by which time iPhoneScale is set.
		MainCamera(960, 640);
		var panel = new GameObject("Panel");
		panel.SetActive(false);
		panel.AddComponent<SetScaleDependsOnApsect>().iPhoneScale = new Vector3(3f, 3f, 1f);
		panel.SetActive(true);
		Assert.Equal(new Vector3(3f, 3f, 1f), panel.transform.localScale);
	}

	[Fact]
	public void ScreenShape_WideScreenPicksItsPositionsScalesAndCameraSize()
	{
		var camera = MainCamera(1920, 1080);
		camera.gameObject.AddComponent<AlvevanPushAdaptiveSize>();
		// The size is 4/3 × 550 divided by the 16:9 aspect: 733.3 / 1.778 = 412.5.
		Assert.Equal(4f / 3f * 550f / (1920f / 1080f), camera.orthographicSize, 3);
		var panel = new GameObject("Panel");
		panel.SetActive(false);
		var shape = panel.AddComponent<SetScaleDependsOnApsect>();
		shape.iPhone5Scale = new Vector3(2f, 2f, 1f);
		shape.iPhone5Position = new Vector3(5f, 0f, -9950f);
		panel.SetActive(true);
		Assert.Equal(new Vector3(2f, 2f, 1f), panel.transform.localScale);
		Assert.Equal(new Vector3(5f, 0f, -9950f), panel.transform.localPosition);
		var letters = new GameObject("Letters").AddComponent<SetScaleForLetters>();
		Host.Step();
		// On 16:9, the letters go to (4, 15, -1000) with scale (1.25, 1.11, 1).
		Assert.Equal(new Vector3(4f, 15f, -1000f), letters.transform.localPosition);
		Assert.Equal(new Vector3(1.25f, 1.11f, 1f), letters.transform.localScale);

		var board = new GameObject("Board");
		board.transform.localScale = new Vector3(2f, 2f, 2f);
		var sign = Child(board, "Sign");
		var row = new GameObject("Row");
		var far = Child(row, "Far", 5f);
		var middle = Child(row, "Middle", 2f);
		var bone = Child(row, "Bone", 10f);
		bone.AddComponent<Uni2DSmoothBindingBone>();
		var shelf = Child(row, "Shelf", 10f);
		var cup = Child(shelf, "Cup", 5f);
		FsmFloat aspect = 1.4f, width = new FsmFloat();
		var v3 = new FsmVector3();
		// One state sets camera size 384, after which the field of view reads 60. It then applies
		// the aspect-based scale and position to the sign, stores a vector and a float, and scales
		// the row's x by 0.8.
		Chain(new GameObject("Shape"), A(new SetMainCameraParams { orthographicSize = 384f, fieldOfView = 0f },
			new Aspect_SetScale { own = Target(sign), aspect = 1.77f, pad = Vector3.one, p4 = Vector3.one, p5 = new Vector3(4f, 4f, 4f), space = Space.World },
			new Aspect_SetPos { own = Target(sign), aspect = 1.3f, pad = new Vector3(7f, 0f, 0f), p4 = Vector3.zero, p5 = Vector3.zero, space = Space.World },
			new Aspect_SetV3 { aspect = aspect, pad = Vector3.zero, p4 = new Vector3(10f, 0f, 0f), p5 = Vector3.one, store = v3 },
			new Aspect_setFloat { aspect = aspect, pad = 0f, p4 = 10f, p5 = 20f, store = width },
			new ChangeXPosForIPhone { own = Target(row), MultipleKoef = 0.8f }));
		Host.Step();
		Assert.Equal(384f, camera.orthographicSize);
		Assert.Equal(60f, camera.fieldOfView);
		Near(new Vector3(2f, 2f, 2f), sign.transform.localScale);
		Assert.Equal(new Vector3(7f, 0f, 0f), sign.transform.position);
		Near(new Vector3(5f, 0f, 0f), v3.Value);
		Assert.Equal(5f, width.Value, 3);
		// Far moves from 5 to 4, Middle at 2 and the Uni2DSmoothBindingBone at 10 stay, and Shelf
		// goes from 10 to 8.
		Assert.Equal(new[] { 4f, 2f, 10f }, new[] { far, middle, bone }.Select(g => g.transform.position.x));
		// A child is scaled from where it stood, not again from where its moved parent took it.
		Assert.Equal(8f, shelf.transform.position.x, 3);
		// Cup stood at world x 15 and lands at 15 × 0.8 = 12.
		Assert.Equal(12f, cup.transform.position.x, 3);
		NoErrors();
	}

	// ---- shared FSM actions

	[Fact]
	public void SharedActions_ShowHideGatherFindAndClearObjects()
	{
		var menu = new GameObject("Menu");
		GameObject a = new GameObject("Box_1"), b = new GameObject("Box_2"), c = new GameObject("Letter_A");
		Child(Child(a, "Lid"), "Knob");
		FsmBool has = new FsmBool(), shown = new FsmBool();
		var knob = new FsmGameObject();
		// MassSetActiveGO hides a and b and skips the empty slot, and SetActiveGO shows b again.
		// MassSetParentGO moves a, b and c under the menu. IsChildWithNameExist matches Letter_A
		// from the text Letter, GetChild1 finds Knob two levels down, and isEnableGameObject reads
		// a's state every frame.
		Chain(menu, A(new MassSetActiveGO { gameObjects = new FsmGameObject[] { a, b, new FsmGameObject() }, IsActive = false },
			new SetActiveGO { gameObject = Target(b), IsActive = true },
			new MassSetParentGO { gameObjects = new FsmGameObject[] { a, b, c, new FsmGameObject() } },
			new IsChildWithNameExist { searchedName = "Letter", neededGo = menu, isExist = has },
			new GetChild1 { childName = "Knob", storeResult = knob },
			new isEnableGameObject { gameObject = Target(a), everyFrame = true, isEnable = shown }));
		Host.Step();
		Assert.Equal(new[] { false, true, true }, new[] { a, b, c }.Select(g => g.activeSelf));
		Assert.All(new[] { a, b, c }, g => Assert.Same(menu.transform, g.transform.parent));
		Assert.True(has.Value);
		Assert.Same(a.transform.Find("Lid/Knob").gameObject, knob.Value);
		Assert.False(shown.Value);
		a.SetActive(true);
		Host.Step();
		Assert.True(shown.Value);

		// DestroyAllChildsWithName removes the children whose names hold Box; DestroyAllChildrenGO
		// then clears the rest.
		Chain(new GameObject("Cleaner"), A(new DestroyAllChildsWithName { neededObject = menu, nameToDestroy = "Box" }));
		Host.Step();
		Assert.Equal(new[] { "Letter_A" }, menu.transform.Cast<Transform>().Select(t => t.name));
		Chain(new GameObject("Cleaner2"), A(new DestroyAllChildrenGO { gameObject = Target(menu) }));
		Host.Step();
		Assert.Equal(0, menu.transform.childCount);
		NoErrors();
	}

	[Fact]
	public void BoxesRow_IsSortedIntoRowsAndItsBoxesMadeClickable()
	{
		var staging = new GameObject("Staging");
		foreach (var (x, y) in new[] { (300f, 0f), (-100f, 0f), (100f, 200f), (0f, 200f) }) Child(staging, x + "_" + y, x, y);
		var row = new GameObject("Row");
		var box = Child(new GameObject("Holder"), "Box", 5f, 5f);
		box.transform.parent.position = new Vector3(10f, 0f, 0f);
		var collider = box.AddComponent<BoxCollider>();
		collider.size = new Vector3(2f, 4f, 1f);
		collider.center = new Vector3(1f, 0f, 0f);
		// All four children move to the row and are sorted with the higher row (y 200) first and x
		// ascending within each row.
		Chain(staging, A(new BOX_ReParentAllChildrens { NewParent = row }, new BOX_SortChildByXPos { owner = Target(row), needToTestYPos = true },
			new CreateMeshColliderFromBox { own = Target(box) }, new Caltavel_AnimZeroAction { gameObject = Target(box) }));
		Host.Step();
		Assert.Equal(0, staging.transform.childCount);
		Assert.Equal(new[] { "0_200", "100_200", "-100_0", "300_0" }, row.transform.Cast<Transform>().Select(t => t.name));
		var mesh = box.GetComponent<MeshCollider>();
		Assert.False(collider.enabled);
		// The 2×4 box collider centred at (1, 0) becomes a quad from x 0 to 2 and y -2 to 2 at z
		// 0.01, and the box collider is disabled.
		Assert.Equal(new[] { new Vector3(0f, -2f, 0.01f), new Vector3(2f, -2f, 0.01f), new Vector3(2f, 2f, 0.01f), new Vector3(0f, 2f, 0.01f) }, mesh.sharedMesh.vertices);
		// Caltavel_AnimZeroAction moves the holder by the box's local (5, 5), from (10, 0, 0) to
		// (15, 5, 0), and zeroes the box's local position.
		Assert.Equal(new Vector3(15f, 5f, 0f), box.transform.parent.position);
		Assert.Equal(Vector3.zero, box.transform.localPosition);
		NoErrors();
	}

	[Fact]
	public void BoxesRow_AHigherRowSortedLastByXComesFirst()
	{
		var row = new GameObject("Row");
		foreach (var (x, y) in new[] { (-100f, 0f), (0f, 0f), (100f, 0f), (300f, 200f) }) Child(row, x + "_" + y, x, y);
		Chain(row, A(new BOX_SortChildByXPos { owner = Target(row), needToTestYPos = true }));
		Host.Step();
		// The single box at y 200 goes first, though its x of 300 is the largest.
		Assert.Equal(new[] { "300_200", "-100_0", "0_0", "100_0" }, row.transform.Cast<Transform>().Select(t => t.name));
	}

	[Fact]
	public void SharedActions_LettersResourcesAndScenarioVariables()
	{
		var kLetter = Prefab(new GameObject("K"), "PREFABS/Letters/K");
		var koala = Prefab(new GameObject("KOALA"), "PREFABS/Characters/KOALA");
		Resources.Register("Sounds/Music", new AudioClip());
		FsmString letter = "K", back = new FsmString(), picked = new FsmString(), clip = new FsmString(), shownLetter = new FsmString();
		FsmInt num = new FsmInt(), index = 26;
		FsmGameObject byLetter = new FsmGameObject(), byCharacter = new FsmGameObject(), loaded = new FsmGameObject();
		var strings = new FsmString[] { "x", "y", "z" };
		// K is letter 11 in English, and the reverse of 3 is C. Number 11 loads the letter prefab
		// K or, with letterEqTrue false, the character prefab KOALA.
		var fsm = Chain(new GameObject("Game"), A(new LetterToNumAct { name = letter, num = num }, new LetterToNumAct { name = back, num = 3, Reverse = true },
				new LoadRightPrefabAct { path = "PREFABS/Letters/", num = num, letterEqTrue = true, storePrefab = byLetter },
				new LoadRightPrefabAct { path = "PREFABS/Characters/", num = num, letterEqTrue = false, storePrefab = byCharacter },
				new CreateGoFromResource { neededObjectPath = "PREFABS/Letters/K", storeGo = loaded },
				new PickRandomString { strings = strings, storeString = picked }, new Caltavel_SetScenarVar { varName = "{pers}", varValue = "KOALA" },
				new GetAnimClipName { animName = "Kot_HOD", Store = clip }, new setAppSettLockFlag()),
			A(new IntToStringLetterConverter { intVariable = index, stringVariable = shownLetter, everyFrame = true },
				new Caltavel_AsyncLoadResources { path = "Sounds/Music", finishEvent = E("LOADED") }));
		Host.Step();
		Assert.Equal(11, num.Value);
		Assert.Equal("C", back.Value);
		Assert.Same(kLetter, byLetter.Value);
		Assert.Same(koala, byCharacter.Value);
		// CreateGoFromResource stores the loaded asset itself, the same object as the prefab.
		Assert.Same(kLetter, loaded.Value);
		Assert.Equal("KOALA", ScenarioPlayer.global_vars["{pers}"]);
		Assert.Equal("Kot_HOD", clip.Value);
		// IntToStringLetterConverter turns 26 into Z and, since it runs every frame, turns 1 into
		// A on the next step.
		Assert.Equal("Z", shownLetter.Value);
		Assert.Equal("S1", fsm.ActiveStateName);
		index.Value = 1;
		Host.Step();
		Assert.Equal("A", shownLetter.Value);
		// Caltavel_AsyncLoadResources sends LOADED once the music clip has loaded.
		Assert.Contains("LOADED", fsm.EventsSent);

		var seen = new HashSet<string>();
		// Thirty picks from three strings see each of them at least once.
		for (int i = 0; i < 30; i++) { fsm.SetState("S0"); seen.Add(picked.Value); }
		Assert.Equal(new[] { "x", "y", "z" }, seen.OrderBy(v => v));
		NoErrors();
	}

	[Fact]
	public void SharedActions_AnimationTextureScrollPointerAndClickLock()
	{
		var hero = new GameObject("Hero");
		var animation = hero.AddComponent<Animation>();
		animation.AddClip(new AnimationClip("JUMP", 0.5f), "JUMP");
		animation.Play("JUMP");
		var water = Art(new GameObject("Water"), 10f, 10f);
		FsmBool playing = new FsmBool(), pressed = new FsmBool();
		// S0 holds the click lock: FREE moves on to S1, and FINISHED goes to Done.
		var fsm = Chain(hero, A(new Lock_Click { FreeEvent = E("FREE") }),
			A(new AnimationIsPlaing { isPlaying = playing, EveryFrame = true }, new MoverFor_UV_Coords { owner = Target(water.gameObject), xspd = 0.3f, yspd = 0f },
				new GetMouseButtonWithOnEnter { button = MouseButton.Left, storeResult = pressed }));
		fsm.AddTransition("S0", "FREE", "S1");
		fsm.AddTransition("S0", "FINISHED", "Done");
		// The first entry is let through, and S1 finds JUMP playing.
		Host.Step();
		Assert.Equal("S1", fsm.ActiveStateName);
		Assert.True(playing.Value);
		Host.Run(3);
		Assert.Equal(-0.2f, water.material.mainTextureOffset.x, 3);
		Host.PointerDown(Vector3.zero);
		Host.Step();
		// Pressing makes the stored button state true on the next step.
		Assert.True(pressed.Value);
		Host.PointerUp();
		Host.RunSeconds(0.5f);
		// After release and 0.5 s, the button reads false and the 0.5 s JUMP clip has ended.
		Assert.False(pressed.Value);
		Assert.False(playing.Value);

		// The click lock lets one click through per half second.
		fsm.SetState("S0");
		Assert.Equal("S1", fsm.ActiveStateName);
		// A second entry within half a second finishes to Done; after 0.6 s, the lock lets the
		// next entry through.
		fsm.SetState("S0");
		Assert.Equal("Done", fsm.ActiveStateName);
		Host.RunSeconds(0.6f);
		fsm.SetState("S0");
		Assert.Equal("S1", fsm.ActiveStateName);
		NoErrors();
	}
}
