// Stand-in for the input plug-in's manager component (Rewired): a marker component, input lives in ReInput.
namespace Rewired
{
    public class InputManager : UnityEngine.MonoBehaviour
    {
    }
}
