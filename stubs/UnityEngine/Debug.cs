// Stand-in for the engine's Debug (UnityEngine): warnings and errors go to the console; Log prints nothing, rays are not drawn.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // Set by the start program: the engine's debug-build flag.
        public static bool isDebugBuild { get; set; }

        public static void Log(object message)
        {
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
        {
        }
    }
}
