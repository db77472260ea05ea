using UnityEngine;

namespace Beldero.Utils {
    /// <summary>
    /// Looking up components in the loaded scenes.
    /// </summary>
    public static class SceneObjects {
        /// <summary>
        /// The first T under any active root object, also on inactive children with includeInactive
        /// and also a disabled one with includeDisabled; null when there is none.
        /// </summary>
        public static T FirstComponent<T>(bool includeInactive, bool includeDisabled) where T : Component {
            foreach (var t in Object.FindObjectsOfType<Transform>()) {
                if (t.parent != null) continue;
                foreach (var component in t.GetComponentsInChildren<T>(includeInactive)) {
                    var behaviour = component as Behaviour;
                    if (includeDisabled || behaviour == null || behaviour.enabled) return component;
                }
            }
            return null;
        }
    }
}
