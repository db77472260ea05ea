// Stand-in for Full Inspector and Full Serializer's run-time types: the base classes the game's settings
// derive from, the serializer they name, and the types the copied pieces in src/FullInspector and
// src/FullSerializer refer to. The data of a settings asset is filled by Resources (JsonMapper, full mode:
// public and [SerializeField] fields, public read/write properties, dictionaries).
using UnityEngine;

namespace FullInspector
{
    /// <summary>A ScriptableObject whose data Full Inspector serializes with TSerializer.</summary>
    public abstract class BaseScriptableObject<TSerializer> : ScriptableObject { }

    /// <summary>A plain class that Full Inspector shows and serializes like a Unity object.</summary>
    public abstract class BaseObject { }

    /// <summary>The Full Serializer back end named by BaseScriptableObject; the JSON itself is read by Resources.</summary>
    public sealed class FullSerializerSerializer { }

    /// <summary>A field or property as the inspector sees it.</summary>
    public sealed class InspectedProperty { }

    /// <summary>A method as the inspector sees it.</summary>
    public sealed class InspectedMethod { }

    /// <summary>Editor state kept per inspected object graph.</summary>
    public sealed class fiGraphMetadata { }

    /// <summary>An editor built with the layout toolkit.</summary>
    public sealed class tkControlEditor { }
}

namespace FullInspector.Internal
{
    /// <summary>A reference to a Unity object that survives serialization.</summary>
    public sealed class fiUnityObjectReference { }
}

namespace FullSerializer
{
    /// <summary>Version data of an ahead-of-time generated converter.</summary>
    public struct fsAotVersionInfo { }
}
