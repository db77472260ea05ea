namespace RemoteAssets
{
    using System;

    /// <summary>
    /// Container for bundle names and deployment statuses
    /// e.g. {"BundleName"||bundlename"}, {"DeployedToCloud"||true}
    /// </summary>
    [Serializable]
    public struct BundleRecordData
    {
        /// <summary>
        /// Name of the bundle
        /// </summary>
        public string BundleName;

        /// <summary>
        /// true if bundle was deployed to cloud, false if not
        /// </summary>
        public bool DeployedToCloud;
    }
}
