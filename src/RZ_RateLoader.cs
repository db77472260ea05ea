/*
 * Downloads the rate-window settings JSON through the DLCLoader machinery and stores the parsed
 * values in PlayerPrefs and in the saved free-content counts. Run starts a load unless one is
 * already in flight, and seeds defaults for missing keys so readers see values before any response
 * arrives. DoAfterLoadingItem handles the response and sets _isRetryLoad on a network, parse or
 * runtime failure; DoAfterLoadingPackage clears the in-flight flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class RZ_RateLoader : DLCLoader
{
	/// <summary>
	/// Set by Run and cleared only in DoAfterLoadingPackage; while it is true, further Run calls do
	/// nothing.
	/// </summary>
	private static bool __isLoading = false;

	internal static void Run(string uri)
	{
		if (__isLoading) 
			return;
		
		var PackageUri = new Dictionary<string, string> () {
			{ "superABCPromo", uri }
		};

		RunLoader<RZ_RateLoader> (PackageUri, 0.2f, 5, 5f, 0, 0);

		// Runs right after the load starts, so defaults exist even if the download never succeeds;
		// it never overwrites an existing key.
		SetDefaultParams ();

		__isLoading = true;
	}

	protected override void DoAfterLoadingItem(string key, WWW www)
	{
		// A broken package request only ensures defaults exist; no response data is read.
		if (_isBreakPackRequest)
		{
			SetDefaultParams ();
			return;
		}

		try {
			// A missing response or a non-empty error flags a retry without touching PlayerPrefs.
			if (www == null || !string.IsNullOrEmpty (www.error)) 
			{
				_isRetryLoad = true;
				return;
			}

			var stringData = System.Text.Encoding.UTF8.GetString (www.bytes);
			Debug.Log (stringData);

			var data = RZ_JSONParser.JSONParse(stringData);

			if (data == null) 
			{
				_isRetryLoad = true;
				return;
			}

			// RandomWindow is picked once, as 0 or 1 since integer Random.Range excludes the upper
			// bound, and kept across later downloads.
			if (!PlayerPrefs.HasKey("RandomWindow"))
				PlayerPrefs.SetInt("RandomWindow",Random.Range(0,2));

			// From here each field is written unconditionally, replacing seeded defaults; if an
			// exception occurs partway, prefs written before it stay written.
			PlayerPrefs.SetInt ("RateThisApp", data.RateThisApp ? 1 : 0);
			PlayerPrefs.SetInt("ZeroRateAppMenu", data.ZeroRateAppMenu ? 1 : 0);
			PlayerPrefs.SetInt("ChanceToView", data.ChanceToView);
			PlayerPrefs.SetInt("FirstChanceToView", data.FirstChanceToView);

			PlayerPrefs.SetString ("FullCross_ru", data.fullRu);
			PlayerPrefs.SetString ("LiteCross_ru", data.liteRu);

			PlayerPrefs.SetString ("FullCross_en", data.fullEn);
			PlayerPrefs.SetString ("LiteCross_en", data.liteEn);

			PlayerPrefs.SetString("FullCross_de", data.fullDe);
			PlayerPrefs.SetString("LiteCross_de", data.liteDe);

			PlayerPrefs.SetString("FullCross_fr", data.fullFr);
			PlayerPrefs.SetString("LiteCross_fr", data.liteFr);

			PlayerPrefs.SetString("FullCross_es", data.fullEs);
			PlayerPrefs.SetString("LiteCross_es", data.liteEs);

			PlayerPrefs.SetInt("Free_ru", data.FreeRu);
			PlayerPrefs.SetInt("Free_en", data.FreeEn);
			PlayerPrefs.SetInt("Free_de", data.FreeDe);
			PlayerPrefs.SetInt("Free_fr", data.FreeFr);
			PlayerPrefs.SetInt("Free_es", data.FreeEs);

			PlayerPrefs.SetInt("CrossAtAll", data.CrossAtAll ? 1 : 0);

			PlayerPrefs.SetInt("ChooseModeMenu", data.ChooseModeMenu ? 1 : 0);
			PlayerPrefs.SetInt("ModeRandomValue", data.ModeRandomValue ? 1 : 0);

			PlayerPrefs.SetInt("isOldRateThisApp", data.IsOldRateThisApp ? 1 : 0);

			int freeRu = data.FreeRu;
			int freeEn = data.FreeEn;
			int freeDe = data.FreeDe;
			int freeFr = data.FreeFr;
			int freeEs = data.FreeEs;
			// Saved free counts only grow: a missing file starts from the server values, otherwise
			// each language keeps the larger of saved and server. Example: saved ru 12 with server
			// 9 keeps 12; saved 5 with server 9 gives 9.
			ContainerForFreeContent containerForFreeContent = ContainerForFreeContent.LoadFromFile();

			if (containerForFreeContent == null) {
				containerForFreeContent = new ContainerForFreeContent();
				containerForFreeContent.ru = freeRu;
				containerForFreeContent.en = freeEn;
				containerForFreeContent.de = freeDe;
				containerForFreeContent.fr = freeFr;
				containerForFreeContent.es = freeEs;
			}

			containerForFreeContent.ru = Mathf.Max (containerForFreeContent.ru, freeRu);
			containerForFreeContent.en = Mathf.Max (containerForFreeContent.en, freeEn);
			containerForFreeContent.de = Mathf.Max (containerForFreeContent.de, freeDe);
			containerForFreeContent.fr = Mathf.Max (containerForFreeContent.fr, freeFr);
			containerForFreeContent.es = Mathf.Max (containerForFreeContent.es, freeEs);

			containerForFreeContent.SaveToFile();
		}
		catch
		{
			_isRetryLoad = true;
		}
	}

	protected override void DoAfterLoadingPackage()
	{
		__isLoading = false;
	}

	/// <summary>
	/// Fills only absent keys. Its Free_* defaults are 7, while a response lacking Free_* fields
	/// writes RWSwithcerData's 9.
	/// </summary>
	private static void SetDefaultParams()
	{
		if (!PlayerPrefs.HasKey("RateThisApp"))
			PlayerPrefs.SetInt("RateThisApp", 1);

		if (!PlayerPrefs.HasKey("ZeroRateAppMenu"))
			PlayerPrefs.SetInt("ZeroRateAppMenu", 1);

		if (!PlayerPrefs.HasKey("ChanceToView"))
			PlayerPrefs.SetInt("ChanceToView", 6);

		if (!PlayerPrefs.HasKey("FirstChanceToView"))
			PlayerPrefs.SetInt("FirstChanceToView", 3);

		if (!PlayerPrefs.HasKey("FullCross_ru"))
			PlayerPrefs.SetString("FullCross_ru", "000001000200003000040000500006000");

		if (!PlayerPrefs.HasKey("LiteCross_ru"))
			PlayerPrefs.SetString("LiteCross_ru", "000001000200003000040000500006000");

		if (!PlayerPrefs.HasKey("FullCross_en"))
			PlayerPrefs.SetString("FullCross_en", "00000000000000000000000000");

		if (!PlayerPrefs.HasKey("LiteCross_en"))
			PlayerPrefs.SetString("LiteCross_en", "00000000000000000000000000");

		if (!PlayerPrefs.HasKey("FullCross_de"))
			PlayerPrefs.SetString("FullCross_de", "000000000000000000000000000000");

		if (!PlayerPrefs.HasKey("LiteCross_de"))
			PlayerPrefs.SetString("LiteCross_de", "000000000000000000000000000000");

		if (!PlayerPrefs.HasKey("FullCross_fr"))
			PlayerPrefs.SetString("FullCross_fr", "00000000000000000000000000");

		if (!PlayerPrefs.HasKey("LiteCross_fr"))
			PlayerPrefs.SetString("LiteCross_fr", "00000000000000000000000000");

		if (!PlayerPrefs.HasKey("FullCross_es"))
			PlayerPrefs.SetString("FullCross_es", "000000000000000000000000000");

		if (!PlayerPrefs.HasKey("LiteCross_es"))
			PlayerPrefs.SetString("LiteCross_es", "000000000000000000000000000");

		if (!PlayerPrefs.HasKey("Free_ru"))
			PlayerPrefs.SetInt("Free_ru", 7);

		if (!PlayerPrefs.HasKey("Free_en"))
			PlayerPrefs.SetInt("Free_en", 7);

		if (!PlayerPrefs.HasKey("Free_de"))
			PlayerPrefs.SetInt("Free_de", 7);

		if (!PlayerPrefs.HasKey("Free_fr"))
			PlayerPrefs.SetInt("Free_fr", 7);

		if (!PlayerPrefs.HasKey("Free_es"))
			PlayerPrefs.SetInt("Free_es", 7);

		if (!PlayerPrefs.HasKey("CrossAtAll"))
			PlayerPrefs.SetInt("CrossAtAll", 1);

		if (!PlayerPrefs.HasKey("ChooseWindow"))
			PlayerPrefs.SetInt("ChooseWindow", 1);
		
		if (!PlayerPrefs.HasKey("ModeRandomValue"))
			PlayerPrefs.SetInt("ModeRandomValue", 0);
	}
}
