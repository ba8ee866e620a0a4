// Stand-in for the engine's Application (UnityEngine): Quit only raises a flag the start program reads.
namespace UnityEngine
{
    public static class Application
    {
        public static bool QuitRequested { get; internal set; }

        public static void Quit()
        {
            QuitRequested = true;
        }
    }
}
