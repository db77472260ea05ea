using System.Collections.Generic;
using UnityEngine;

namespace Beldero.Utils {
    /// <summary>
    /// Assets made at run time (materials...), destroyed when a later scene is loaded so that they
    /// do not pile up; a holder still using one finds it gone and makes another.
    /// </summary>
    public static class RuntimeAssets {
        private static readonly List<KeyValuePair<Object, int>> _marked = new List<KeyValuePair<Object, int>>();
        private static Collector _collector;

        /// <summary>
        /// Marks the asset for destruction at the next scene load and hands it back.
        /// </summary>
        public static T MarkGC<T>(T asset) where T : Object {
            if (_collector == null) {
                var go = new GameObject("RuntimeAssets");
                Object.DontDestroyOnLoad(go);
                _collector = go.AddComponent<Collector>();
            }
            _marked.Add(new KeyValuePair<Object, int>(asset, Application.loadedLevel));
            return asset;
        }

        private class Collector : MonoBehaviour {
            private void OnLevelWasLoaded(int level) {
                // Assets the new scene's objects made while loading are kept.
                for (var i = _marked.Count - 1; i >= 0; i--) {
                    if (_marked[i].Value == level && _marked[i].Key) continue;
                    if (_marked[i].Key) Destroy(_marked[i].Key);
                    _marked.RemoveAt(i);
                }
            }
        }
    }
}
