/*
 * Offers a static logging switch, an event for built bundles, and a runtime list of exact bundle
 * names that BundlesInfoFileManager reads from the bundle_names resource.
 */
namespace RemoteAssets
{
	using UnityEngine;

	public class BundleBuilder
	{
		private static bool _loggingEnabled = true;

		public static event BundlesBuildedEventHandler BundlesBuilded;
		public static bool LoggingEnabled
		{
			get { return _loggingEnabled; }
			set { _loggingEnabled = value; }
		}

		/// <summary>
		/// Returns all bundle names (<b>exact!</b>(without any variations))
		/// which were builded in <i>Editor</i> or which are presented in project.
		/// </summary>
		/// <returns>String array of exact bundle names.</returns>
		public static string[] GetBundleNamesRuntime()
		{
			return BundlesInfoFileManager.GetAllRecordsRuntime();
		}

		/// <summary>
		/// Writes to the Unity console only while LoggingEnabled is true.
		/// </summary>
		private static void Log(string message)
		{
			if (LoggingEnabled)
			{
				Debug.Log(message);
			}
		}
	}
}
