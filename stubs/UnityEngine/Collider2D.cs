// Stand-in for the engine's 2D colliders (UnityEngine): axis-aligned boxes that Physics2D tests; no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        // Every box made (Physics2D walks this instead of all objects); destroyed ones are dropped as met.
        internal static readonly List<BoxCollider2D> All = new List<BoxCollider2D>();

        static BoxCollider2D()
        {
            EngineLoop.ResetAll += () => All.Clear();
        }

        public BoxCollider2D()
        {
            All.Add(this);
        }

        public Vector2 size = Vector2.one;

        // World box: the offset follows the (signed) lossy scale like a child position, the size its magnitude.
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.LossyScale;
                Vector3 center = transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y, 0f);
                return new Bounds(center, new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y), 0f));
            }
        }
    }
}
