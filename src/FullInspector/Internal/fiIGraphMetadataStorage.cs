namespace FullInspector.Internal {
    /// <summary>
    /// Serializable model storage object that stores the graph metadata.
    /// This is useful because otherwise Unity will complain that graph metadata is
    /// not serializable.
    /// </summary>
    public interface fiIGraphMetadataStorage {
        /// <summary>
        /// The metadata storage should ensure that all object references are
        /// intact and correct after this function is called. If the shared metadata
        /// serializer needs to be reloaded, that is okay too.
        /// </summary>
        void RestoreData(fiUnityObjectReference target);
    }
}
