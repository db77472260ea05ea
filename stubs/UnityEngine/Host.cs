// Stand-in for the Unity engine's player loop. The host (the example or a test) drives frames through
// Host.Step/Run, injects input, registers scene builders and Resources, and reads back what happened.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The frame loop, scenes, input injection and object registry of the engine stand-in.</summary>
    public static class Host
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<CoroutineRunner> _coroutines = new List<CoroutineRunner>();
        static readonly List<(Object obj, float time)> _destroys = new List<(Object, float)>();
        static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        static readonly Dictionary<int, Action> _scenes = new Dictionary<int, Action>();
        static int? _pendingScene;
        static GameObject _pressed;

        /// <summary>URLs the game asked the device to open.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Scene indexes loaded, in order.</summary>
        public static readonly List<int> LoadedScenes = new List<int>();
        /// <summary>Everything the game logged, in order ("Log: ...", "Warning: ...", "Error: ...").</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>When true, the log also goes to the console.</summary>
        public static bool EchoLog = true;

        /// <summary>Forgets every object (they count as destroyed, without callbacks), registration and time: a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in _objects) { go._destroyed = true; foreach (var c in go._components) c._destroyed = true; }
            _objects.Clear(); _coroutines.Clear(); _destroys.Clear(); _invokes.Clear(); _scenes.Clear();
            _pendingScene = null; _pressed = null;
            OpenedUrls.Clear(); LoadedScenes.Clear(); Log.Clear();
            Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Resources.Reset(); Random.InitState(0);
            Application.Reset(); Screen.Reset(); Camera._main = null;
            ResetHooks?.Invoke();
        }
        /// <summary>Other stand-ins clear their state here on Reset.</summary>
        public static event Action ResetHooks;

        /// <summary>Registers the builder that creates a scene's objects when the game loads that index.</summary>
        public static void RegisterScene(int index, Action builder) => _scenes[index] = builder;

        internal static void Register(GameObject go) => _objects.Add(go);
        internal static IEnumerable<GameObject> AllObjects() => _objects.Where(g => !g._destroyed).ToList();
        internal static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (var c in root.transform._children.ToList())
                foreach (var g in Subtree(c.gameObject)) yield return g;
        }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            DispatchPointer();
            foreach (var mb in Behaviours().Where(b => !b._started).ToList())
                if (mb.isActiveAndEnabled && !mb._started) { mb._started = true; mb.CallEngine("OnApplicationPause", false); mb.CallEngine("Start"); }
            foreach (var mb in Behaviours().ToList()) if (mb.isActiveAndEnabled && mb._started) mb.CallEngine("Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var c in _objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components).ToList()) if (!c._destroyed) c.EngineTick(dt);
            foreach (var mb in Behaviours().ToList()) if (mb.isActiveAndEnabled && mb._started) mb.CallEngine("LateUpdate");
            foreach (var d in _destroys.Where(d => d.time <= Time.time).ToList()) { _destroys.Remove(d); DestroyNow(d.obj); }
            RunCoroutines(true);
            if (_pendingScene is int scene) { _pendingScene = null; DoLoadScene(scene); }
            Input.EndFrame();
        }

        /// <summary>Runs the given number of frames.</summary>
        public static void Run(int frames, float dt = 1f / 60f) { for (int i = 0; i < frames; i++) Step(dt); }
        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void RunSeconds(float seconds, float dt = 1f / 60f) { var end = Time.time + seconds - dt / 2; while (Time.time < end) Step(dt); }
        /// <summary>Runs frames until the condition holds; false when it did not within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 6000, float dt = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(dt); }
            return condition();
        }

        /// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause to every active
        /// behaviour. As the engine does, Step sends each behaviour false once as play starts, before its first Start.</summary>
        public static void Pause(bool paused) { foreach (var mb in Behaviours().ToList()) if (mb.isActiveAndEnabled) mb.CallEngine("OnApplicationPause", paused); }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            _objects.Where(g => !g._destroyed && g.activeInHierarchy).SelectMany(g => g._components).OfType<MonoBehaviour>().Where(m => !m._destroyed);

        // ---- scenes
        internal static void RequestScene(int index) => _pendingScene = index;
        static void DoLoadScene(int index)
        {
            foreach (var go in _objects.Where(g => !g._destroyed && g.transform.parent == null && !g._keepOnLoad).ToList()) DestroyNow(go);
            Application.loadedLevel = index;
            LoadedScenes.Add(index);
            Time.LevelLoaded();
            if (_scenes.TryGetValue(index, out var build)) build();
            foreach (var mb in Behaviours().ToList()) mb.CallEngine("OnLevelWasLoaded", index);
        }

        // ---- destroy
        internal static void ScheduleDestroy(Object obj, float t) => _destroys.Add((obj, Time.time + t));
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform._children.ToList()) DestroyNow(child.gameObject);
                bool wasActive = go.activeInHierarchy;
                foreach (var c in go._components.ToList()) DestroyComponent(c, wasActive);
                go.transform.parent?._children.Remove(go.transform);
                go._destroyed = true;
                _objects.Remove(go);
                if (_pressed == go) _pressed = null;
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject._components.Remove(c);
            }
            else obj._destroyed = true;
        }
        static void DestroyComponent(Component c, bool active)
        {
            if (c._destroyed) return;
            if (active && c is Behaviour b && b.enabled) b.CallEngine("OnDisable");
            if (c._awoken) c.CallEngine("OnDestroy");
            c._destroyed = true;
            _coroutines.RemoveAll(r => r.owner == c);
            _invokes.RemoveAll(i => i.owner == c);
        }

        // ---- instantiate
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
            {
                var srcGo = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<object, object>();
                var copy = CopyTree(srcGo, map);
                copy.name = srcGo.name + "(Clone)";
                var t = copy.transform;
                if (parent != null)
                {
                    t.SetParent(parent, false);
                    if (worldPositionStays && position == null) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
                }
                if (position != null) { t.position = position.Value; t.rotation = rotation.Value; }
                // Every instance field below the engine base classes is copied, private ones
                // included. Unity's Instantiate carries over only serialized fields, so a private
                // field without SerializeField keeps its value in a clone here but not in Unity.
                foreach (var pair in map.ToList()) if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
                foreach (var g in Subtree(copy).Where(g => g.activeInHierarchy).ToList()) g.OnBecameActive();
                return original is GameObject ? copy : (Object)map[original];
            }
            var clone = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, clone, new Dictionary<object, object>());
            clone.name = original.name + "(Clone)";
            return clone;
        }
        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var copy = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            copy._activeSelf = src._activeSelf;
            map[src] = copy;
            var st = src.transform; var ct = copy.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            foreach (var c in src._components.Skip(1))
            {
                var cc = copy.AddComponentInternal(c.GetType(), false);
                map[c] = cc;
            }
            foreach (var child in st._children.ToList())
                CopyTree(child.gameObject, map).transform.SetParent(ct, false);
            return copy;
        }
        static readonly HashSet<Type> _engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var type = src.GetType(); type != null && !_engineBases.Contains(type); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
            if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
        }
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            if (v is Array arr && !(v is string))
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            var t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) list.Add(CopyValue(item, map));
                return list;
            }
            if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(v is Object) && !(v is Delegate) && !(v is string))
            {
                var copy = Activator.CreateInstance(t, true);
                map[v] = copy;
                for (var type = t; type != null && type != typeof(object); type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, CopyValue(f.GetValue(v), map));
                return copy;
            }
            return v;
        }

        // ---- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // There is no check of the owner's state here. Unity logs an error and starts nothing
            // when the object is inactive, while here the first step runs at once and the runner
            // is dropped at the next RunCoroutines pass.
            if (routine == null) return null;
            var c = new Coroutine { root = routine };
            var runner = new CoroutineRunner { owner = owner, handle = c };
            runner.stack.Push(routine);
            _coroutines.Add(runner);
            Advance(runner);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var r in _coroutines.Where(r => r.owner == owner && which(r.handle)).ToList()) { r.handle.done = true; _coroutines.Remove(r); }
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var r in _coroutines.ToList())
            {
                if (!_coroutines.Contains(r)) continue;
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) { r.handle.done = true; _coroutines.Remove(r); continue; }
                if (r.endOfFrame != endOfFrame || r.startFrame == Time.frameCount && !endOfFrame) continue;
                if (r.wait != null && !r.wait()) continue;
                Advance(r);
            }
        }
        static void Advance(CoroutineRunner r)
        {
            r.wait = null; r.endOfFrame = false; r.startFrame = Time.frameCount;
            while (r.stack.Count > 0)
            {
                var top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; r.stack.Clear(); break; }
                if (!more) { r.stack.Pop(); continue; }
                var y = top.Current;
                switch (y)
                {
                    case null: return;
                    case WaitForEndOfFrame _: r.endOfFrame = true; return;
                    case WaitForSeconds w: { var until = Time.time + w.seconds; r.wait = () => Time.time >= until - 1e-5f; return; }
                    case Coroutine c: r.wait = () => c.done; return;
                    case CustomYieldInstruction cy: r.wait = () => !cy.keepWaiting; return;
                    case AsyncOperation op: r.wait = () => op.isDone; return;
                    case IEnumerator nested: r.stack.Push(nested); continue;
                    default: return;
                }
            }
            r.handle.done = true;
            _coroutines.Remove(r);
        }
        class CoroutineRunner
        {
            public MonoBehaviour owner; public Coroutine handle; public Func<bool> wait; public bool endOfFrame; public int startFrame;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        }

        // ---- Invoke
        class InvokeEntry { public MonoBehaviour owner; public string method; public float time, repeat; }
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            _invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        static void RunInvokes()
        {
            foreach (var i in _invokes.Where(i => i.time <= Time.time + 1e-5f).ToList())
            {
                if (i.repeat > 0) i.time += i.repeat; else _invokes.Remove(i);
                // A call here needs the behaviour active and enabled, and a one-shot call that
                // comes due while it is not is dropped. Unity still makes Invoke calls on a
                // disabled behaviour.
                if (i.owner && i.owner.isActiveAndEnabled) i.owner.CallEngine(i.method);
            }
        }

        // ---- pointer input
        /// <summary>Puts the pointer (mouse or first touch) at a screen position.</summary>
        public static void PointerMove(Vector3 screenPosition) => Input.mousePosition = screenPosition;
        /// <summary>Presses the pointer at a screen position; the next frame sends OnMouseDown to the collider under it.</summary>
        public static void PointerDown(Vector3 screenPosition) { Input.mousePosition = screenPosition; Input.Press(true); }
        /// <summary>Releases the pointer; the next frame sends OnMouseUp (and OnMouseUpAsButton over the pressed collider).</summary>
        public static void PointerUp() => Input.Press(false);
        /// <summary>A tap: press, a frame, release, a frame.</summary>
        public static void Tap(Vector3 screenPosition) { PointerDown(screenPosition); Step(); PointerUp(); Step(); }
        /// <summary>A tap on an object: at the screen point of its collider's centre through Camera.main.</summary>
        public static void Tap(GameObject target)
        {
            var col = target.GetComponent<Collider>();
            var world = col != null ? col.bounds.center : target.transform.position;
            Tap(Camera.main.WorldToScreenPoint(world));
        }
        /// <summary>Holds a key down for the next frame.</summary>
        public static void Key(KeyCode key) => Input.PressKey(key);

        /// <summary>The object whose collider lies under a screen point (nearest to the camera).</summary>
        public static GameObject ObjectAt(Vector3 screenPosition)
        {
            var cam = Camera.main;
            if (cam == null) return null;
            var ray = cam.ScreenPointToRay(screenPosition);
            GameObject best = null; float bestDist = float.MaxValue;
            // Hits are tested against each collider's axis-aligned bounds, and every enabled
            // collider counts. Unity's mouse events raycast the collider's own shape and skip
            // objects on the Ignore Raycast layer.
            foreach (var c in _objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components).OfType<Collider>().Where(c => c.enabled).ToList())
            {
                if (c.bounds.IntersectRay(ray, out var d) && d < bestDist) { bestDist = d; best = c.gameObject; }
            }
            return best;
        }

        static void DispatchPointer()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _pressed = ObjectAt(Input.mousePosition);
                _pressed?.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetMouseButtonUp(0) && _pressed != null)
            {
                var pressed = _pressed; _pressed = null;
                pressed.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
                if (pressed && ObjectAt(Input.mousePosition) == pressed)
                    pressed.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>Base of what a coroutine can yield.</summary>
    public class YieldInstruction { }
    /// <summary>A running coroutine; yielding it waits for it to end.</summary>
    public sealed class Coroutine : YieldInstruction { internal IEnumerator root; internal string methodName; internal bool done; }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>A yield instruction that waits while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    /// <summary>An operation that finishes later (resource loading, web requests).</summary>
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; } = true;
    }
}
