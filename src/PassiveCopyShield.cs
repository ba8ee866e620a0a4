/*
 * When a monster shields itself, gives each other living associated monster CopyAmount of that
 * shield, rounded: a self-shield of 100 gives 25 each. Shields from any other source are ignored.
 */
using UnityEngine;

public class PassiveCopyShield : PassiveSkill
{
    public float CopyAmount = 0.25f;

    public override void OnReceiveShield(Monster monster, Monster source, int shieldAmount)
    {
        if (monster != source)
            return;

        foreach (Monster targetMonster in CombatController.Instance.GetAssociatedMonsters(monster))
        {
            if (targetMonster == monster || targetMonster.IsDead())
                continue;

            targetMonster.AddShield(source, Mathf.RoundToInt(shieldAmount * CopyAmount));
        }
    }
}
