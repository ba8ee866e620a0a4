/*
 * Raises one stat by a flat amount or by a percentage. Flat gains on attack, magic, defense,
 * health and mana are added during base-stat calculation. Flat gains on other stats are added
 * during current-stat calculation, and percent gains scale the stat's multiplier instead. The
 * tooltip measures the real effect: it recalculates the monster's stats with this passive forced
 * in through SkillManager.TooltipPassive, then clears it and recalculates again.
 */
using UnityEngine;

public class PassiveImproveStat : PassiveSkill
{
	public EStat Stat;
	public float Value;
	public bool IsPercent = false;

	public override void OnCalculateBaseStats(Monster monster)
	{
		var baseStats = monster.CalculatedBaseStats;
		// Percent values are ignored here and applied as multipliers in OnCalculateStats. Stats
		// with no case in the switch (crit chance, crit damage, mana regen) pass through
		// unchanged. Value is truncated toward zero, so 2.9 adds 2.
		if (!IsPercent)
		{
			switch (Stat)
			{
				case EStat.Attack: baseStats.attack += (int)Value; break;
				case EStat.Magic: baseStats.magic += (int)Value; break;
				case EStat.Defense: baseStats.defense += (int)Value; break;
				case EStat.Health: baseStats.health += (int)Value; break;
				case EStat.Mana: baseStats.mana += (int)Value; break;
			}
		}
		monster.CalculatedBaseStats = baseStats;
	}
	public override void OnCalculateStats(Monster monster)
	{
		MonsterStats stats = monster.CurrentStats;
		// The multiplier is scaled rather than replaced, so several percent passives stack
		// multiplicatively: Value 0.1 on a multiplier of 1.2 gives 1.32.
		if (IsPercent)
		{
			stats.SetMultiplicator(Stat, stats.GetMultiplicator(Stat)*(1.0f+Value));
		}
		else if (!IsBaseStat())
		{
			stats.SetStat(Stat, stats.GetStat(Stat)+Value);
		}
		monster.CurrentStats = stats;
	}

	public override string GetTooltip (Monster monster)
	{
		// Only flat base-stat passives get the measured text; every other case falls back to the
		// formatted Description.
		if (!IsPercent && IsBaseStat())
		{
			string tooltip = "Improve " + Utils.GetStatName(Stat) + " rating by " + GameDefines.FormatTextAsInfo("1") + "\n" +
				GameDefines.FormatTextAsGray(
					"(Increases " + Utils.GetStatName(Stat) + " by ") + GameDefines.FormatTextAsInfo(GetStatImprovement(monster, Stat).ToString
				());

			// Mana also changes mana regeneration, so the tooltip reports that difference as well.
			if (Stat == EStat.Mana)
				tooltip += GameDefines.FormatTextAsGray(". Increases " + Utils.GetStatName(EStat.ManaRegen) + " by ") + GameDefines.FormatTextAsInfo(GetStatImprovement(monster, EStat.ManaRegen).ToString
				());

			tooltip += GameDefines.FormatTextAsGray(")");

			return tooltip;
		}
		else
		{
			return base.GetTooltip(monster);
		}
	}

	public bool IsBaseStat()
	{
		return Stat != EStat.CritChance && Stat != EStat.CritDamage && Stat != EStat.ManaRegen;
	}

	/// <summary>
	/// Reads the stat, recalculates with this passive set as TooltipPassive so CalculateBaseStats
	/// applies it once more, reads again, then clears it and recalculates. The result is the
	/// truncated difference, so for a passive that is already learned it reports one extra
	/// application on top.
	/// </summary>
	protected int GetStatImprovement(Monster monster, EStat stat)
	{
		float before = monster.CurrentStats.GetStat(stat);

		monster.SkillManager.TooltipPassive = this;
		monster.CalculateCurrentStats();
		float after = monster.CurrentStats.GetStat(stat);
		// Clearing and recalculating must follow the measurement, or the monster keeps the extra
		// bonus.
		monster.SkillManager.TooltipPassive = null;
		monster.CalculateCurrentStats();

		return (int)(after - before);
	}
}
