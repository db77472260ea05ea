namespace RemoteAssets
{
	/// <summary>
	/// Delegate to handle bundle download event
	/// </summary>
	public delegate void BundleDownloadEventHandler(
		BundleDownloadEventArgs args);
}
