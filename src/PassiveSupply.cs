using UnityEngine;

public class HealUpkeepTrigger : AbstractUpkeepTrigger
{
	protected int amount;
	public HealUpkeepTrigger(int amount)
	{
		this.amount = amount;
	}
	/// <summary>
	/// The delay spaces out consecutive upkeep triggers.
	/// </summary>
	public override void Execute(Monster monster)
	{
		monster.Heal(amount, true);
		monster.UpkeepTriggerDelay = 0.5f;
	}
}

public class PassiveSupply : PassiveSkill
{
	public float HealValue = 0.2f;

	/// <summary>
	/// Every upkeep queues a heal on each living monster of this monster's side, sized from its max
	/// health and heal multiplier.
	/// </summary>
	public override void OnMonsterUpkeep(Monster monster)
	{
		foreach (var m in GameController.Instance.Combat.GetAssociatedMonsters(monster))
		{
			if (m.IsDead())
				continue;
			m.AddUpkeepTrigger(new HealUpkeepTrigger(Mathf.RoundToInt(monster.MaxHealth * HealValue * monster.CurrentStats.healMultiplicator)), -1);
		}
	}
}
