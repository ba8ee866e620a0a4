// Stand-in for the input plug-in's controller and element map types (Rewired): what a key is and how it is named.
namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Joystick
    }

    public class Controller
    {
        public readonly ControllerType type;

        public Controller(ControllerType type)
        {
            this.type = type;
        }
    }

    public class ActionElementMap
    {
        public readonly string elementIdentifierName;

        public ActionElementMap(string elementIdentifierName)
        {
            this.elementIdentifierName = elementIdentifierName;
        }
    }
}
