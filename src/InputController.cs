/*
 * Maps game input types to Rewired actions and answers per-frame input queries about them. Awake
 * registers one InputEntry per type: buttons get a zero threshold, and the four directions are the
 * positive or negative halves of the Horizontal and Vertical axes. Update refreshes every entry
 * once per frame. Queries find their entry through GetInputEntry, and the axis helpers fold two
 * directions into -1, 0 or 1.
 */
using System.Collections.Generic;
using UnityEngine;

public enum EInputType
{
    JumpConfirm,
    Cancel,
    Interact,
    Menu,
    RightMonster,
    LeftMonster,
    Left,
    Right,
    Up,
    Down,
    BuffInfo,
}

public class InputController : MonoBehaviour
{
    public bool CurrentlyUsingKeyboard
    {
        get
        {
            // True only when player 0's last active controller is the keyboard.
            return Rewired.ReInput.players.GetPlayer(0).controllers.GetLastActiveController().type == Rewired.ControllerType.Keyboard;
        }
    }

    private List<InputEntry> entries;

    private void Awake()
    {
        this.entries = new List<InputEntry>();

        this.entries.Add(new InputEntry(EInputType.JumpConfirm, "JumpConfirm", 0));
        this.entries.Add(new InputEntry(EInputType.Cancel, "Cancel", 0));
        this.entries.Add(new InputEntry(EInputType.Interact, "Interact", 0));
        this.entries.Add(new InputEntry(EInputType.Menu, "Menu", 0));
        // Up and Down share the Vertical action and are told apart by the sign of a 0.25
        // threshold: an axis value of 0.4 counts as Up, -0.4 as Down, and 0.1 as neither.
        this.entries.Add(new InputEntry(EInputType.Up, "Vertical", +0.25f));
        this.entries.Add(new InputEntry(EInputType.Down, "Vertical", -0.25f));
        this.entries.Add(new InputEntry(EInputType.Left, "Horizontal", -0.25f));
        this.entries.Add(new InputEntry(EInputType.Right, "Horizontal", +0.25f));
        this.entries.Add(new InputEntry(EInputType.RightMonster, "RightMonster", 0));
        this.entries.Add(new InputEntry(EInputType.LeftMonster, "LeftMonster", 0));
        this.entries.Add(new InputEntry(EInputType.BuffInfo, "BuffInfo", 0));

        // block continue
        this.GetInputEntry(EInputType.JumpConfirm).InputConsumeable = true;
        this.GetInputEntry(EInputType.Cancel).InputConsumeable = true;
        this.GetInputEntry(EInputType.Interact).InputConsumeable = true;
    }

    public static string GetActionMapping(EInputType inputType)
    {
        // Gives the Rewired action name that ButtonView uses for its binding lookup. Both
        // horizontal directions give "Horizontal", both vertical ones give "Vertical", and any
        // unlisted value gives an empty string.
        switch (inputType)
        {
            case (EInputType.JumpConfirm):
            {
                return "JumpConfirm";
            }
            case (EInputType.Cancel):
            {
                return "Cancel";
            }
            case (EInputType.Interact):
            {
                return "Interact";
            }
            case (EInputType.Menu):
            {
                return "Menu";
            }
            case (EInputType.RightMonster):
            {
                return "RightMonster";
            }
            case (EInputType.LeftMonster):
            {
                return "LeftMonster";
            }
            case (EInputType.Left):
            {
                return "Horizontal";
            }
            case (EInputType.Right):
            {
                return "Horizontal";
            }
            case (EInputType.Up):
            {
                return "Vertical";
            }
            case (EInputType.Down):
            {
                return "Vertical";
            }
            case (EInputType.BuffInfo):
            {
                return "BuffInfo";
            }
            default:
            {
                return string.Empty;
            }
        }
    }

    public static InputController Instance
    {
        get
        {
            return GameController.Instance.InputController;
        }
    }

    private void Update()
    {
        // Must run every frame, because this is the only place the entries' hold timers grow and
        // their consumed flags reset.
        foreach (InputEntry entry in this.entries)
        {
            entry.Update();
        }
    }

    public bool GetContinueDown()
    {
        // The three continue keys are consumable, so a press that is reported here is spent for
        // the rest of the frame; when JumpConfirm reports true, the other two are not queried at
        // all.
        return this.GetKeyDown(EInputType.JumpConfirm) || this.GetKeyDown(EInputType.Cancel) || this.GetKeyDown(EInputType.Interact);
    }

    public bool GetKeyDown(EInputType type)
    {
        return this.GetInputEntry(type).GetKeyDown();
    }

    public bool GetKeyDownContinuous(EInputType type)
    {
        return this.GetInputEntry(type).GetKeyDownContinuous();
    }

    public bool GetKeyUp(EInputType type)
    {
        return this.GetInputEntry(type).GetKeyUp();
    }

    public bool GetKey(EInputType type)
    {
        return this.GetInputEntry(type).GetKey();
    }

    public int GetHorizontalAxis()
    {
        // Left is checked first, so holding Left and Right together yields -1; likewise Down beats
        // Up in the vertical helpers.
        if (this.GetKey(EInputType.Left))
        {
            return -1;
        }
        else if (this.GetKey(EInputType.Right))
        {
            return 1;
        }

        return 0;
    }

    public int GetVerticalAxis()
    {
        if (this.GetKey(EInputType.Down))
        {
            return -1;
        }
        else if (this.GetKey(EInputType.Up))
        {
            return 1;
        }

        return 0;
    }

    public int GetHorizontalAxisContinuous()
    {
        // Same priority as GetHorizontalAxis, but returns nonzero only on frames where the entry's
        // press or key repeat fires.
        if (this.GetKeyDownContinuous(EInputType.Left))
        {
            return -1;
        }
        else if (this.GetKeyDownContinuous(EInputType.Right))
        {
            return 1;
        }

        return 0;
    }

    public int GetVerticalAxisContinuous()
    {
        if (this.GetKeyDownContinuous(EInputType.Down))
        {
            return -1;
        }
        else if (this.GetKeyDownContinuous(EInputType.Up))
        {
            return 1;
        }

        return 0;
    }

    public InputEntry GetInputEntry(EInputType type)
    {
        // Linear search over the registered entries; a type with no entry returns null, and the
        // query methods above would then throw.
        foreach (InputEntry entry in this.entries)
        {
            if (entry.InputType == type)
            {
                return entry;
            }
        }

        return null;
    }
}
