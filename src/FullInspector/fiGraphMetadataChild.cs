namespace FullInspector {
    /// <summary>
    /// The persisted storage for a given instance graph. See fiGraphMetadata for details.
    /// </summary>
    public struct fiGraphMetadataChild {
        public fiGraphMetadata Metadata;
    }
}
