/// <summary>
/// When a damage action starts, picks a target weak to the action's element: the single target if
/// weak, otherwise the living weak group member with the highest current health. It then queues an
/// extra hit of DamageValue 0.5 seconds after the last queued hit. Outside previews it lengthens
/// the action by 0.5 seconds. If no target is weak, nothing is added.
/// </summary>
public class PassiveDoubleImpact : PassiveSkill
{
    public float DamageValue = 0.5f;

    public override void OnActionDamageStarted(ActionDamage action)
    {
        Monster highestHealthMonster = null;

        if (action.Action.Target is Monster)
        {
            if ((action.Action.Target as Monster).SkillManager.HasWeakness(action.Element))
            {
                highestHealthMonster = (Monster)action.Action.Target;
            }
        }
        else
        {
            MonsterList monsterTargets = (MonsterList)action.Action.Target;
            foreach (Monster monster in monsterTargets.Monsters)
            {
                if (!monster.IsDead() && monster.SkillManager.HasWeakness(action.Element))
                {
                    // The strict comparison keeps the earliest of equally healthy monsters.
                    if (highestHealthMonster == null || monster.CurrentHealth > highestHealthMonster.CurrentHealth)
                        highestHealthMonster = monster;
                }
            }
        }

        if (highestHealthMonster != null)
        {
            action.AddDamageToQueue(highestHealthMonster, DamageValue,
                action.DamageQueue[action.DamageQueue.Count - 1].hitTime + 0.5f);

            if (!IsPreview(action.Action))
                action.Action.Duration += 0.5f;
        }
    }
}
