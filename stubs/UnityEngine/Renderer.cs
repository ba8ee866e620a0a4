// Stand-in for the engine's Renderer (UnityEngine): only the enabled switch; draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }
}
