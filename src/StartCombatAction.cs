/*
 * Starts the linked monster encounter and waits for its completion event, then continues from slot
 * 1 on a win or slot 0 on a loss.
 */
using UnityEngine;

public class StartCombatAction : ScriptAction
{
	public GameObject MonsterEncounter;

	protected bool wonCombat;

	public override void StartNode(ScriptImpulse impulse)
	{
		NPC npc = ScriptOwner.GetComponent<NPC>();
		MonsterEncounter monsterEncounter = MonsterEncounter.GetComponent<MonsterEncounter>();
		monsterEncounter.OnEncounterCompleted += OnEncounterCompleted;
		monsterEncounter.StartCombat();
	}
	
	public override int ConnectionSlots
	{
		get
		{
			return 2;
		}
	}
	
	public override Color GetConnectionColor(int connectionSlot)
	{
		if (connectionSlot == 0)
		{
			// Slot 0, the loss branch, uses the orange that conditions give to their fail slot.
			return new Color(1.0f, 0.3f, 0.0f);
		}
		else
		{
			return new Color(0, 1, 0.5f);
		}
	}

	protected void OnEncounterCompleted(bool wonCombat)
	{
		this.wonCombat = wonCombat;
		Finish();
	}

	public override int GetImpulseConnectionIndex()
	{
		if (wonCombat)
		{
			return 1;
		}
		return 0;
	}
}
