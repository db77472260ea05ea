namespace FullInspector {
    /// <summary>
    /// This interface serves as a contract between fiGraphMetadata and custom
    /// serializers and defines properties which describe the serializer.
    /// </summary>
    public interface fiISerializerMetadata {
        /// <summary>
        /// A guid that describes this serializer (serializers shouldn't change their GUIDs!)
        /// </summary>
        System.Guid SerializerGuid { get; }

        /// <summary>
        /// The actual type of the serializer provider
        /// </summary>
        System.Type SerializerType { get; }

        /// <summary>
        /// Supported opt-in serialization annotation types. These should be annotations that users
        /// attach directly onto their objects via the inspector UI.
        /// </summary>
        System.Type[] SerializationOptInAnnotationTypes { get; }

        /// <summary>
        /// Supported opt-out serialization annotation types. These should be annotations that users
        /// attach directly onto their objects via the inspector UI.
        /// </summary>
        System.Type[] SerializationOptOutAnnotationTypes { get; }
    }
}
