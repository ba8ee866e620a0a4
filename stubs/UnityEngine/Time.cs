// Stand-in for the engine's Time (UnityEngine): frame times set by EngineLoop.Step.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float frameSeconds)
        {
            unscaledDeltaTime = frameSeconds;
            // Unlike the engine's deltaTime, this is not capped by a maximum frame time.
            deltaTime = frameSeconds * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void ResetState()
        {
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            timeSinceLevelLoad = 0f;
            timeScale = 1f;
        }
    }
}
