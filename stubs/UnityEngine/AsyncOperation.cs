// Stand-in for the engine's AsyncOperation (UnityEngine): returned by scene unloads; nothing reads it.
namespace UnityEngine
{
    public class AsyncOperation
    {
    }
}
