/*
 * This wraps a delegate as a trigger, where Execute passes the monster to the function supplied at
 * construction.
 */
using UnityEngine;

public class AbstractUpkeepTrigger
{
    public virtual void Execute(Monster monster) { }
}

public class UpkeepTrigger : AbstractUpkeepTrigger
{
    public delegate void UpkeepTriggerFunction(Monster monster);

    private UpkeepTriggerFunction function;
    public UpkeepTrigger(UpkeepTriggerFunction function)
    {
        this.function = function;
    }

    public override void Execute(Monster monster)
    {
        function(monster);
    }
}
