/*
 * Immutable event payload for built bundles: the name array, the output location, and a count
 * taken from the array's length at construction, so a null array throws there.
 */
namespace RemoteAssets
{
	using System;

	public class BundlesBuildedEventArgs : EventArgs
	{
		private readonly string[] _bundleNames;
		private readonly int _bundlesQuantity;
		private readonly string _location;

		public BundlesBuildedEventArgs(string[] bundleNames, string location)
		{
			_location = location;
			_bundleNames = bundleNames;
			_bundlesQuantity = _bundleNames.Length;
		}

		public int BundlesQuantity
		{
			get { return _bundlesQuantity; }
		}

		public string[] BundleNames
		{
			get { return _bundleNames; }
		}

		public string Location
		{
			get { return _location; }
		}
	}
}
