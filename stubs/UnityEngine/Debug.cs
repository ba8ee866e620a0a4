// Stand-in for the engine's Debug (UnityEngine): logs to the console; rays are not drawn.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // Set by the start program: the engine's debug-build flag, and whether Log prints.
        public static bool isDebugBuild { get; set; }
        public static bool Verbose { get; set; }

        public static void Log(object message)
        {
            if (Verbose)
            {
                Console.WriteLine(message);
            }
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
