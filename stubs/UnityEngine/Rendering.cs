// Stand-in for the Unity engine's camera, rendering and physics-query types: Camera, Mesh, MeshFilter,
// Renderer, Material, Shader, textures, colliders and rays. Nothing is drawn; bounds and projections are computed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A camera: projection between screen, viewport and world.</summary>
    public class Camera : Behaviour
    {
        internal static Camera _main;
        /// <summary>
        /// Cameras start orthographic here, unlike Unity, where a newly added camera uses a
        /// perspective projection.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, depth;
        public int cullingMask = -1;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                if (_main && _main.isActiveAndEnabled && _main.CompareTag("MainCamera")) return _main;
                return _main = GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
            }
        }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect { get => _aspect ?? (float)Screen.width / Screen.height; set => _aspect = value; }
        float? _aspect;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var s = transform.lossyScale;
            var local = transform.InverseTransformPoint(p);
            local = new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2) * local.z;
            return new Vector3(local.x / (h * aspect) / 2 + 0.5f, local.y / h / 2 + 0.5f, local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float x = v.x * 2 - 1, y = v.y * 2 - 1, dist = v.z;
            Vector3 local;
            if (orthographic) local = new Vector3(x * orthographicSize * aspect, y * orthographicSize, dist);
            else
            {
                float h = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2) * dist;
                local = new Vector3(x * h * aspect, y * h, dist);
            }
            return transform.TransformPoint(new Vector3(local.x / Safe(transform.lossyScale.x), local.y / Safe(transform.lossyScale.y), local.z / Safe(transform.lossyScale.z)));
        }
        static float Safe(float s) => s == 0 ? 1 : s;
        public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Ray ScreenPointToRay(Vector3 s)
        {
            var near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            var far = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane + 1));
            return new Ray(near, far - near);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider; public Vector3 point; public float distance;
    }

    /// <summary>Ray queries against the colliders' bounds.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            hit = default;
            // Unity tests the ray against every collider in the physics scene. This stub checks
            // only the object Host.ObjectAt returns for the ray origin's screen point, and only
            // that object's collider bounds. Layers and triggers play no part.
            var go = Host.ObjectAt(Camera.main != null ? Camera.main.WorldToScreenPoint(ray.origin) : Vector3.zero);
            var col = go?.GetComponent<Collider>();
            if (col == null || !col.bounds.IntersectRay(ray, out var d) || d > maxDistance) return false;
            hit = new RaycastHit { collider = col, distance = d, point = ray.GetPoint(d) };
            return true;
        }
    }

    /// <summary>Triangles and vertices; bounds computed from the vertices.</summary>
    public sealed class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set { _vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];
        public Bounds bounds;
        public int vertexCount => _vertices.Length;
        internal MeshFilter _owner;
        public Mesh() { }
        internal Mesh(Mesh source) { name = source.name; _vertices = source._vertices; uv = (Vector2[])source.uv.Clone(); triangles = (int[])source.triangles.Clone(); normals = (Vector3[])source.normals.Clone(); bounds = source.bounds; }
        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(_vertices[0], Vector3.zero);
            foreach (var v in _vertices) b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>
        /// Every normal is set to Vector3.back and the triangles are ignored. Unity works the
        /// normals out from the triangles.
        /// </summary>
        public void RecalculateNormals() => normals = _vertices.Select(_ => Vector3.back).ToArray();
        /// <summary>A unit cube centred on the origin (for primitives and quads the tests build).</summary>
        public static Mesh Cube()
        {
            var m = new Mesh { name = "Cube" };
            m.vertices = new[] { new Vector3(-.5f, -.5f, -.5f), new Vector3(.5f, .5f, .5f) };
            return m;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>This filter's own mesh: one it was given, else a copy of the shared one made on first use, as the engine does, so changing it leaves the shared mesh alone.</summary>
        public Mesh mesh
        {
            get { if (sharedMesh != null && sharedMesh._owner != this) sharedMesh = new Mesh(sharedMesh) { _owner = this }; return sharedMesh; }
            set { sharedMesh = value; if (value != null && value._owner == null) value._owner = this; }
        }
    }

    /// <summary>Draws an object with materials; bounds are the mesh's bounds in world space.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] _materials = { new Material(Shader.Find("Standard")) };
        public Material sharedMaterial { get => _materials.Length > 0 ? _materials[0] : null; set { if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; } }
        /// <summary>This renderer's own material: one it was given first, else a copy of the shared one made on first use, as the engine does, so changing it leaves other renderers alone.</summary>
        public Material material
        {
            get { if (sharedMaterial != null && sharedMaterial._owner != this) sharedMaterial = new Material(sharedMaterial) { _owner = this }; return sharedMaterial; }
            set { sharedMaterial = value; if (value != null && value._owner == null) value._owner = this; }
        }
        public Material[] sharedMaterials { get => (Material[])_materials.Clone(); set => _materials = (Material[])value.Clone(); }
        public virtual Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.sharedMesh;
                var local = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
                return Collider.ToWorld(transform, local);
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float startWidth = 1f; }

    /// <summary>The engine's named layers: Default (0), TransparentFX (1), Ignore Raycast (2), Water (4), UI (5).</summary>
    public static class LayerMask
    {
        static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string name) => System.Array.IndexOf(_names, name);
    }

    /// <summary>Immediate-mode drawing; nothing is drawn.</summary>
    public static class GL
    {
        public const int QUADS = 7;
        /// <summary>
        /// These calls do nothing in this stub, where Unity issues immediate-mode drawing commands.
        /// LoadOrtho, Begin, TexCoord2, Vertex3 and End below are empty in the same way, so nothing
        /// is ever drawn.
        /// </summary>
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void TexCoord2(float x, float y) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    /// <summary>A shader, found by name.</summary>
    public sealed class Shader : Object
    {
        /// <summary>
        /// A new Shader is returned for any name, including unknown ones. Unity returns null when
        /// no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>Material properties, stored.</summary>
    public class Material : Object
    {
        public Shader shader;
        public int renderQueue = 2000;
        readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        internal Renderer _owner;
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var p in source._props) _props[p.Key] = p.Value; renderQueue = source.renderQueue; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        /// <summary>Every property name is known once set; colour and texture always exist.</summary>
        public bool HasProperty(string name) => _props.ContainsKey(name) || name == "_Color" || name == "_MainTex";
        public Color GetColor(string name) => _props.TryGetValue(name, out var v) ? (Color)v : Color.white;
        public void SetColor(string name, Color value) => _props[name] = value;
        public float GetFloat(string name) => _props.TryGetValue(name, out var v) ? (float)v : 0f;
        public void SetFloat(string name, float value) => _props[name] = value;
        public Texture GetTexture(string name) => _props.TryGetValue(name, out var v) ? (Texture)v : null;
        public void SetTexture(string name, Texture value) => _props[name] = value;
        public Vector2 GetTextureOffset(string name) => _props.TryGetValue(name + "_Offset", out var v) ? (Vector2)v : Vector2.zero;
        public void SetTextureOffset(string name, Vector2 value) => _props[name + "_Offset"] = value;
        /// <summary>
        /// Always returns true and sets no rendering state, unlike Unity, which activates the pass
        /// for drawing.
        /// </summary>
        public bool SetPass(int pass) => true;
    }

    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5, PVRTC_RGBA4 = 33 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>A texture; LoadImage keeps the bytes and reads PNG/JPEG sizes, nothing is decoded further.</summary>
    public sealed class Texture2D : Texture
    {
        public TextureFormat format;
        static Texture2D _black;
        /// <summary>The engine's built-in black texture: the same object each time.</summary>
        public static Texture2D blackTexture => _black ?? (_black = new Texture2D(4, 4) { name = "blackTexture" });
        /// <summary>
        /// A new texture is made on every call. Unity returns the same built-in white texture each
        /// time.
        /// </summary>
        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "whiteTexture" };
        byte[] _data = new byte[0];
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }
        /// <summary>
        /// Unlike Unity, the image is not decoded. Only a PNG header updates width and height; a
        /// JPEG is accepted but keeps its old size.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            _data = data;
            if (data[0] == 0x89 && data[1] == 'P')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return true;
            }
            return data[0] == 0xFF && data[1] == 0xD8;
        }
        /// <summary>
        /// Empty here, whereas Unity uploads the pixel data to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
        public void LoadRawTextureData(byte[] data) => _data = data;
    }

    /// <summary>Base of colliders; bounds in world space from the shape.</summary>
    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
        public Bounds bounds => ToWorld(transform, LocalBounds);
        internal static Bounds ToWorld(Transform t, Bounds local)
        {
            var m = t.localToWorldMatrix;
            var b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
            var e = local.extents;
            for (int i = 0; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Bounds LocalBounds => new Bounds(center, size);
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        internal override Bounds LocalBounds => sharedMesh != null ? sharedMesh.bounds : base.LocalBounds;
    }
    /// <summary>
    /// Collider2D derives from Collider here, so GetComponent&lt;Collider&gt;() and Physics.Raycast
    /// also find 2D colliders. In Unity the 2D and 3D colliders are separate hierarchies.
    /// </summary>
    public class Collider2D : Collider { public Vector2 offset; }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Bounds LocalBounds => new Bounds(offset, new Vector3(radius * 2, radius * 2, 0));
    }
    public class Collision2D { }
}
