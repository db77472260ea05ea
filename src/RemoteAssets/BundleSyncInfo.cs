/*
 * Edits the bundle record list through BundlesInfoFileManager; changes stay in that manager's
 * cache until Save writes them to disk. CheckAllBundlesSynced returns true when every record is
 * deployed, and also when there are no records.
 */
namespace RemoteAssets
{

	public class BundleSyncInfo
	{
		private readonly BundlesInfoFileManager _fileManager;

		public BundleSyncInfo()
		{
			_fileManager = new BundlesInfoFileManager(GetType());
		}

		public void UpdateInfo(BundleRecordData data)
		{
			var bundles = _fileManager.GetAllRecords();
			for (var i = 0; i < bundles.Length; i++)
			{
				if (bundles[i].BundleName == data.BundleName)
				{
					// Every record with a matching name is replaced in place; a name not yet
					// listed is not added.
					ref var record = ref bundles[i];
					record = data;
				}
			}
			UpdateInfo(bundles);
		}

		public void UpdateInfo(BundleRecordData[] data)
		{
			_fileManager.SerialiseRecords(data);
		}

		public void Save()
		{
			// Сохранить в файл
			_fileManager.FlushDataToDisk();
		}

		public bool CheckAllBundlesSynced()
		{
			return System.Array.TrueForAll(_fileManager.GetAllRecords(), r => r.DeployedToCloud);
		}
	}
}
