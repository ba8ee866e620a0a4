// Stand-in for the engine's Cursor (UnityEngine): only the visible switch.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
