// Stand-in for the engine's Physics2D (UnityEngine): ray and circle queries against active BoxCollider2D boxes.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Vector2 normal;
        public Vector2 point;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    /// <summary>
    /// Raycast and OverlapCircleAll here take every argument, while the engine also has overloads
    /// that default the distance to infinity and the layer mask to the default raycast layers.
    /// </summary>
    public static class Physics2D
    {
        // Nearest hit along the ray; a ray starting inside a box hits it at distance 0 with the normal against the ray.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = new RaycastHit2D();
            Vector2 d = direction.normalized;
            if (d.x == 0f && d.y == 0f)
            {
                return best;
            }
            foreach (BoxCollider2D box in Colliders(layerMask))
            {
                Bounds b = box.bounds;
                Vector3 min = b.min;
                Vector3 max = b.max;
                float t;
                Vector2 normal;
                if (origin.x > min.x && origin.x < max.x && origin.y > min.y && origin.y < max.y)
                {
                    t = 0f;
                    normal = -d;
                }
                else if (!Enter(origin, d, min, max, out t, out normal))
                {
                    continue;
                }
                if (t <= distance && (best.collider == null || t < best.distance))
                {
                    best.collider = box;
                    best.distance = t;
                    best.normal = normal;
                    best.point = origin + d * t;
                }
            }
            return best;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (BoxCollider2D box in Colliders(layerMask))
            {
                Bounds b = box.bounds;
                float dx = point.x - Mathf.Clamp(point.x, b.min.x, b.max.x);
                float dy = point.y - Mathf.Clamp(point.y, b.min.y, b.max.y);
                if (dx * dx + dy * dy <= radius * radius)
                {
                    result.Add(box);
                }
            }
            return result.ToArray();
        }

        private static List<BoxCollider2D> Colliders(int layerMask)
        {
            List<BoxCollider2D> result = new List<BoxCollider2D>();
            BoxCollider2D.All.RemoveAll(box => box.destroyed);
            foreach (BoxCollider2D box in BoxCollider2D.All)
            {
                GameObject go = box.gameObject;
                if (box.enabled && !go.isAsset && (layerMask & (1 << go.layer)) != 0 && go.activeInHierarchy)
                {
                    result.Add(box);
                }
            }
            return result;
        }

        // Slab test: distance at which the ray enters the box from outside, and the normal of the face entered.
        private static bool Enter(Vector2 o, Vector2 d, Vector3 min, Vector3 max, out float tEnter, out Vector2 normal)
        {
            tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            normal = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y;
                float da = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? min.x : min.y;
                float hi = axis == 0 ? max.x : max.y;
                if (da == 0f)
                {
                    if (oa < lo || oa > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - oa) / da;
                float t2 = (hi - oa) / da;
                float near = Mathf.Min(t1, t2);
                float far = Mathf.Max(t1, t2);
                if (near > tEnter)
                {
                    tEnter = near;
                    normal = axis == 0 ? new Vector2(da > 0f ? -1f : 1f, 0f) : new Vector2(0f, da > 0f ? -1f : 1f);
                }
                tExit = Mathf.Min(tExit, far);
            }
            return tEnter >= 0f && tEnter <= tExit;
        }
    }
}
