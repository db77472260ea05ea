/*
 * Keeps the editor-side bundles_info.json record list under Assets/Resources/Configuration, plus a
 * derived bundle_names.json holding only the names, which GetAllRecordsRuntime reads back as a
 * resource. Construction creates the info file if it is missing and rewrites the names file. Later
 * edits stay in an in-memory cache until FlushDataToDisk writes them.
 */
namespace RemoteAssets
{
	using UnityEngine;
	using IO = System.IO;
	using System;

	public class BundlesInfoFileManager
	{
		private BundleRecordsArray _cachedData;

		private BundlesInfoFileManager() { }

		public BundlesInfoFileManager(Type caller)
		{
			CreateInfoFileIfNeeded();
			SaveExactBundleNames();
		}

		private void CreateInfoFileIfNeeded(string data = null)
		{
			if (!IO.File.Exists(GetBundlesInfoFilePath()))
			{
				IO.Directory.CreateDirectory("Assets/Resources/Configuration");
				CreateFileWithData(JsonUtility.ToJson(new BundleRecordsArray{Records = new BundleRecordData[0]}));
			}
		}

		public BundleRecordData[] GetAllRecords()
		{
			// Until SerialiseRecords fills the cache, each call parses the data again, preferring
			// the imported resource over the raw file, and never caches what it read.
			if (_cachedData == null)
			{
				var records = Resources.Load<TextAsset>("Configuration/bundles_info");
				// Read from the file itself while it is not imported as a resource yet.
				var recordsArray = JsonUtility.FromJson<BundleRecordsArray>(records != null ? records.text : IO.File.ReadAllText(GetBundlesInfoFilePath()));
				return recordsArray != null ? recordsArray.Records : new BundleRecordData[0];
			}
			return _cachedData.Records;
			
		}

		public static string[] GetAllRecordsRuntime()
		{
			var records = Resources.Load<TextAsset>("Configuration/bundle_names");
			var recordsArray = JsonUtility.FromJson<BundleNamesArray>(records.text);
			return recordsArray.BundleNames;
		}

		public void SerialiseRecords(BundleRecordData[] records)
		{
			_cachedData = new BundleRecordsArray{Records = records};
		}

		public void FlushDataToDisk()
		{
			if (_cachedData == null) return;
			CreateFileWithData(JsonUtility.ToJson(_cachedData));
		}

		private void CreateFileWithData(string data = null)
		{
			// FileMode.Create creates or empties the file first, so null or empty data leaves a
			// zero-length file.
			var ioFile = new IO.FileStream(GetBundlesInfoFilePath(), IO.FileMode.Create);
			ioFile.Close();
			if (!string.IsNullOrEmpty(data))
			{
				IO.File.WriteAllText(GetBundlesInfoFilePath(), data);
			}
		}

		private void SaveExactBundleNames()
		{
			// Names come from GetAllRecords, so they reflect the cache if it is set and the stored
			// records otherwise.
			var names = new BundleNamesArray{BundleNames = Array.ConvertAll(GetAllRecords(), r => r.BundleName)};
			IO.File.WriteAllText(GetBundleNamesFilePath(), JsonUtility.ToJson(names));
		}

		private string GetBundlesInfoFilePath()
		{
			return string.Format("{0}/{1}",
				"Assets/Resources/Configuration",
				"bundles_info.json");
		}

		private string GetBundleNamesFilePath()
		{
			return string.Format("{0}/{1}",
				"Assets/Resources/Configuration",
				"bundle_names.json");
		}
	}
}
