// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject): names, components with their lifecycle, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model in memory: engine objects read as null once destroyed, a game
    /// object's first component is always its Transform, and Awake, OnEnable and OnDisable are
    /// found by reflection and called as components are added or objects are activated. Creating,
    /// cloning and destroying objects, coroutines and the list of live objects all go through Host,
    /// which this code only calls. Find and FindObjectsOfType see only objects active in the
    /// hierarchy, and only enabled behaviours among components.
    /// </summary>
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    /// <summary>Base of all engine objects; a destroyed object compares equal to null.</summary>
    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        internal bool _destroyed;
        public virtual string name { get; set; }
        public HideFlags hideFlags;

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => _id;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o._destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a._destroyed, bNull = ReferenceEquals(b, null) || b._destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj) Host.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (obj) Host.DestroyNow(obj); }
        /// <summary>
        /// The allowDestroyingAssets flag is ignored here, so any live object is destroyed at once,
        /// whereas Unity refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyImmediate(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A child is handled by marking its root as kept, whereas Unity applies
            // DontDestroyOnLoad only to root objects and logs a warning for a child.
            if (go != null) go.transform.root.gameObject._keepOnLoad = true;
        }

        public static Object Instantiate(Object original) => Host.Clone(original, null, null, null, false);
        public static Object Instantiate(Object original, Transform parent) => Host.Clone(original, parent, null, null, false);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Clone(original, null, position, rotation, true);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var all = Host.AllObjects().Where(g => g.activeInHierarchy);
            if (type == typeof(GameObject)) return all.Cast<Object>().ToArray();
            return all.SelectMany(g => g._components).Where(c => type.IsInstanceOfType(c)
                && (!(c is Behaviour b) || b.enabled)).Cast<Object>().ToArray();
        }
    }

    /// <summary>An object in the scene, holding a Transform and other components.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _keepOnLoad;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Host.Register(this);
            AddComponentInternal(typeof(Transform), false);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => (Transform)_components[0];
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var before = Host.Subtree(this).Where(g => g.activeInHierarchy).ToList();
            _activeSelf = value;
            if (value)
                foreach (var g in Host.Subtree(this).Where(g => g.activeInHierarchy).ToList()) g.OnBecameActive();
            else
                foreach (var g in before) foreach (var b in g._components.OfType<Behaviour>().ToList()) if (b.enabled) b.CallEngine("OnDisable");
        }

        internal void OnBecameActive()
        {
            foreach (var c in _components.ToList())
            {
                if (!c._awoken) { c._awoken = true; c.CallEngine("Awake"); }
                if (c is Behaviour b && b.enabled) b.CallEngine("OnEnable");
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => AddComponentInternal(type, true);

        internal Component AddComponentInternal(Type type, bool runLifecycle)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            // A box collider fits the object's mesh as it is added, as the engine does.
            if (c is BoxCollider box && GetComponent<MeshFilter>()?.sharedMesh is Mesh mesh) { box.center = mesh.bounds.center; box.size = mesh.bounds.size; }
            if (runLifecycle && activeInHierarchy)
            {
                c._awoken = true;
                c.CallEngine("Awake");
                if (c is Behaviour b && b.enabled && !c._destroyed) b.CallEngine("OnEnable");
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => _components.Where(c => type.IsInstanceOfType(c) && !c._destroyed).ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            Host.Subtree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents(type)).ToArray();

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in _components.OfType<MonoBehaviour>().ToList())
                received |= c.CallEngine(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var path = name.TrimStart('/');
                var first = path.Split('/')[0];
                foreach (var root in Host.AllObjects().Where(g => g.transform.parent == null && g.name == first && g.activeInHierarchy))
                {
                    var t = path == first ? root.transform : root.transform.Find(path.Substring(first.Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Host.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    /// <summary>Base of everything attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public override string name { get => _gameObject?.name; set { if (_gameObject != null) _gameObject.name = value; } }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        public bool CompareTag(string t) => _gameObject.tag == t;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value) => _gameObject.SendMessage(methodName, value);

        /// <summary>Per-frame work the engine itself does for this component (animation, audio).</summary>
        internal virtual void EngineTick(float dt) { }

        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (_methods)
            {
                if (_methods.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                return _methods[(type, name)] = m;
            }
        }

        /// <summary>Calls a message method by name (reflection), as the engine does; a returned IEnumerator starts a coroutine.</summary>
        internal bool CallEngine(string method, object arg = null)
        {
            var m = FindMethod(GetType(), method);
            if (m == null) return false;
            var ps = m.GetParameters();
            object result;
            try { result = m.Invoke(this, ps.Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
            if (result is IEnumerator routine && this is MonoBehaviour mb) mb.StartCoroutine(routine);
            return true;
        }
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (_gameObject != null && _gameObject.activeInHierarchy && _awoken) CallEngine(value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => _enabled && _gameObject != null && _gameObject.activeInHierarchy;
    }

    /// <summary>Base of the game's scripts: messages, coroutines and Invoke.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = FindMethod(GetType(), methodName);
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var c = StartCoroutine(routine);
            if (c != null) c.methodName = methodName;
            return c;
        }
        public void StopAllCoroutines() => Host.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, -1);
    }

    /// <summary>A data asset; created with CreateInstance or loaded from Resources.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            Component.FindMethod(type, "Awake")?.Invoke(so, null);
            Component.FindMethod(type, "OnEnable")?.Invoke(so, null);
            return so;
        }
    }
}
