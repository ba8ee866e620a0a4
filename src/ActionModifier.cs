/*
 * Base for components that add effects to a BaseAction on the same object; it caches that action
 * in Awake and offers two ways to fan a callback out over the action's target.
 */
using UnityEngine;


public class ActionModifier : MonoBehaviour
{
    protected BaseAction action;
    /// <summary>
    /// Falls back to a lookup when Awake has not run yet.
    /// </summary>
    public BaseAction Action { get { return action != null ? action : GetComponent<BaseAction>(); } }

    private void Awake()
    {
        action = GetComponent<BaseAction>();
    }

    private void Update()
    {
    }

    public delegate void AddQueueEntryFunction(Monster monster, float delay);
    /// <summary>
    /// Spacing counts only living members: with perTargetDelay 0.2 over [alive, dead, alive], the
    /// calls get delay and delay + 0.2.
    /// </summary>
    protected void AddQueueEntryPerTarget(AddQueueEntryFunction method, float delay, float perTargetDelay = 0f)
    {
        if (action.Target is Monster)
        {
            method((Monster)action.Target, delay);
        }
        else // is MonsterList
        {
            MonsterList list = (MonsterList)action.Target;
            int counter = 0;
            for (int i = 0; i < list.Monsters.Count; ++i)
            {
                Monster monster = list.Monsters[i];
                if (!monster.IsDead())
                {
                    method(monster, delay + perTargetDelay * counter);
                    ++counter;
                }
            }
        }
    }

    protected void ExecuteOnTargets(Timer.TimeoutFunctionMonster method, float perTargetDelay = 0f)
    {
        if (action.Target is Monster)
        {
            method((Monster)action.Target);
        }
        else // is MonsterList
        {
            MonsterList list = (MonsterList)action.Target;
            for (int i = 0; i < list.Monsters.Count; ++i)
            {
                Monster monster = list.Monsters[i];
                if (!monster.IsDead())
                {
                    // Spacing here uses the list index with dead slots included, so the same list
                    // gives 0 and 0.4; a zero product calls at once instead of starting a timer.
                    if (perTargetDelay * i == 0f)
                        method(monster);
                    else
                        Timer.StartTimer(gameObject, i * perTargetDelay, method, monster);
                }
            }
        }
    }
}
