// The stand-in engine's own driver (not an engine API): frame steps, script messages, destroys, reset.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Only these messages are ever sent; Unity also sends FixedUpdate, LateUpdate and others,
        /// which scripts run here never receive.
        /// </summary>
        enum Message { Awake, OnEnable, Start, Update, OnDisable, OnDestroy }

        // Raised after each frame (input stand-ins move "current" into "previous").
        public static event Action FrameEnded;
        // Raised by Reset so other stand-ins can clear their static state.
        public static event Action ResetAll;
        // Exceptions thrown by script messages, as "Type.Message: exception".
        public static readonly List<string> Errors = new List<string>();

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Component> deferred = new List<Component>();
        static readonly Dictionary<Type, MethodInfo[]> messageCache = new Dictionary<Type, MethodInfo[]>();
        static int deferDepth;
        static int assetDepth;

        internal static bool MakingAssets { get { return assetDepth > 0; } }

        // Objects made inside build are assets (prefabs): no scene, no messages, not found by Find*.
        public static void MakeAssets(Action build)
        {
            assetDepth++;
            try
            {
                build();
            }
            finally
            {
                assetDepth--;
            }
        }

        public static void Step(float frameSeconds)
        {
            SceneManager.ProcessPendingLoads();
            Time.Advance(frameSeconds);

            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed && c.enabledState && !c.started)
                {
                    c.started = true;
                    Send(c, Message.Start);
                }
            }
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed && c.enabledState && c.started)
                {
                    Send(c, Message.Update);
                }
            }

            ProcessDestroys();
            Input.EndFrame();
            FrameEnded?.Invoke();
        }

        public static void Reset()
        {
            foreach (GameObject go in Objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            Objects.Clear();
            components.Clear();
            pendingDestroy.Clear();
            deferred.Clear();
            deferDepth = 0;
            assetDepth = 0;
            SceneManager.ResetState();
            Time.ResetState();
            Input.ResetState();
            Resources.ResetState();
            Application.QuitRequested = false;
            Debug.isDebugBuild = false;
            Cursor.visible = true;
            Errors.Clear();
            ResetAll?.Invoke();
        }

        // Scene builds and Instantiate defer Awake/OnEnable of new components until the whole build is done.
        internal static void BeginDefer()
        {
            deferDepth++;
        }

        internal static void EndDefer()
        {
            if (--deferDepth > 0)
            {
                return;
            }
            Component[] list = deferred.ToArray();
            deferred.Clear();
            foreach (Component c in list)
            {
                c.deferred = false;
            }
            foreach (Component c in list)
            {
                if (!c.destroyed && c.gameObject.activeInHierarchy)
                {
                    Wake(c);
                }
            }
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.isAsset || c is Transform)
            {
                return;
            }
            components.Add(c);
            if (deferDepth > 0)
            {
                c.deferred = true;
                deferred.Add(c);
            }
            else if (c.gameObject.activeInHierarchy)
            {
                Wake(c);
            }
        }

        // Awake (once) and OnEnable for a component whose object is active in the hierarchy.
        internal static void Wake(Component c)
        {
            if (c.destroyed || c.deferred || c.gameObject.isAsset)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, Message.Awake);
            }
            if (!c.enabledState && c.EnabledFlag && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.enabledState = true;
                Send(c, Message.OnEnable);
            }
        }

        internal static void Sleep(Component c)
        {
            if (c.enabledState)
            {
                c.enabledState = false;
                Send(c, Message.OnDisable);
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                Wake(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && go.activeInHierarchy)
                {
                    ActivateTree(child.gameObject);
                }
            }
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Sleep(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DeactivateTree(child.gameObject);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!obj.destroyQueued)
            {
                obj.destroyQueued = true;
                pendingDestroy.Add(obj);
            }
        }

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in list)
                {
                    DestroyNow(obj);
                }
            }
            Objects.RemoveAll(go => go.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        // OnDisable then OnDestroy, children included; the objects then equal null.
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DeactivateTree(go);
                DestroyTree(go);
                Transform parent = go.transform.parentTransform;
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is skipped without a message; Unity logs an error and
                // leaves it.
                if (c is Transform)
                {
                    return;
                }
                Sleep(c);
                if (c.awoken)
                {
                    Send(c, Message.OnDestroy);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken && !c.destroyed)
                {
                    Send(c, Message.OnDestroy);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        static void Send(Component c, Message message)
        {
            MethodInfo m = Messages(c.GetType())[(int)message];
            if (m == null)
            {
                return;
            }
            try
            {
                // A Start that returns IEnumerator only builds its iterator here, so its body
                // never runs; Unity runs such a Start as a coroutine.
                m.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                ReportError(c.GetType().Name + "." + message, e.InnerException ?? e);
            }
        }

        internal static void ReportError(string where, Exception e)
        {
            string text = where + ": " + e;
            Errors.Add(text);
            Console.Error.WriteLine("Exception in " + text);
        }

        // The engine calls a message method of any visibility; the most derived declaration wins.
        static MethodInfo[] Messages(Type type)
        {
            if (messageCache.TryGetValue(type, out MethodInfo[] found))
            {
                return found;
            }
            string[] names = Enum.GetNames(typeof(Message));
            found = new MethodInfo[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethod(names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                    if (m != null && !m.IsGenericMethodDefinition)
                    {
                        found[i] = m;
                        break;
                    }
                }
            }
            messageCache[type] = found;
            return found;
        }
    }
}
