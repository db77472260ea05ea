// Stand-in for the Unity engine's Resources, TextAsset and JsonUtility. Resources: host/test registrations
// first, then files under the output's Resources/ folder (.json/.txt/.bytes as TextAsset; ScriptableObjects from
// JSON); art that the repo does not hold (audio clips, textures, materials) is a blank placeholder named after the path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>A text or binary file loaded from Resources.</summary>
    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text); }
        public TextAsset(byte[] bytes) { _bytes = bytes; }
        public string text => Encoding.UTF8.GetString(_bytes);
        public byte[] bytes => _bytes;
    }

    public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

    /// <summary>Assets by path under Resources/.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> _registered = new Dictionary<string, Object>();
        /// <summary>Where the Resources files are; the output's Resources/ folder unless the host sets another.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Makes an asset (a prefab tree, a clip) loadable under a path, as the editor's Resources folder would.</summary>
        public static void Register(string path, Object asset) => _registered[path] = asset;
        internal static void Reset() => _registered.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (_registered.TryGetValue(path, out var reg)) return type.IsInstanceOfType(reg) ? reg : null;
            foreach (var ext in new[] { ".json", ".txt", ".bytes", ".xml", ".csv" })
            {
                var file = Path.Combine(Root, path + ext);
                if (!File.Exists(file)) continue;
                if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
                {
                    // As the engine loads an asset: its data first, then Awake and OnEnable.
                    var so = (ScriptableObject)Activator.CreateInstance(type, true);
                    JsonMapper.Overwrite(JsonNode.Parse(File.ReadAllText(file)), so, true);
                    so.name = Path.GetFileName(path);
                    Component.FindMethod(type, "Awake")?.Invoke(so, null);
                    Component.FindMethod(type, "OnEnable")?.Invoke(so, null);
                    return so;
                }
                if (type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            // When no registration or file matches, a blank asset is still returned for audio,
            // texture and material types, and for paths under the art folders. Unity returns null
            // for a path that holds no asset.
            var art = type != typeof(Object) ? type : ArtTypeOf(path);
            if (art == typeof(AudioClip)) return new AudioClip { name = Path.GetFileName(path) };
            if (art == typeof(Texture2D) || art == typeof(Texture)) return new Texture2D(4, 4) { name = Path.GetFileName(path) };
            if (art == typeof(Material)) return new Material(Shader.Find("Standard")) { name = Path.GetFileName(path) };
            return null;
        }
        static Type ArtTypeOf(string path)
        {
            var folder = path.Split('/')[0];
            return folder == "Sounds" || folder == "Audio" ? typeof(AudioClip) : folder == "Textures" ? typeof(Texture2D) : folder == "Materials" ? typeof(Material) : null;
        }
        /// <summary>
        /// The asset is loaded at once and the request is already done when returned, unlike Unity,
        /// where loading spans frames. The type is always Object.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = Load(path), isDone = true };
        /// <summary>
        /// Nothing is unloaded, and the operation returned is a fresh AsyncOperation.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    /// <summary>JSON of public and [SerializeField] fields, as the engine's JsonUtility.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            JsonMapper.ToNode(obj, false)?.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = prettyPrint }) ?? "{}";
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return JsonMapper.FromNode(JsonNode.Parse(json), type, false);
        }
    }

    /// <summary>Maps objects to JSON by reflection: fields (public or [SerializeField]); with full, also public
    /// properties and dictionaries (used by the serializer stand-ins for settings assets).</summary>
    public static class JsonMapper
    {
        static IEnumerable<MemberInfo> Members(Type t, bool full)
        {
            var list = new List<MemberInfo>();
            for (var type = t; type != null && type != typeof(object) && type != typeof(Object) && type != typeof(ScriptableObject); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true) || full && f.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField"))
                        && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !f.Name.Contains("<")) list.Add(f);
                if (full)
                    foreach (var p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetSetMethod() != null) list.Add(p);
            }
            return list;
        }
        static Type TypeOf(MemberInfo m) => m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
        static object Get(MemberInfo m, object o) => m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);
        static void Set(MemberInfo m, object o, object v) { if (m is FieldInfo f) f.SetValue(o, v); else ((PropertyInfo)m).SetValue(o, v); }

        public static JsonNode ToNode(object v, bool full)
        {
            switch (v)
            {
                case null: return null;
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case Enum e: return full ? JsonValue.Create(e.ToString()) : JsonValue.Create(Convert.ToInt64(e));
                case float f: return JsonValue.Create(f);
                case double d: return JsonValue.Create(d);
                case IConvertible c when v.GetType().IsPrimitive: return JsonValue.Create(Convert.ToInt64(c));
                case IDictionary dict:
                    if (!full) return null;
                    var o = new JsonObject();
                    foreach (DictionaryEntry e in dict) o[e.Key.ToString()] = ToNode(e.Value, full);
                    return o;
                case IEnumerable list:
                    var a = new JsonArray();
                    foreach (var item in list) a.Add(ToNode(item, full));
                    return a;
            }
            // Engine objects other than ScriptableObjects are dropped here, becoming null. Unity's
            // JsonUtility writes such a field as a reference by instance ID.
            if (v is Object uo && !(v is ScriptableObject)) return null;
            var obj = new JsonObject();
            foreach (var m in Members(v.GetType(), full)) { var n = ToNode(Get(m, v), full); if (n != null || !full) obj[m.Name] = n; }
            return obj;
        }

        public static object FromNode(JsonNode n, Type t, bool full)
        {
            if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            var u = Nullable.GetUnderlyingType(t);
            if (u != null) return FromNode(n, u, full);
            if (t == typeof(string)) return n.GetValueKind() == System.Text.Json.JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
            if (t == typeof(object)) return n is JsonValue jv ? jv.GetValue<object>()?.ToString() : n.ToJsonString();
            if (t.IsEnum)
            {
                var s = n.GetValueKind() == System.Text.Json.JsonValueKind.String ? n.GetValue<string>() : null;
                return s != null ? Enum.Parse(t, s, true) : Enum.ToObject(t, (long)n.GetValue<double>());
            }
            if (t == typeof(bool)) return n.GetValueKind() == System.Text.Json.JsonValueKind.Number ? n.GetValue<double>() != 0 : n.GetValue<bool>();
            if (t.IsPrimitive || t == typeof(decimal))
            {
                var d = n.GetValueKind() == System.Text.Json.JsonValueKind.String ? double.Parse(n.GetValue<string>(), System.Globalization.CultureInfo.InvariantCulture) : n.GetValue<double>();
                return Convert.ChangeType(d, t, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (t.IsArray)
            {
                var items = ((JsonArray)n).Select(x => FromNode(x, t.GetElementType(), full)).ToArray();
                var arr = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (typeof(IDictionary).IsAssignableFrom(t) && t.IsGenericType)
            {
                var args = t.GetGenericArguments();
                var dict = (IDictionary)Activator.CreateInstance(t);
                foreach (var kv in (JsonObject)n)
                    dict[args[0].IsEnum ? Enum.Parse(args[0], kv.Key, true) : Convert.ChangeType(kv.Key, args[0], System.Globalization.CultureInfo.InvariantCulture)] = FromNode(kv.Value, args[1], full);
                return dict;
            }
            if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in (JsonArray)n) list.Add(FromNode(x, t.GetGenericArguments()[0], full));
                return list;
            }
            // Reading likewise gives null for engine-object fields other than ScriptableObjects.
            // Unity's JsonUtility would restore the referenced object.
            if (typeof(Object).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t)) return null;
            var target = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : Activator.CreateInstance(t, true);
            return Overwrite(n, target, full);
        }

        public static object Overwrite(JsonNode n, object target, bool full)
        {
            if (!(n is JsonObject o)) return target;
            foreach (var m in Members(target.GetType(), full))
                if (o.TryGetPropertyValue(m.Name, out var v)) Set(m, target, FromNode(v, TypeOf(m), full));
            return target;
        }
    }
}
