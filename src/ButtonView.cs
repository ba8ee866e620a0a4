/*
 * Shows the prompt for one input action, either as a gamepad button sprite or as a keyboard key
 * cap with the key's name, depending on the player's last active Rewired controller. UpdateKey
 * runs when the object is enabled, once the game and input controllers exist, and again whenever
 * SetKeyType changes the action. SetGamepadMode then picks which of the two visuals is active, and
 * GetSize reports the size of whichever one is shown. Every frame, Update blinks the visuals
 * between a dim tint and a normal tint, scaling the key name colour saved in Awake.
 */
using Rewired;

using UnityEngine;

public class ButtonView : MonoBehaviour
{
    public tk2dSprite Button;
    public tk2dSlicedSprite Key;
    public tk2dTextMesh KeyName;
    /// <summary>
    /// The key name's base tint, which Update scales to 75% in the dim half of each blink and
    /// restores in the other half.
    /// </summary>
    protected Color KeyNameOriginalColor;
    public EInputType InputType = EInputType.Interact;

    private void OnEnable()
    {
        // Skips the lookup while the controllers aren't ready, since UpdateKey reads the action
        // name through InputController.
        if (GameController.Instance != null && InputController.Instance != null)
        {
            this.UpdateKey();
        }
    }

    /// <summary>
    /// In keyboard mode this is the key cap's sliced dimensions; otherwise it is the button
    /// sprite's untrimmed bounds.
    /// </summary>
    public Vector2 GetSize()
    {
        if (this.Key.gameObject.activeSelf)
        {
            return this.Key.dimensions;
        }
        else
        {
            return this.Button.GetUntrimmedBounds().size;
        }
    }

    public void SetKeyType(EInputType inputType)
    {
        this.InputType = inputType;
        this.UpdateKey();
    }

    private void UpdateKey()
    {
        Controller c = Rewired.ReInput.players.GetPlayer(0).controllers.GetLastActiveController();
        // Takes the first element bound to this action on the last-used controller; if nothing is
        // bound, the current visuals stay as they are.
        ActionElementMap el = Rewired.ReInput.players.GetPlayer(0).controllers.maps.GetFirstElementMapWithAction(c, InputController.GetActionMapping(this.InputType), true);

        if (el != null)
        {
            // Each listed joystick element name maps to one sprite, and any name not listed falls
            // back to the neutral sprite.
            if (c != null && c.type == ControllerType.Joystick)
            {
                this.SetGamepadMode(true);
                if (el.elementIdentifierName == "A")
                {
                    this.Button.SetSprite("ButtonA");
                }
                else if (el.elementIdentifierName == "B")
                {
                    this.Button.SetSprite("ButtonB");
                }
                else if (el.elementIdentifierName == "X")
                {
                    this.Button.SetSprite("ButtonX");
                }
                else if (el.elementIdentifierName == "Y")
                {
                    this.Button.SetSprite("ButtonY");
                }
                else if (el.elementIdentifierName == "Left Shoulder")
                {
                    this.Button.SetSprite("ButtonLB");
                }
                else if (el.elementIdentifierName == "Right Shoulder")
                {
                    this.Button.SetSprite("ButtonRB");
                }
                else if (el.elementIdentifierName == "Left Trigger")
                {
                    this.Button.SetSprite("ButtonLT");
                }
                else if (el.elementIdentifierName == "Right Trigger")
                {
                    this.Button.SetSprite("ButtonRT");
                }
                else if (el.elementIdentifierName == "Cross")
                {
                    this.Button.SetSprite("ButtonCross");
                }
                else if (el.elementIdentifierName == "Square")
                {
                    this.Button.SetSprite("ButtonSquare");
                }
                else if (el.elementIdentifierName == "Circle")
                {
                    this.Button.SetSprite("ButtonCircle");
                }
                else if (el.elementIdentifierName == "Triangle")
                {
                    this.Button.SetSprite("ButtonTriangle");
                }
                else if (el.elementIdentifierName == "L1")
                {
                    this.Button.SetSprite("ButtonL1");
                }
                else if (el.elementIdentifierName == "L2")
                {
                    this.Button.SetSprite("ButtonL2");
                }
                else if (el.elementIdentifierName == "R1")
                {
                    this.Button.SetSprite("ButtonR1");
                }
                else if (el.elementIdentifierName == "R2")
                {
                    this.Button.SetSprite("ButtonR2");
                }
                else
                {
                    this.Button.SetSprite("ButtonNeutral");
                }
            }
            else
            {
                this.SetGamepadMode(false);

                string text = el.elementIdentifierName;

                // Names longer than five characters are cut to their first three characters plus a
                // dot, so a nine-letter name shows as three letters and ".".
                if (text.Length > 5)
                {
                    text = text.Substring(0, 3) + '.';
                }

                this.KeyName.text = text;
                // The measured width is made odd before padding by 8: a width of 24 becomes 23 and
                // gives a cap 31 wide, while 25 stays as it is and gives 33.
                int length = (int)this.KeyName.GetEstimatedMeshBoundsForString(text).size.x;
                if (length % 2 == 0)
                {
                    length -= 1;
                }
                this.Key.dimensions = new Vector2(length + 8, this.Key.dimensions.y);
            }
        }
    }

    private void SetGamepadMode(bool isGamepadMode)
    {
        this.Button.gameObject.SetActive(isGamepadMode);
        this.Key.gameObject.SetActive(!isGamepadMode);
        this.KeyName.gameObject.SetActive(!isGamepadMode);
    }

    private void Update()
    {
        // Counts whole half-seconds since level load: at 0.3 s the count is 0, so the dim tint
        // shows, and at 0.7 s it is 1, so the normal tint shows.
        bool isOn = (int)(Time.timeSinceLevelLoad * 2) % 2 == 0;
        if (isOn)
        {
            this.Button.color = new Color(0.4f, 0.4f, 0.4f);
            this.Key.color = new Color(0.4f, 0.4f, 0.4f);
            this.KeyName.color = new Color(this.KeyNameOriginalColor.r * 0.75f, this.KeyNameOriginalColor.g * 0.75f, this.KeyNameOriginalColor.b * 0.75f);
        }
        else
        {
            this.Button.color = GameDefines.Gray;
            this.Key.color = GameDefines.Gray;
            this.KeyName.color = this.KeyNameOriginalColor;
        }
    }

    private void Awake()
    {
        // Runs before any Update, so the blink always has a base colour to scale.
        this.KeyNameOriginalColor = this.KeyName.color;
    }
}
