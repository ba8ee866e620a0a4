// Stand-in for the engine's Component (UnityEngine): a part of a GameObject, with the engine's lookups.
namespace UnityEngine
{
    public class Component : Object
    {
        // Lifecycle state kept by EngineLoop.
        internal bool awoken;
        internal bool enabledState;
        internal bool started;
        internal bool deferred;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject != null ? gameObject.name : base.name; }
            set
            {
                if (gameObject != null)
                {
                    gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        internal virtual bool EnabledFlag { get { return true; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>(false);
        }
    }
}
