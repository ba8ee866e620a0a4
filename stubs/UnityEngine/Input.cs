// Stand-in for the engine's keyboard Input (UnityEngine): keys are set by the start program.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only these keys exist here; their numbers match Unity's KeyCode, which names every key.
    /// </summary>
    public enum KeyCode
    {
        Space = 32,
        Alpha1 = 49,
        I = 105,
        O = 111,
        P = 112
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return held.Contains(key) && !heldLastFrame.Contains(key);
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed)
            {
                held.Add(key);
            }
            else
            {
                held.Remove(key);
            }
        }

        internal static void EndFrame()
        {
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
        }

        internal static void ResetState()
        {
            held.Clear();
            heldLastFrame.Clear();
        }
    }
}
