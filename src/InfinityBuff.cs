/*
 * Buff that raises a monster's damage and lowers the poison damage it takes, both scaled by its
 * stack count.
 */
using UnityEngine;

public class InfinityBuff : SpecialBuff
{
	public override string Icon
	{
		get
		{
			return "infinity";
		}
	}

	public override string Name
	{
		get
		{
			return "Infinity";
		}
	}

	public override string Description
	{
		get
		{
			return "Increases Damage dealt by 20%\nReduces poison damage taken by 10%";
		}
	}

	public override void CalculateCurrentStats(Monster monster)
	{
		MonsterStats currentStats = monster.CurrentStats;
		// Two stacks multiply damage by 1 + 0.4 = 1.4.
		currentStats.damageMultiplicator *= 1f + 0.2f * base.Stacks;
		// Three stacks give 0.7. The factor reaches 0.1 at nine stacks and stays there for any
		// higher count.
		currentStats.poisonMultiplicator *= Mathf.Max(1f - 0.1f * base.Stacks, 0.1f);
		monster.CurrentStats = currentStats;
	}
}
