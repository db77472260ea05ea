/*
 * Declares an empty RemoteAssets class with no fields or methods.
 */
namespace RemoteAssets
{
	public class BundleManager
	{
	}
}
