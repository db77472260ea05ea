/*
 * Plain holder for the remote rate-window and cross settings that RZ_JSONParser fills and
 * RZ_RateLoader writes to PlayerPrefs; a field keeps its initializer when the JSON lacks the
 * matching key.
 */
using UnityEngine;

public class RWSwithcerData
{
	public bool CrossAtAll;
	public bool ModeRandomValue;
	public bool ZeroRateAppMenu = true;
	public bool RateThisApp = true;
	public bool ChooseModeMenu = true;

	public string fullRu = "000000000000000000000000000000000";
	public string liteRu = "000000000000000000000000000000000";
	public string fullEn = "00000000000000000000000000";
	public string liteEn = "00000000000000000000000000";
	public string fullDe = "000000000000000000000000000000";
	public string liteDe = "000000000000000000000000000000";
	public string fullFr = "00000000000000000000000000";
	public string liteFr = "00000000000000000000000000";
	public string fullEs = "000000000000000000000000000";
	public string liteEs = "000000000000000000000000000";

	/// <summary>
	/// These defaults are 9, while RZ_RateLoader.SetDefaultParams seeds missing Free_* prefs with
	/// 7.
	/// </summary>
	public int FreeRu = 9;
	public int FreeEn = 9;
	public int FreeDe = 9;
	public int FreeFr = 9;
	public int FreeEs = 9;

	public int ChanceToView = 6;
	public int FirstChanceToView = 3;

	public bool IsOldRateThisApp = true;
}
