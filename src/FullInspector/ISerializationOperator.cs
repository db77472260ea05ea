using UnityEngine;

namespace FullInspector {
    /// <summary>
    /// Type constraint and API access for serializers
    /// </summary>
    public interface ISerializationOperator {
        /// <summary>
        /// Retrieves the Unity reference with the given storage id
        /// </summary>
        UnityEngine.Object RetrieveObjectReference(int storageId);

        /// <summary>
        /// Stores the given Unity object reference and generates a storage id for
        /// it. If the object has already been recorded, the previous storage
        /// index will be returned
        /// </summary>
        int StoreObjectReference(UnityEngine.Object obj);
    }
}
