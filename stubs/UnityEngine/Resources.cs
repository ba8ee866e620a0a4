// Stand-in for the engine's Resources (UnityEngine): returns what the start program registered by path.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            registered[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return registered.TryGetValue(path, out Object asset) ? asset as T : null;
        }

        internal static void ResetState()
        {
            registered.Clear();
        }
    }
}
