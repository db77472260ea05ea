/*
 * Wrapper classes give JsonUtility a top-level object around the record and name arrays.
 */
using System;

namespace RemoteAssets
{
	[Serializable]
	public class BundleRecordsArray
	{
		public BundleRecordData[] Records;
	}

	[Serializable]
	public class BundleNamesArray
	{
		public string[] BundleNames;
	}
}
