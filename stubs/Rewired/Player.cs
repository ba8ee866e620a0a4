// Stand-in for the input plug-in's player (Rewired.Player): action values by name, this frame and the last.
using System.Collections.Generic;

namespace Rewired
{
    public class Player
    {
        // A button is an action whose value is 1 while held and 0 when not.
        private readonly Dictionary<string, float> current = new Dictionary<string, float>();
        private readonly Dictionary<string, float> previous = new Dictionary<string, float>();

        public readonly ControllerHelper controllers = new ControllerHelper();

        // Start-program side: hold or release a button action; it stays so until changed.
        public void SetButton(string actionName, bool down)
        {
            current[actionName] = down ? 1f : 0f;
        }

        // Start-program side: set an axis action (-1 .. 1); it stays so until changed.
        public void SetAxis(string actionName, float value)
        {
            current[actionName] = value;
        }

        public float GetAxis(string actionName)
        {
            return Value(current, actionName);
        }

        public float GetAxisPrev(string actionName)
        {
            return Value(previous, actionName);
        }

        public bool GetButton(string actionName)
        {
            return Value(current, actionName) != 0f;
        }

        public bool GetButtonDown(string actionName)
        {
            return Value(current, actionName) != 0f && Value(previous, actionName) == 0f;
        }

        public bool GetButtonUp(string actionName)
        {
            return Value(current, actionName) == 0f && Value(previous, actionName) != 0f;
        }

        internal void EndFrame()
        {
            previous.Clear();
            foreach (KeyValuePair<string, float> pair in current)
            {
                previous[pair.Key] = pair.Value;
            }
        }

        private static float Value(Dictionary<string, float> values, string actionName)
        {
            float value;
            return values.TryGetValue(actionName, out value) ? value : 0f;
        }

        public class ControllerHelper
        {
            private readonly Controller keyboard = new Controller(ControllerType.Keyboard);

            public readonly MapHelper maps = new MapHelper();

            // Input comes from the start program as keys, so the keyboard is always the last active.
            public Controller GetLastActiveController()
            {
                return keyboard;
            }

            public class MapHelper
            {
                // Readable default key per action, as a keyboard map would show it.
                private static readonly Dictionary<string, string> keyboardKeys = new Dictionary<string, string>
                {
                    { "JumpConfirm", "Space" },
                    { "Cancel", "Backspace" },
                    { "Interact", "E" },
                    { "Menu", "Escape" },
                    { "Horizontal", "Right Arrow" },
                    { "Vertical", "Up Arrow" },
                    { "RightMonster", "D" },
                    { "LeftMonster", "A" },
                    { "BuffInfo", "Tab" }
                };

                public ActionElementMap GetFirstElementMapWithAction(Controller controller, string actionName, bool skipDisabledMaps)
                {
                    string key;
                    if (controller == null || controller.type != ControllerType.Keyboard || !keyboardKeys.TryGetValue(actionName, out key))
                    {
                        return null;
                    }
                    return new ActionElementMap(key);
                }
            }
        }
    }
}
