/*
 * Checks game classes that sit on outside libraries: remote-settings JSON read into typed fields,
 * and a tapped object sending an Analytics event.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

/// <summary>The game's classes that run on the outside-library stand-ins.</summary>
[Collection("Engine")]
public class LibraryTests
{
	public LibraryTests() { Host.Reset(); Host.EchoLog = false; }

	[Fact]
	public void RemoteSettingsJson_IsReadThroughJSONObject_MissingKeysKeepDefaults()
	{
		var data = RZ_JSONParser.JSONParse("{\"RateThisApp\":false,\"ChanceToView\":7,\"CrossAtAll\":true,\"FullCross_en\":\"0101\",\"Free_en\":9}");
		Assert.False(data.RateThisApp);
		Assert.Equal(7, data.ChanceToView);
		Assert.True(data.CrossAtAll);
		Assert.Equal("0101", data.fullEn);
		Assert.Equal(9, data.FreeEn);
		// Keys absent from the JSON keep the class defaults, as fullRu shows; unterminated JSON
		// gives null.
		Assert.Equal("000000000000000000000000000000000", data.fullRu);
		Assert.Null(RZ_JSONParser.JSONParse("{\"ChanceToView\":\"seven\""));
	}

	[Fact]
	public void TappingAnEventObject_SendsItsAnalyticsEventSplitAtTheFirstUnderscore()
	{
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -10);
		var button = new GameObject("Rate");
		button.AddComponent<BoxCollider>();
		button.AddComponent<SendAnalEvent_Script>().eventName = "Rate_Boxes_Game";
		Host.Tap(button);
		// Single fails unless the tap sent exactly one event. Its name is the text before the
		// first underscore, and the rest goes in gameName.
		var e = Analytics.Events.Single();
		Assert.Equal("Rate", e.name);
		Assert.Equal("Boxes_Game", e.data["gameName"]);
	}
}
