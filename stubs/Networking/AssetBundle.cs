// Stand-in for the engine's AssetBundle and Hash128 (UnityEngine). The engine's bundle format is not
// rebuilt: a downloaded bundle is named after the requested file and gives blank placeholder assets under
// the names asked for.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>A 128-bit hash (a bundle's version in the download cache).</summary>
    public struct Hash128
    {
        readonly uint _u0, _u1, _u2, _u3;
        public Hash128(uint u0, uint u1, uint u2, uint u3) { _u0 = u0; _u1 = u1; _u2 = u2; _u3 = u3; }
    }

    /// <summary>A downloaded bundle. Its name is the requested file's name without the extension and without the
    /// last "-part" (the platform: files are requested as "&lt;bundle&gt;-&lt;platform&gt;.unity3d"). LoadAsset of a
    /// GameObject gives an empty GameObject with the asked name, the same one while it lives; other types give null.
    /// Like a prefab, it is out of the scene (under an inactive holder kept across loads): no script runs on it, Find
    /// does not see it, Instantiate makes a scene copy.</summary>
    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, GameObject> _assets = new Dictionary<string, GameObject>();
        GameObject _holder;

        internal static AssetBundle FromUrl(string url)
        {
            var path = Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri.AbsolutePath : url.Split('?')[0];
            var name = Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(path));
            int dash = name.LastIndexOf('-');
            return new AssetBundle { name = dash > 0 ? name.Substring(0, dash) : name };
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (typeof(T) != typeof(GameObject)) return null;
            if (!_assets.TryGetValue(name, out var asset) || !asset)
            {
                if (!_holder) { _holder = new GameObject(this.name); _holder.SetActive(false); DontDestroyOnLoad(_holder); }
                _assets[name] = asset = new GameObject(name);
                asset.transform.SetParent(_holder.transform, false);
            }
            return (T)(Object)asset;
        }
    }
}
