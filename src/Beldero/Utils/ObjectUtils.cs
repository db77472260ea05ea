using UnityEngine;

namespace Beldero.Utils {
    /// <summary>
    /// Switching an object's components on and off together.
    /// </summary>
    public static class ObjectUtils {
        /// <summary>
        /// Sets enabled on the object's renderers, and on its colliders and behaviours (scripts,
        /// Animation, AudioSource...) when asked, on its children too with includeChildren.
        /// </summary>
        public static void EnableAllComponents(GameObject obj, bool enable, bool includeColliders, bool includeBehaviours, bool includeChildren) {
            var objects = includeChildren ? obj.GetComponentsInChildren<Transform>(true) : new[] { obj.transform };
            foreach (var t in objects) {
                foreach (var component in t.GetComponents<Component>()) {
                    if (component is Renderer) ((Renderer)component).enabled = enable;
                    else if (component is Collider) {
                        if (includeColliders) ((Collider)component).enabled = enable;
                    }
                    else if (component is Behaviour && includeBehaviours) ((Behaviour)component).enabled = enable;
                }
            }
        }
    }
}
