// Stand-in for the engine's Transform (UnityEngine): hierarchy and positions, no rotation maths, draws nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentTransform;

        Vector3 localPositionValue;
        Vector3 localScaleValue = new Vector3(1f, 1f, 1f);

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        // World position = parent's world position + localPosition * parent's lossy scale.
        public Vector3 position
        {
            get
            {
                if (parentTransform == null)
                {
                    return localPosition;
                }
                Vector3 p = parentTransform.position;
                Vector3 s = parentTransform.LossyScale;
                return new Vector3(p.x + localPosition.x * s.x, p.y + localPosition.y * s.y, p.z + localPosition.z * s.z);
            }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 p = parentTransform.position;
                Vector3 s = parentTransform.LossyScale;
                localPosition = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
            }
        }

        internal Vector3 LossyScale
        {
            get
            {
                if (parentTransform == null)
                {
                    return localScale;
                }
                Vector3 s = parentTransform.LossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform)
            {
                return;
            }
            for (Transform t = newParent; t != null; t = t.parentTransform)
            {
                if (t == this)
                {
                    return;
                }
            }
            Vector3 worldPos = position;
            Vector3 worldScale = LossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            var oldScene = gameObject.scene.data;

            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                gameObject.sceneData = oldScene;
            }

            if (worldPositionStays && newParent != null)
            {
                Vector3 ps = newParent.LossyScale;
                localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
                position = worldPos;
            }
            else if (worldPositionStays)
            {
                localScale = worldScale;
                localPosition = worldPos;
            }

            bool nowActive = gameObject.activeInHierarchy;
            if (!wasActive && nowActive)
            {
                EngineLoop.ActivateTree(gameObject);
            }
            else if (wasActive && !nowActive)
            {
                EngineLoop.DeactivateTree(gameObject);
            }
        }

        /// <summary>
        /// The engine turns the transform here, but this body is empty. Rotation is never stored,
        /// so position, Translate and child positions all ignore any call to it.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
        }

        // Moves in world space (no rotation maths, so local axes are the world axes).
        public void Translate(Vector3 translation)
        {
            Vector3 p = position;
            position = new Vector3(p.x + translation.x, p.y + translation.y, p.z + translation.z);
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }
}
