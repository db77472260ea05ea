using System.Collections.Generic;
using UnityEngine;

namespace FullInspector {
    /// <summary>
    ///  An interface for Unity objects to use so that they can be serialized
    /// appropriately.
    /// </summary>
    public interface ISerializedObject {
        /// <summary>
        /// Deserializes state and stores it into this type. This should only
        /// be called once - after AwakeFromDeserialized is invoked. AwakeFromDeserialized
        /// is guaranteed to be called for all objects in a Unity scene before either
        /// OnEnable or Awake in MonoBehaviour types is called.
        /// </summary>
        void RestoreState();

        /// <summary>
        /// Serializes this type. Specific implementations are free to ignore
        /// this call (for example, if the object type does not support serialized
        /// state).
        /// </summary>
        void SaveState();

        /// <summary>
        /// Indicates whether RestoreState has been called
        /// </summary>
        bool IsRestored { get; set; }

        /// <summary>
        /// A guid that identifies which storage method should be used to
        /// restore data. This is typically the current inspectors shared
        /// metadata guid.
        /// </summary>
        string SharedStateGuid { get; }

        /// <summary>
        /// Storage value for references. These are passed directly to ISerializationOperator,
        /// which is the type responsible for creating and destroying these values
        /// </summary>
        List<Object> SerializedObjectReferences { get; set; }

        /// <summary>
        /// The keys for the SerializedStateValues. Alongside the corresponding SerializedStateValues,
        /// they form a dictionary of name -> serialized state.
        /// </summary>
        List<string> SerializedStateKeys { get; set; }

        /// <summary>
        /// The serialized data for this type, corresponding to SerializedStateData.
        /// It is expected that you can simply serialize this data by hand and Unity will
        /// preserve it properly.
        /// </summary>
        List<string> SerializedStateValues { get; set; }
    }
}
