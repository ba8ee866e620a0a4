// Stand-in for the engine's SystemInfo (UnityEngine): there is no graphics device.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string graphicsDeviceName { get { return "Null Device"; } }
    }
}
