namespace FullInspector.Internal {
    /// <summary>
    /// API for variant storage. Only the value is exposed, since all other members are serialized
    /// by Unity.
    /// </summary>
    public interface fiIValueProxyAPI {
        /// <summary>
        /// The proxied value
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Saves the current value into the current storage method
        /// </summary>
        void SaveState();

        /// <summary>
        /// Loads the state from the storage type into <see cref="Value"/>.
        /// </summary>
        void LoadState();
    }
}
