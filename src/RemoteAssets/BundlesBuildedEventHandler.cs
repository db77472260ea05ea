namespace RemoteAssets
{
	/// <summary>
	/// Delegate to handle bundles built event
	/// </summary>
	public delegate void BundlesBuildedEventHandler(BundlesBuildedEventArgs args);
}
