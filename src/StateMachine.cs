using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void StateFunction();

/// <summary>
/// A state machine over the values of an enum. The owner calls Update every frame. A state may
/// run for a duration (time counted on Time.deltaTime); when it is over, its TimeoutFunction runs
/// and then the machine moves on to its FollowUpState, if one is set. It starts in the enum's
/// first state without entering it.
/// </summary>
public class StateMachine<T> where T : struct, Enum
{
    public class State
    {
        public State(T id)
        {
            ID = id;
        }

        public T ID { get; private set; }

        public T? FollowUpState;

        /// <summary>
        /// Used when the state is set with a duration of 0. 0 here means the state has no timeout.
        /// </summary>
        public float StateDefaultDuration;

        public StateFunction StateEnterFunction;

        public StateFunction StateLeaveFunction;

        public StateFunction TimeoutFunction;

        public StateFunction UpdateFunction;
    }

    public delegate void StateChangedFunction(T prevState, T nextState);

    public StateChangedFunction OnStateChanged;

    public State CurrentState { get; private set; }

    private Dictionary<T, State> states = new Dictionary<T, State>();
    private float duration;
    private float timePassed;
    private bool timedOut;
    private int changeCount;

    public StateMachine()
    {
        foreach (T id in Enum.GetValues(typeof(T)))
        {
            if (!states.ContainsKey(id))
            {
                states.Add(id, new State(id));
            }
        }
        CurrentState = GetState((T)Enum.GetValues(typeof(T)).GetValue(0));
    }

    public State GetState(T id)
    {
        return states[id];
    }

    public bool IsState(T id)
    {
        return EqualityComparer<T>.Default.Equals(CurrentState.ID, id);
    }

    public void SetState(T id)
    {
        SetState(id, 0f);
    }

    /// <summary>
    /// A duration of 0 (or less) uses the new state's StateDefaultDuration.
    /// </summary>
    public void SetState(T id, float newDuration)
    {
        State previous = CurrentState;
        State next = GetState(id);
        changeCount++;

        if (previous.StateLeaveFunction != null)
        {
            previous.StateLeaveFunction();
        }

        CurrentState = next;
        duration = newDuration > 0f ? newDuration : next.StateDefaultDuration;
        timePassed = 0f;
        timedOut = false;

        if (OnStateChanged != null)
        {
            OnStateChanged(previous.ID, next.ID);
        }
        if (next.StateEnterFunction != null)
        {
            next.StateEnterFunction();
        }
    }

    /// <summary>
    /// Time spent in the current state relative to its duration, from 0 to 1; 1 for a state
    /// without a duration.
    /// </summary>
    public float GetTimePassedInPercent()
    {
        if (duration <= 0f)
        {
            return 1f;
        }
        return Mathf.Clamp01(timePassed / duration);
    }

    public void Update()
    {
        State state = CurrentState;
        int changesBefore = changeCount;
        timePassed += Time.deltaTime;

        // The update function sees the final percent of 1 before the timeout moves on.
        if (state.UpdateFunction != null)
        {
            state.UpdateFunction();
            if (changeCount != changesBefore)
            {
                return;
            }
        }

        if (duration > 0f && !timedOut && timePassed >= duration)
        {
            timedOut = true;
            if (state.TimeoutFunction != null)
            {
                state.TimeoutFunction();
            }
            if (changeCount == changesBefore && state.FollowUpState.HasValue)
            {
                SetState(state.FollowUpState.Value);
            }
        }
    }
}
