/*
 * Two resource kinds with lowercase member names, so ToString yields container or blob.
 */
namespace Unity3dAzure.StorageServices
{
	public enum ResType
	{
		container,
		blob
	}
}
