/*
 * Adds ManaAmount mana to the monster passed to the OnHeal hook.
 */
using UnityEngine;

public class PassiveManasymbiosis : PassiveSkill
{
	public int ManaAmount = 5;
	public override void OnHeal(Monster monster)
	{
		monster.ModifyMana(ManaAmount, true);
	}
}
