// Stand-in for the engine's UI namespace (UnityEngine.UI): scripts only name it in a using, so it holds nothing.
namespace UnityEngine.UI
{
    internal static class Placeholder
    {
    }
}
