/*
 * At combat start, computes one shield amount as Percent of the owner's chosen stat, rounded once.
 * It gives either the owner or every associated monster an upkeep trigger that adds that fixed
 * amount with the owner as source. Because the amount is captured at combat start, later stat
 * changes don't alter it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShieldUpkeepTrigger : AbstractUpkeepTrigger
{
	protected Monster initiator;
	protected int amount;
	public ShieldUpkeepTrigger(Monster initiator, int amount)
	{
		this.initiator = initiator;
		this.amount = amount;
	}
	public override void Execute(Monster monster)
	{
		monster.AddShield(initiator, amount);
	}
}

public class PassiveStartCombatShield : PassiveSkill
{
	public EStat Stat;
	public bool All;
	public float Percent = 1.0f;

	public override void OnCombatStart(Monster monster)
	{
		// For example, 40 defense × Percent 0.5 gives a shield of 20 per trigger.
		int amount = Mathf.RoundToInt(monster.GetStat(Stat) * Percent);
		if (All)
		{
			List<Monster> monsters = GameController.Instance.Combat.GetAssociatedMonsters(monster);
			foreach (var m in monsters)
				m.AddUpkeepTrigger(new ShieldUpkeepTrigger(monster, amount), -1);
		}
		else
		{
			monster.AddUpkeepTrigger(new ShieldUpkeepTrigger(monster, amount), -1);
		}
	}
}
