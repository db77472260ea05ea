using FullSerializer;

namespace FullInspector.Internal {
    /// <summary>
    /// Holds the list of all loaded serializers and providers, respectively.
    /// </summary>
    public interface fiILoadedSerializers {
        /// <summary>
        /// The default serializer provider. This inherits from <see cref="fsObjectProcessor"/>.
        /// </summary>
        System.Type DefaultSerializerProvider { get; }

        /// <summary>
        /// A list of all loaded <see cref="fsObjectProcessor"/> subclasses. Most generally, only one
        /// should be available, which is the default serializer provider implemented by Full Inspector.
        /// </summary>
        System.Type[] AllLoadedSerializerProviders { get; }
    }
}
