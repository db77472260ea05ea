namespace FullInspector {
    /// <summary>
    /// Property, it should be serialized (typically ISerializationCallbacks.OnBeforeSerialize)
    /// </summary>
    public interface IGraphMetadataItemPersistent {
        /// <summary>
        /// If false skip the serialization of this property
        /// </summary>
        bool ShouldSerialize();
    }
}
