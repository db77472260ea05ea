/*
 * Runs single PlayMaker actions and one component through PlayMakerFSM and Host frame stepping,
 * and checks where objects end up. The constructor resets Host and mutes log echo, since xUnit
 * makes a new instance for each test.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

/// <summary>Actions and components of the build, run through PlayMakerFSM and Host as the engine runs them.</summary>
[Collection("Engine")]
public class EngineTests
{
	public EngineTests() { Host.Reset(); Host.EchoLog = false; }

	static GameObject MainCamera(float size = 5f)
	{
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>().orthographicSize = size;
		cam.transform.position = new Vector3(0, 0, -10);
		return cam;
	}

	[Fact]
	public void MoveToPosBySpeed_MovesTheOwnerOverFramesThenSendsItsEvent()
	{
		MainCamera();
		var blob = new GameObject("Blob");
		blob.AddComponent<MeshFilter>().mesh = Mesh.Cube();
		blob.AddComponent<MeshRenderer>();
		blob.transform.position = new Vector3(0, 3, 0);
		var fsm = blob.AddComponent<PlayMakerFSM>();
		var move = new MoveToPosBySpeed { xPos = 2f, zPos = 0f, isKlyaksa = true, speed = 4f, finishEv = FsmEvent.GetFsmEvent("ARRIVED") };
		fsm.Fsm.AddState("Move", move);
		fsm.Fsm.AddState("Done");
		fsm.Fsm.AddTransition("Move", "ARRIVED", "Done");

		Host.Step();
		Assert.Equal("Move", fsm.Fsm.ActiveStateName);
		// The expected rest point: x is xPos 2, y is -5 + 0.25 (the bottom edge of a size-5 camera
		// plus 0.25), and z is zPos 0.
		var target = new Vector3(2, -5 + 0.5f / 2, 0);
		// The blob is still short of the target after 30 frames, so the move is spread over
		// frames. ARRIVED then moves the FSM to Done with the blob exactly on target.
		Host.Run(30);
		Assert.NotEqual(target, blob.transform.position);
		Assert.True(Host.RunUntil(() => fsm.Fsm.ActiveStateName == "Done", 120));
		Assert.Equal(target, blob.transform.position);
	}

	[Fact]
	public void AspectSetPos_PicksThePositionBetweenTheScreenShapes()
	{
		var go = new GameObject("Panel");
		var fsm = go.AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Place", new Aspect_SetPos
		{
			aspect = 1.6f, pad = new Vector3(0, 0, 0), p4 = new Vector3(1, 0, 0), p5 = new Vector3(2, 0, 0), space = Space.Self
		});
		Host.Step();
		// Aspect 1.6 gives an x of about 1.37, between p4's 1 and p5's 2.
		Assert.Equal(new Vector3(1 + 0.1f / 0.27f, 0, 0), go.transform.localPosition);
	}

	[Fact]
	public void PositionScaleSaver_LerpsOverItsCoroutineThenRemovesItself()
	{
		var box = new GameObject("Box");
		box.transform.localScale = new Vector3(2, 2, 2);
		var saver = box.AddComponent<BOX_Position_Scale_Saver>();
		saver.ScrnPosition = new Vector3(0, 0, 100);
		// go starts the move. At 0.35 s z is partway, and by 0.85 s it sits at 100 with scale (1,
		// 1, 0.1) and the component has removed itself.
		saver.go();
		Host.RunSeconds(0.35f);
		Assert.InRange(box.transform.position.z, 30f, 70f);
		Host.RunSeconds(0.5f);
		Assert.Equal(new Vector3(0, 0, 100), box.transform.position);
		Assert.Equal(new Vector3(1, 1, 0.1f), box.transform.localScale);
		Assert.Null(box.GetComponent<BOX_Position_Scale_Saver>());
	}
}
