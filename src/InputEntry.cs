/*
 * Tracks one Rewired action for player 0, either as a button or as one side of an axis, depending
 * on the sign of AxisTreshhold. Update must run once per frame before any queries: it clears the
 * consumed flag and grows or resets the hold timer, which GetKeyDownContinuous turns into key
 * repeat. For consumable entries, GetKeyDown reports the press edge at most once until the next
 * Update.
 */
using UnityEngine;
using Rewired;

public class InputEntry
{
    public InputEntry(EInputType inputType, string actionName, float axisTreshhold)
    {
        this.InputType = inputType;
        this.ActionName = actionName;
        this.AxisTreshhold = axisTreshhold;
    }

    public EInputType InputType
    {
        get;
        set;
    }

    public string ActionName
    {
        get;
        set;
    }

    public bool InputConsumeable
    {
        get;
        set;
    }

    public bool InputConsumed
    {
        get;
        set;
    }

    public float AxisTreshhold
    {
        get;
        set;
    }

    protected float continuousDownTime;

    protected bool isContinuousInput;

    public void Update()
    {
        this.InputConsumed = false;
        // The timer grows only while the input is held; releasing it zeroes the timer and leaves
        // repeat mode.
        if (this.GetKey())
        {
            this.continuousDownTime += Time.deltaTime;
        }
        else
        {
            this.continuousDownTime = 0;
            this.isContinuousInput = false;
        }
    }

    public bool GetKeyDownContinuous()
    {
        // Fires on the press, again once the hold passes 0.3 s, and then each time another 0.05 s
        // passes. Each firing resets the timer, so the gaps are measured from the last call that
        // fired.
        if (this.GetKeyDown())
        {
            return true;
        }
        else if (this.isContinuousInput)
        {
            if (this.continuousDownTime > 0.05f)
            {
                this.continuousDownTime = 0;
                return true;
            }
        }
        else if (this.continuousDownTime > 0.3f)
        {
            this.continuousDownTime = 0;
            this.isContinuousInput = true;
            return true;
        }
        return false;
    }

    public bool GetKeyDown()
    {
        if (this.InputConsumeable && this.InputConsumed)
        {
            return false;
        }
        // A negative threshold fires when the axis reaches it this frame after being above it last
        // frame; with -0.25, a move from -0.1 to -0.4 fires once.
        if (this.AxisTreshhold < 0)
        {
            if (Rewired.ReInput.players.GetPlayer(0).GetAxis(this.ActionName) <= this.AxisTreshhold && Rewired.ReInput.players.GetPlayer(0).GetAxisPrev(this.ActionName) > this.AxisTreshhold)
            {
                this.InputConsumed = true;
                return true;
            }
        }
        else if (this.AxisTreshhold > 0)
        {
            if (Rewired.ReInput.players.GetPlayer(0).GetAxis(this.ActionName) >= this.AxisTreshhold && Rewired.ReInput.players.GetPlayer(0).GetAxisPrev(this.ActionName) < this.AxisTreshhold)
            {
                this.InputConsumed = true;
                return true;
            }
        }
        else if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown(this.ActionName))
        {
            this.InputConsumed = true;
            return true;
        }

        return false;
    }

    public bool GetKeyUp()
    {
        return Rewired.ReInput.players.GetPlayer(0).GetButtonUp(this.ActionName);
    }

    public bool GetKey()
    {
        // Counts as held only when the axis is strictly beyond the threshold, or, for a zero
        // threshold, while the button is held.
        if (this.AxisTreshhold < 0)
        {
            if (Rewired.ReInput.players.GetPlayer(0).GetAxis(this.ActionName) < this.AxisTreshhold)
            {
                return true;
            }
        }
        else if (this.AxisTreshhold > 0)
        {
            if (Rewired.ReInput.players.GetPlayer(0).GetAxis(this.ActionName) > this.AxisTreshhold)
            {
                return true;
            }
        }
        else
        {
            return Rewired.ReInput.players.GetPlayer(0).GetButton(this.ActionName);
        }
        return false;
    }

    public KeyCode GetDisplayKeycode()
    {
        return KeyCode.Space;
    }
}
