/*
 * Computes world-space boxes that enclose the renderers under a transform, through one shared
 * asset instance. Each variant seeds its box at the transform's position with zero size and grows
 * it with Add, so the result always contains that pivot point. The variants differ only in which
 * renderers they accept.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Lornetra
{
    public class GetBoundsSize : ScriptableObject
    {
        private static GetBoundsSize _instance;

        public static GetBoundsSize Instance
        {
            // The instance is created on first access with CreateInstance and kept in a static
            // field, so every caller shares one object.
            get { return _instance ?? (_instance = CreateInstance<GetBoundsSize>()); }
        }

        public Bounds GetBounds(Transform t)
        {
            Renderer[] renderers = t.GetComponentsInChildren<Renderer>();

            Bounds bounds = new Bounds(t.position, Vector3.zero);
            if (renderers.Length < 1) return bounds;

            // Only renderers active in the hierarchy with a non-zero box are merged. If none are
            // accepted, the zero-size box at the pivot is returned.
            foreach (Renderer childRenderer in renderers)
                if (childRenderer.gameObject.activeInHierarchy)
                    if (childRenderer.bounds.size != Vector3.zero)
                        bounds = Add(bounds, childRenderer.bounds);

            return bounds;
        }

        public Bounds GetBounds(Transform t, string nameForSearch)
        {
            Renderer[] renderers = t.GetComponentsInChildren<Renderer>();

            Bounds bounds = new Bounds(t.position, Vector3.zero);
            if (renderers.Length < 1) return bounds;

            // Uses the same filter as GetBounds, plus the renderer's object name must contain
            // nameForSearch as a case-sensitive substring.
            foreach (Renderer childRenderer in renderers)
                if (childRenderer.gameObject.activeInHierarchy)
                    if (childRenderer.bounds.size != Vector3.zero &&
                        childRenderer.gameObject.name.Contains(nameForSearch))
                        bounds = Add(bounds, childRenderer.bounds);

            return bounds;
        }

        public Bounds GetBoundsAll(Transform t)
        {
            // Passing true also collects renderers on inactive objects. The filter keeps only
            // boxes whose x by y extent exceeds 1, so a 2 by 0.4 box (0.8) is skipped.
            Renderer[] renderers = t.GetComponentsInChildren<Renderer>(true);

            Bounds bounds = new Bounds(t.position, Vector3.zero);
            if (renderers.Length < 1) return bounds;

            foreach (Renderer childRenderer in renderers)
                if (childRenderer.bounds.size.x * childRenderer.bounds.size.y > 1)
                    bounds = Add(bounds, childRenderer.bounds);

            return bounds;
        }

        /// <summary>
        /// Returns the smallest axis-aligned box holding both boxes. For min (0,0,0) max (1,1,1)
        /// and min (2,-1,0) max (3,0,1), the result is center (1.5,0,0.5) and size (3,2,1).
        /// </summary>
        public Bounds Add(Bounds b1, Bounds b2)
        {
            Vector3 bmin = new Vector3(Mathf.Min(b1.min.x, b2.min.x), Mathf.Min(b1.min.y, b2.min.y),
                Mathf.Min(b1.min.z, b2.min.z));
            Vector3 bmax = new Vector3(Mathf.Max(b1.max.x, b2.max.x), Mathf.Max(b1.max.y, b2.max.y),
                Mathf.Max(b1.max.z, b2.max.z));
            return new Bounds((bmax + bmin) / 2, bmax - bmin);
        }
    }
}
