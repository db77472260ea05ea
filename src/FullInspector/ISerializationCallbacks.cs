namespace FullInspector {
    /// <summary>
    /// Interface that requests before/after callbacks during serialization
    ///
    /// IMPLEMENTATION NOTE: FullInspector can not restore reference data if this
    /// value is passed via the Unity Editor. IE, it is still subject to reference errors!
    /// At runtime, it will work just fine.
    /// </summary>
    public interface ISerializationCallbacks {
        /// <summary>
        /// Called before this type is serialized
        /// </summary>
        void OnBeforeSerialize();

        /// <summary>
        /// Called after this type is serialized
        /// </summary>
        void OnAfterSerialize();

        /// <summary>
        /// Called before this type is deserialized
        /// </summary>
        void OnBeforeDeserialize();

        /// <summary>
        /// Called after this type is deserialized
        /// </summary>
        void OnAfterDeserialize();
    }
}
