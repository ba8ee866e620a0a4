/*
 * At combat start, each monster from GetAssociatedMonsters gets an upkeep trigger holding the
 * passive's owner. When it runs, the trigger adds a random buff to that monster and reports it
 * through the owner's SkillManager, so the owner's buff hooks fire with the owner as initiator.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreparationUpkeepTrigger : AbstractUpkeepTrigger
{
	protected Monster initiator;
	public PreparationUpkeepTrigger(Monster initiator)
	{
		this.initiator = initiator;
	}
	public override void Execute(Monster monster)
	{
		var buffType = monster.BuffManager.AddRandomBuff();
		initiator.SkillManager.OnApplyBuff(monster, buffType);
	}
}

public class PassivePreparation : PassiveSkill
{
	public override void OnCombatStart(Monster monster)
	{
		List<Monster> monsters = GameController.Instance.Combat.GetAssociatedMonsters(monster);
		foreach (var m in monsters)
			m.AddUpkeepTrigger(new PreparationUpkeepTrigger(monster), -1);
	}
}
