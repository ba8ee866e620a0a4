// Stand-in for the engine's GameObject (UnityEngine): components, activation, tags, scene membership.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal SceneData sceneData;
        readonly Transform transformValue;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = EngineLoop.MakingAssets;
            sceneData = isAsset ? null : SceneManager.SceneForNewObject();
            transformValue = new Transform();
            transformValue.gameObject = this;
            components.Add(transformValue);
            EngineLoop.Objects.Add(this);
        }

        /// <summary>
        /// Any string is accepted as a tag; Unity throws for a tag not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformValue; t != null; t = t.parentTransform)
                {
                    if (!t.gameObject.activeSelfValue)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public Scene scene
        {
            get
            {
                if (isAsset)
                {
                    return default(Scene);
                }
                Transform t = transformValue;
                while (t.parentTransform != null)
                {
                    t = t.parentTransform;
                }
                return new Scene(t.gameObject.sceneData);
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            bool nowActive = activeInHierarchy;
            if (!wasActive && nowActive)
            {
                EngineLoop.ActivateTree(this);
            }
            else if (wasActive && !nowActive)
            {
                EngineLoop.DeactivateTree(this);
            }
        }

        /// <summary>
        /// An undefined tag just gives null here, where Unity throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.Objects)
            {
                if (!go.destroyed && !go.isAsset && go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponentInternal(typeof(T), true);
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponentInternal(componentType, true);
        }

        internal Component AddComponentInternal(Type type, bool addRequired)
        {
            if (addRequired)
            {
                foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    if (GetComponentOfType(req.requiredType) == null)
                    {
                        AddComponentInternal(req.requiredType, true);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            EngineLoop.Added(c);
            return c;
        }

        Component GetComponentOfType(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (!c.destroyed && c is T t)
                {
                    result.Add(t);
                }
            }
            foreach (Transform child in go.transformValue.children)
            {
                Collect(child.gameObject, includeInactive, result);
            }
        }
    }
}
