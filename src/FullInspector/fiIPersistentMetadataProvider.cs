using FullInspector.Internal;

namespace FullInspector {
    /// <summary>
    /// Identifies a graph metadata child as a persistent type.
    /// </summary>
    public interface fiIPersistentMetadataProvider {
        /// <summary>
        /// Restores the state of this instance to match the data saved in target.
        /// </summary>
        void RestoreData(fiUnityObjectReference target);

        /// <summary>
        /// Resets the state of this instance back to an empty state.
        /// </summary>
        void Reset(fiUnityObjectReference target);

        /// <summary>
        /// Returns the RUNTIME type of the metadata
        /// </summary>
        System.Type MetadataType { get; }
    }
}
