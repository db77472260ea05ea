using UnityEngine;

namespace Beldero.Utils
{
    /// <summary>
    /// Extension methods for engine values and transforms.
    /// </summary>
    public static class UnityExtensions
    {
        /// <summary>
        /// The same colour with another alpha.
        /// </summary>
        public static Color SetA(this Color color, float a)
        {
            return new Color(color.r, color.g, color.b, a);
        }

        /// <summary>
        /// Makes the transform a child of parent, placed at the parent's origin with no rotation
        /// and unit scale.
        /// </summary>
        public static void ResetToParent(this Transform transform, Transform parent)
        {
            transform.SetParent(parent, false);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }
    }
}
