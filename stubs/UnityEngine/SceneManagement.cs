// Stand-in for the engine's scene management (UnityEngine.SceneManagement): scenes are built in code by registered actions.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    internal class SceneData
    {
        public string name;
    }

    public struct Scene
    {
        internal SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        // Null for assets (prefabs), which belong to no scene.
        public string name { get { return data?.name; } }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static readonly Dictionary<string, Action> builds = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static SceneData active;
        static SceneData building;
        static SceneData dontDestroy;
        static SceneData untitled;

        internal static SceneData DontDestroyScene
        {
            get { return dontDestroy ?? (dontDestroy = new SceneData { name = "DontDestroyOnLoad" }); }
        }

        // The start program registers how each scene is built.
        public static void Register(string sceneName, Action build)
        {
            builds[sceneName] = build;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        // Takes effect at the start of the next frame step.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
        }

        // The scene's objects are destroyed at the end of the frame.
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            SceneData scene = loaded.Find(s => s.name == sceneName);
            if (scene == null)
            {
                Debug.LogWarning("Scene to unload is not loaded: " + sceneName);
                return null;
            }
            loaded.Remove(scene);
            foreach (GameObject root in Roots(s => s == scene))
            {
                Object.Destroy(root);
            }
            // Unlike the engine, this lets the last loaded scene be unloaded. Afterwards no scene
            // is active, and new objects go to the untitled scene.
            if (active == scene)
            {
                active = loaded.Count > 0 ? loaded[0] : null;
            }
            return new AsyncOperation();
        }

        public static Scene GetActiveScene()
        {
            return new Scene(active ?? Untitled);
        }

        // Runs the loads queued so far (EngineLoop.Step calls it first).
        public static void ProcessPendingLoads()
        {
            var requests = pending.ToArray();
            pending.Clear();
            foreach (var request in requests)
            {
                Load(request.Key, request.Value);
            }
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            var scene = new SceneData { name = sceneName };
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in Roots(s => s != dontDestroy))
                {
                    EngineLoop.DestroyNow(root);
                }
                loaded.Clear();
                active = scene;
                Time.timeSinceLevelLoad = 0f;
            }
            loaded.Add(scene);

            if (builds.TryGetValue(sceneName, out Action build))
            {
                building = scene;
                EngineLoop.BeginDefer();
                try
                {
                    build();
                }
                finally
                {
                    building = null;
                    EngineLoop.EndDefer();
                }
            }
            else
            {
                // Unlike the engine, a scene name that was never registered still loads, as an
                // empty scene with a warning. In single mode the objects already loaded are
                // destroyed first, whereas the engine logs an error and loads nothing when a scene
                // is not in the build.
                Debug.LogWarning("Scene not registered, loaded empty: " + sceneName);
            }

            if (sceneLoaded != null)
            {
                foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                {
                    try
                    {
                        handler(new Scene(scene), mode);
                    }
                    catch (Exception e)
                    {
                        EngineLoop.ReportError("sceneLoaded " + handler.Method.DeclaringType?.Name + "." + handler.Method.Name, e);
                    }
                }
            }
        }

        static List<GameObject> Roots(Predicate<SceneData> inScene)
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in EngineLoop.Objects)
            {
                if (!go.destroyed && !go.isAsset && go.transform.parent == null && inScene(go.sceneData))
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        static SceneData Untitled
        {
            get { return untitled ?? (untitled = new SceneData { name = "" }); }
        }

        // Objects made during a scene build belong to it, others to the active scene.
        internal static SceneData SceneForNewObject()
        {
            return building ?? active ?? Untitled;
        }

        internal static void ResetState()
        {
            sceneLoaded = null;
            builds.Clear();
            pending.Clear();
            loaded.Clear();
            active = null;
            building = null;
            dontDestroy = null;
            untitled = null;
        }
    }
}
