/*
 * Turns the settings JSON into an RWSwithcerData, copying only keys that are present and leaving
 * the rest at the class defaults.
 */
using UnityEngine;

public class RZ_JSONParser
{
	public static RWSwithcerData JSONParse (string jsonString)
	{
		RWSwithcerData swithcer = new RWSwithcerData();

		// Any exception while building or reading the JSON is caught, logged and turned into a
		// null result, which RZ_RateLoader treats as a reason to retry.
		try {
			var data = new JSONObject (jsonString);

			if (data.HasField ("RateThisApp")) {
				swithcer.RateThisApp = data ["RateThisApp"].b;
			}

			if (data.HasField ("ZeroRateAppMenu")) {
				swithcer.ZeroRateAppMenu = data.GetField ("ZeroRateAppMenu").b;
			}

			if (data.HasField ("ChanceToView")) {
				// Integer fields are read through the i member and narrowed with an int cast.
				swithcer.ChanceToView = (int)data.GetField ("ChanceToView").i;
			}

			if (data.HasField ("FirstChanceToView")) {
				swithcer.FirstChanceToView = (int)data.GetField ("FirstChanceToView").i;
			}

			if (data.HasField ("CrossAtAll")) {
				swithcer.CrossAtAll = data.GetField ("CrossAtAll").b;
			}

			// Cross string keys follow FullCross_ and LiteCross_ plus a language code, and map to
			// fullRu, liteRu and so on.
			if (data.HasField ("FullCross_ru")) {
				swithcer.fullRu = data.GetField ("FullCross_ru").str;
			}

			if (data.HasField ("LiteCross_ru")) {
				swithcer.liteRu = data.GetField ("LiteCross_ru").str;
			}

			if (data.HasField ("FullCross_en")) {
				swithcer.fullEn = data.GetField ("FullCross_en").str;
			}

			if (data.HasField ("LiteCross_en")) {
				swithcer.liteEn = data.GetField ("LiteCross_en").str;
			}

			if (data.HasField ("FullCross_de"))
			{
				swithcer.fullDe = data.GetField ("FullCross_de").str;
			}

			if (data.HasField ("LiteCross_de"))
			{
				swithcer.liteDe = data.GetField ("LiteCross_de").str;
			}

			if (data.HasField ("FullCross_fr"))
			{
				swithcer.fullFr = data.GetField ("FullCross_fr").str;
			}

			if (data.HasField ("LiteCross_fr"))
			{
				swithcer.liteFr = data.GetField ("LiteCross_fr").str;
			}

			if (data.HasField ("FullCross_es"))
			{
				swithcer.fullEs = data.GetField ("FullCross_es").str;
			}

			if (data.HasField ("LiteCross_es"))
			{
				swithcer.liteEs = data.GetField ("LiteCross_es").str;
			}

			if (data.HasField ("Free_ru")) {
				swithcer.FreeRu = (int)data.GetField ("Free_ru").i;
			}

			if (data.HasField ("Free_en"))
			{
				swithcer.FreeEn = (int)data.GetField ("Free_en").i;
			}

			if (data.HasField ("Free_de"))
			{
				swithcer.FreeDe = (int)data.GetField ("Free_de").i;
			}

			if (data.HasField ("Free_fr"))
			{
				swithcer.FreeFr = (int)data.GetField ("Free_fr").i;
			}

			if (data.HasField ("Free_es"))
			{
				swithcer.FreeEs = (int)data.GetField ("Free_es").i;
			}


			if (data.HasField ("ChooseModeMenu")) {
				swithcer.ChooseModeMenu = data.GetField ("ChooseModeMenu").b;
			}

			if (data.HasField ("ModeRandomValue")) {
				swithcer.ModeRandomValue = data.GetField ("ModeRandomValue").b;
			}

			// This key starts with a lowercase i, unlike the field; the loader writes it back
			// under the same lowercase key.
			if (data.HasField ("isOldRateThisApp")) {
				swithcer.IsOldRateThisApp = data.GetField ("isOldRateThisApp").b;
			}
		}
		catch
		{
			Debug.LogError ("Parser error");
			return null;
		}

		// A parsed object is returned even when no known key was present; it then holds only
		// defaults.
		return swithcer;
	}
}
