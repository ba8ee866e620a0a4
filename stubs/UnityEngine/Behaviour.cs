// Stand-in for the engine's Behaviour and MonoBehaviour (UnityEngine): the enabled switch; EngineLoop sends the messages.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (gameObject == null)
                {
                    return;
                }
                if (value)
                {
                    if (gameObject.activeInHierarchy)
                    {
                        EngineLoop.Wake(this);
                    }
                }
                else
                {
                    EngineLoop.Sleep(this);
                }
            }
        }

        internal override bool EnabledFlag { get { return isEnabled; } }
    }

    /// <summary>
    /// Unity's MonoBehaviour adds coroutines and Invoke; this one adds nothing to Behaviour.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
    }
}
