using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Delayed calls on game time (scaled). A timer belongs to its owner object: it only counts down
/// while the owner is active and is dropped without firing once the owner is destroyed.
/// </summary>
public static class Timer
{
    public delegate void TimeoutFunction();

    public delegate void TimeoutFunctionMonster(Monster monster);

    private class Entry
    {
        public GameObject Owner;
        public float Remaining;
        public TimeoutFunction Function;
        public TimeoutFunctionMonster MonsterFunction;
        public Monster Monster;
        public bool Ended;
    }

    /// <summary>
    /// Ticks the timers once per frame; lives on its own object that survives scene loads.
    /// </summary>
    private class TimerRunner : MonoBehaviour
    {
        private void Update()
        {
            Tick(Time.deltaTime);
        }
    }

    private static List<Entry> timers = new List<Entry>();
    private static TimerRunner runner;

    public static void StartTimer(GameObject owner, float seconds, TimeoutFunction function)
    {
        Add(new Entry { Owner = owner, Remaining = seconds, Function = function });
    }

    public static void StartTimer(GameObject owner, float seconds, TimeoutFunctionMonster function, Monster monster)
    {
        Add(new Entry { Owner = owner, Remaining = seconds, MonsterFunction = function, Monster = monster });
    }

    /// <summary>
    /// Drops every pending timer of this owner.
    /// </summary>
    public static void EndTimers(GameObject owner)
    {
        foreach (Entry entry in timers)
        {
            if (entry.Owner == owner)
            {
                entry.Ended = true;
            }
        }
    }

    private static void Add(Entry entry)
    {
        // A missing runner means a fresh start (or an engine reset): earlier timers belong to a
        // world that is gone.
        if (runner == null)
        {
            timers.Clear();
            GameObject go = new GameObject("TimerRunner");
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<TimerRunner>();
        }
        timers.Add(entry);
    }

    /// <summary>
    /// Timers started by a callback during this tick first count down in the next one.
    /// </summary>
    private static void Tick(float deltaTime)
    {
        timers.RemoveAll(e => e.Ended);
        int count = timers.Count;
        for (int i = 0; i < count; i++)
        {
            Entry entry = timers[i];
            if (entry.Ended)
            {
                continue;
            }
            if (entry.Owner == null)
            {
                entry.Ended = true;
                continue;
            }
            if (!entry.Owner.activeInHierarchy)
            {
                continue;
            }
            entry.Remaining -= deltaTime;
            if (entry.Remaining <= 0f)
            {
                entry.Ended = true;
                if (entry.Function != null)
                {
                    entry.Function();
                }
                else
                {
                    entry.MonsterFunction(entry.Monster);
                }
            }
        }
        timers.RemoveAll(e => e.Ended);
    }
}
