/*
 * Tracks the buffs, debuff stacks and special buffs on the monster that shares this GameObject,
 * and turns them into combat effects. Buffs are on/off flags and debuffs are stack counts, both
 * held in arrays indexed by the enum values, which Awake creates before any other call can use
 * them. Add and remove calls update those arrays, ask the monster to recalculate its stats and
 * raise the matching events. CalculateCurrentStats folds Glory, Chill, ArmorBreak and special
 * buffs into the monster's current stats, while damage, dodge and mana multipliers are read on
 * demand. Combat hooks add Sidekick and Shock extra hits to damage actions, and
 * TriggerUpkeepEffects queues Regeneration, Poison and Burn callbacks on the monster that later
 * heal or deal delayed damage.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffManager : MonoBehaviour
{
	public delegate void BuffStateChangedFunction(BuffType buffType);
	public delegate void DebuffStateChangedFunction(DebuffType buffType);
	/// <summary>
	/// Public delegate fields are null until something subscribes; the add and remove paths for
	/// normal buffs and debuffs check for null before invoking.
	/// </summary>
	public BuffStateChangedFunction OnBuffAdded;
	public DebuffStateChangedFunction OnDebuffAdded;
	public BuffStateChangedFunction OnBuffRemoved;
	public DebuffStateChangedFunction OnDebuffRemoved;

	public delegate void SpecialBuffStateChanged();
	public SpecialBuffStateChanged OnSpecialBuffsChanged;
	public List<SpecialBuff> SpecialBuffs
	{
		get; protected set;
	}

	public enum BuffType
	{
		Might, 
		Sorcery,
		Glory, 
		Sidekick,
		Channel, 
		Regeneration,
		Agility, 
		SpellShield, 
		Barrier
	}
	// !!CHANGE COUNT!!
	public static readonly int BuffTypeCount = 9;
	
	public enum DebuffType {Weakness, Shock, Poison, Chill, Burn, ArmorBreak}
	/// <summary>
	/// Must equal the six DebuffType members for the same reason.
	/// </summary>
	public static readonly int DebuffTypeCount = 6;

	public enum ESpecialBuff
	{
		Infinity
	}
	
	/// <summary>
	/// True at index (int)type while that buff is active; a buff has no stacks.
	/// </summary>
	private bool[] CurrentBuffs;
	/// <summary>
	/// Stack count per debuff, never below zero because RemoveDebuff only decrements when HasDebuff
	/// is true.
	/// </summary>
	private int[] CurrentDebuffs;

	private Monster monster;

	private void Awake()
	{
		CurrentBuffs = new bool[BuffTypeCount];
		CurrentDebuffs = new int[DebuffTypeCount];

		SpecialBuffs = new List<SpecialBuff>();
		monster = GetComponent<Monster>();
	}

	/// <summary>
	/// Clears buffs and debuffs without touching SpecialBuffs, recalculating stats or raising any
	/// event.
	/// </summary>
	public void CombatStart()
	{
		for (int i = 0; i < CurrentBuffs.Length; i++)
		{
			CurrentBuffs[i] = false;
		}

		for (int i = 0; i < CurrentDebuffs.Length; i++)
		{
			CurrentDebuffs[i] = 0;
		}
	}

	public void AddSpecialBuff(ESpecialBuff buff)
	{
		// An existing special buff of the same kind gains a stack instead of being added twice, so
		// the list holds at most one entry per ESpecialBuff.
		SpecialBuff specialBuff = GetSpecialBuff(buff);
		if (specialBuff == null)
		{
			switch (buff)
			{
				case ESpecialBuff.Infinity:
					specialBuff = new InfinityBuff();
					break;
			}

			specialBuff.Stacks = 1;
			SpecialBuffs.Add(specialBuff);
		}
		else
		{
			specialBuff.Stacks++;
		}
		OnSpecialBuffsChanged();
	}

	public SpecialBuff GetSpecialBuff(ESpecialBuff buff)
	{
		foreach (var specialBuff in SpecialBuffs)
		{
			if (specialBuff.BuffType == buff)
			{
				return specialBuff;
			}
		}

		return null;
	}


	public BuffType AddRandomBuff()
	{
		BuffType result = BuffType.Sidekick;
		float maxWeight = 0;
		for (int i = 0; i < BuffTypeCount; i++)
		{
			if (!CurrentBuffs[i])
			{
				float weight = Random.Range(0f, 1f);
				if (weight > maxWeight)
				{
					maxWeight = weight;
					result = (BuffType) i;
				}
			}
		}

		AddBuff(result);
		return result;
	}

	public void AddRandomDebuff()
	{
		DebuffType result = DebuffType.Weakness;
		// Starting at -1 lets any eligible debuff win even with a weight of 0; the weight stays -1
		// only when none can be applied, and then nothing is added.
		float maxWeight = -1;
		for (int i = 0; i < DebuffTypeCount; i++)
		{
			if (CanApplyDebuff((DebuffType)i))
			{
				float weight = Random.Range(0f, 1f);
				if (weight > maxWeight)
				{
					maxWeight = weight;
					result = (DebuffType) i;
				}
			}
		}

		if (maxWeight >= 0)
		{
			AddDebuff(result);
		}
	}

	public void RemoveRandomDebuff()
	{
		DebuffType result = DebuffType.Weakness;
		float maxWeight = -1;
		for (int i = 0; i < CurrentDebuffs.Length; i++)
		{
			if (CurrentDebuffs[i] > 0)
			{
				float weight = Random.Range(0f, 1f);
				if (weight > maxWeight)
				{
					maxWeight = weight;
					result = (DebuffType) i;
				}
			}
		}

		if (maxWeight >= 0)
		{
			RemoveDebuff(result);
		}
	}

	public void AddBuff(BuffType type)
	{
		if (monster.IsDead())
			return;
		
		// Remembers whether the buff was already active, so stats are recalculated only on a real
		// change while OnBuffAdded still fires for a refresh.
		bool buffUpdate = CurrentBuffs[(int)type];
		CurrentBuffs[(int)type] = true;

		if (!buffUpdate)
		{
			monster.CalculateCurrentStats();
		}

		if (OnBuffAdded != null)
		{
			OnBuffAdded(type);
		}
	}

	/// <summary>
	/// The stack cap starts at 1 and is raised to the highest count reported by any opposing
	/// monster's SkillManager. Example: opponents report 0 and 3, so the cap is 3 and a debuff with
	/// 2 stacks can take one more.
	/// </summary>
	public bool CanApplyDebuff(DebuffType type)
	{
		int debuffLimit = 1;
		foreach (var oppositeMonster in CombatController.Instance.GetOppositeMonsters(monster))
		{
			debuffLimit = Mathf.Max(debuffLimit, oppositeMonster.SkillManager.GetDebuffStackCount(type));
		}

		return CurrentDebuffs[(int)type] < debuffLimit;
	}

	/// <summary>
	/// Dead monsters and debuffs already at their cap are ignored, so no stats change, text or
	/// event happens then.
	/// </summary>
	public void AddDebuff(DebuffType type)
	{
		if (monster.IsDead() || !CanApplyDebuff(type))
			return;

		CurrentDebuffs[(int) type]++;

		monster.CalculateCurrentStats();
		
		// Add damage number
		GameObject damageTextObject = Instantiate(Prefabs.Instance.DamageNormal);
		DamageNumber number = damageTextObject.GetComponent<DamageNumber>();
		number.InitText(GetDebuffName(type), -monster.Direction,	GetDebuffColor(type), false);
		damageTextObject.transform.position = monster.transform.position + new Vector3(0, 16, -50);

		if (type == DebuffType.Chill)
		{
			// Chill also drains mana once per application: 20% of MaxMana, rounded, so MaxMana 55
			// loses 11.
			monster.ModifyMana(-Mathf.RoundToInt(0.2f * monster.MaxMana), true);
		}

		if (OnDebuffAdded != null)
		{
			OnDebuffAdded(type);
		}
	}

	/// <summary>
	/// Clears the flag, recalculates stats and raises OnBuffRemoved even if the buff was not
	/// active.
	/// </summary>
	public void RemoveBuff(BuffType type)
	{
		CurrentBuffs[(int)type] = false;

		monster.CalculateCurrentStats();
		
		if (OnBuffRemoved != null)
		{
			OnBuffRemoved(type);
		}
	}

	public void RemoveDebuff(DebuffType type)
	{
		if (!HasDebuff(type))
			return;
		
		// Removes one stack only; a three-stack debuff needs three calls to clear.
		CurrentDebuffs[(int) type]--;

		monster.CalculateCurrentStats();

		if (OnDebuffRemoved != null)
		{
			OnDebuffRemoved(type);
		}
	}

	/// <summary>
	/// Unlike CombatStart this also clears special buffs and recalculates stats, but it raises no
	/// removal events.
	/// </summary>
	public void RemoveAllBuffs()
	{
		for (int i = 0; i < BuffTypeCount; i++)
		{
			CurrentBuffs[i] = false;
		}

		for (int i = 0; i < DebuffTypeCount; i++)
		{
			CurrentDebuffs[i] = 0;
		}
		SpecialBuffs.Clear();

		monster.CalculateCurrentStats();
	}

	public bool HasBuff(BuffType type)
	{
		return CurrentBuffs[(int)type];
	}

	public bool HasDebuff(DebuffType type)
	{
		return CurrentDebuffs[(int) type] > 0;
	}

	public int GetDebuffStackCount(DebuffType type)
	{
		return CurrentDebuffs[(int) type];
	}

	/// <summary>
	/// Sums stacks, so two Poison stacks plus one Burn count as 3.
	/// </summary>
	public int GetTotalDebuffCount()
	{
		int count = 0;
		for (int i = 0; i < DebuffTypeCount; i++)
		{
			count += CurrentDebuffs[i];
		}

		return count;
	}

	public int BuffCount
	{
		get
		{
			var count = 0;
			for (int i = 0; i < BuffTypeCount; i++)
			{
				if (HasBuff((BuffType)i))
				{
					count++;
				}
			}

			return count;
		}
	}
	
	public bool HasAnyBuffs()
	{
		for (int i = 0; i < BuffTypeCount; i++)
		{
			if (HasBuff((BuffType) i))
				return true;
		}
		
		return false;
	}
	
	public bool HasAnyDebuffs()
	{
		for (int i = 0; i < DebuffTypeCount; i++)
		{
			if (HasDebuff((DebuffType) i))
				return true;
		}

		return false;
	}


	/// <summary>
	/// Might only boosts physical and Sorcery only magical damage; Weakness applies once whatever
	/// its stack count. Example: physical with Might and Weakness gives 1.2 × 0.75 = 0.9.
	/// </summary>
	public float GetAttackDamageMultiplier(EDamageType damageType)
	{
		float result = 1.0f;

		if (damageType == EDamageType.Physical && HasBuff(BuffType.Might))
		{
			result *= 1.2f;
		} else if (damageType == EDamageType.Magical && HasBuff(BuffType.Sorcery))
		{
			result *= 1.2f;
		}

		if (HasDebuff(DebuffType.Weakness))
		{
			result *= 0.75f;
		}

		return result;
	}

	public float GetDamageReductionMultiplier()
	{
		if (HasBuff(BuffType.Barrier))
		{
			return 0.75f;
		}

		return 1.0f;
	}

	/// <summary>
	/// Agility and SpellShield each give a 33% dodge only against their own damage type; any other
	/// case never dodges.
	/// </summary>
	public bool TryDodging(EDamageType damageType)
	{
		if (damageType == EDamageType.Physical && HasBuff(BuffType.Agility))
		{
			return Random.value < 0.33f;
		}

		if (damageType == EDamageType.Magical && HasBuff(BuffType.SpellShield))
		{
			return Random.value < 0.33f;
		}

		return false;
	}

	public float GetManaMultiplier()
	{
		if (HasBuff(BuffType.Channel))
		{
			return 0.8f;
		}

		return 1.0f;
	}

	/// <summary>
	/// Glory adds flat crit bonuses, while Chill and ArmorBreak scale multipliers once regardless
	/// of stacks. The adjusted stats are assigned back to the monster before each special buff's
	/// own CalculateCurrentStats runs against it.
	/// </summary>
	public void CalculateCurrentStats()
	{
		MonsterStats stats = monster.CurrentStats;
		
		if (HasBuff(BuffType.Glory))
		{
			stats.critChance += 0.1f;
			stats.critDamage += 0.2f;
		}
		
		if (HasDebuff(DebuffType.Chill))
		{
			stats.manaRegenerationMulti *= 0.75f;
		}

		if (HasDebuff(DebuffType.ArmorBreak))
		{
			stats.defenseMulti *= 0.5f;
		}

		monster.CurrentStats = stats;
		
		foreach (var specialBuff in SpecialBuffs)
		{
			specialBuff.CalculateCurrentStats(monster);
		}
	}

	/// <summary>
	/// Sidekick appends a 50% hit 0.5 seconds after the last queued hit, so DamageQueue must not be
	/// empty. Example: last hit at 1.0 puts the extra hit at 1.5 and its visual at 1.3.
	/// </summary>
	public void OnActionDamageStarted(ActionDamage action, bool isPreview)
	{
		if (HasBuff(BuffType.Sidekick))
		{
			Monster target = null;

			if (action.Action.Target is Monster)
			{
				target = (Monster) action.Action.Target;
			}
			else
			{
				MonsterList monsterList = (MonsterList) action.Action.Target;
				foreach (var listMonster in monsterList.Monsters)
				{
					// For a group target the extra hit goes to the monster with the most current
					// health; on a tie the earlier one is kept.
					if (target == null || listMonster.CurrentHealth > target.CurrentHealth)
					{
						target = listMonster;
					}
				}
			}

			action.AddDamageToQueue(target, 0.5f, action.DamageQueue[action.DamageQueue.Count - 1].hitTime + 0.5f);
			if (action.gameObject.scene.name != null)
			{
				action.Action.Duration += 0.5f;
			}

			// Previews still get the extra damage entry but no visual timer.
			if (!isPreview)
			{
				Timer.StartTimer(gameObject, action.DamageQueue[action.DamageQueue.Count - 1].hitTime - 0.2f, SidekickProcEffect, target);
			}
		}
	}

	public void SidekickProcEffect(Monster target)
	{
		var anim = new GameObject();
		var sprite = anim.AddComponent<tk2dSprite>();
		sprite.color = Color.gray;
		var spriteAnimator = anim.AddComponent<tk2dSpriteAnimator>();
		spriteAnimator.Library = Prefabs.Instance.SidekickProcAnimation.GetComponent<tk2dSpriteAnimation>();
		spriteAnimator.Play();

		// Mirrors the sprite for a target facing direction 1, then slides it over 0.3 seconds from
		// 30 units in front of and above the target to 10 units behind and below.
		if (target.Direction == 1)
		{
			anim.transform.localScale = new Vector3(-1, 1, 1);
		}

		Vector3 from = target.transform.position + new Vector3(30 * target.Direction, 30, -4);
		Vector3 to = target.transform.position + new Vector3(-10 * target.Direction, -10, -4);
		anim.transform.position = from;
		PositionTween.StartTween(anim, from, to, 0.3f, PositionTween.Type.Decelerated, 0f);
		anim.AddComponent<AnimationAutoDestroyer>();
	}

	/// <summary>
	/// Shock adds a 50% hit on this monster 0.5 seconds after the action's last queued hit,
	/// whatever its stack count; DamageQueue must not be empty.
	/// </summary>
	public void OnTargetedByActionDamage(ActionDamage action)
	{
		if (HasDebuff(DebuffType.Shock))
		{
			action.AddDamageToQueue(monster, 0.5f, action.DamageQueue[action.DamageQueue.Count - 1].hitTime + 0.5f);
		}
	}

	/// <summary>
	/// Only registers callbacks; the monster runs them later. Poison registers once per stack, so
	/// three stacks mean three separate 10% hits.
	/// </summary>
	public void TriggerUpkeepEffects()
	{
		if (HasBuff(BuffType.Regeneration))
		{
			monster.AddUpkeepTrigger(RegenerateMonster);
		}

		for (int i = 0; i < GetDebuffStackCount(DebuffType.Poison); i++)
		{
			monster.AddUpkeepTrigger(TriggerPoison);
		}

		if (HasDebuff(DebuffType.Burn))
		{
			monster.AddUpkeepTrigger(TriggerBurn);
		}
	}

	/// <summary>
	/// Uses the monster passed in, which hides the field of the same name. Example: MaxHealth 200
	/// with a heal multiplier of 1 heals 40.
	/// </summary>
	public void RegenerateMonster(Monster monster)
	{
		monster.Heal(Mathf.RoundToInt(monster.MaxHealth * 0.2f * monster.CurrentStats.healMultiplicator));
		monster.UpkeepTriggerDelay = 0.5f;
	}

	/// <summary>
	/// Plays the effect now and deals damage half a second later through TriggerPoisonDamage, which
	/// hits this manager's own monster field rather than the parameter.
	/// </summary>
	public void TriggerPoison(Monster monster)
	{
		GameObject AbilityEffectObject = Instantiate(Prefabs.Instance.PoisonProcEffect);
		AbilityEffectObject.transform.position = monster.transform.position + new Vector3(0, 0, -3.0f);
		AbilityEffectObject.AddComponent<ParticleAutoDestroyer>();
		monster.UpkeepTriggerDelay = 1f;

		Timer.StartTimer(monster.gameObject, 0.5f, TriggerPoisonDamage);
	}

	public void TriggerBurn(Monster monster)
	{
		AnimElement.PlayAnimElement(Prefabs.Instance.BurnProcEffect, monster.transform.position + new Vector3(0, 0, -3));
		monster.UpkeepTriggerDelay = 1.0f;
		Timer.StartTimer(monster.gameObject, 0.5f, TriggerBurnDamage);
	}

	/// <summary>
	/// Example: MaxHealth 250 with a poison multiplier of 1 gives a 25-point hit. A kill lengthens
	/// the upkeep delay to 1.5 seconds.
	/// </summary>
	public void TriggerPoisonDamage()
	{
		float hitAmount = monster.MaxHealth * 0.1f * monster.CurrentStats.poisonMultiplicator;

		monster.Hit(Mathf.RoundToInt(hitAmount), false, EElement.Neutral, 0.4f, false);
		monster.CheckDeath();

		if (monster.IsDead())
		{
			monster.UpkeepTriggerDelay = 1.5f;
		}
	}

	public void TriggerBurnDamage()
	{
		// Burn uses the higher of attack and magic. Player monsters take half; enemies are scaled
		// from 1× to 3× by level over 50, clamped by Lerp, and tripled in champion encounters.
		// Example: attack 40 at level 25 gives 80, or 240 for a champion.
		int hitAmount = Mathf.Max(monster.CurrentStats.attack, monster.CurrentStats.magic);

		if (monster.BelongsToPlayer)
		{
			hitAmount = Mathf.RoundToInt(hitAmount * 0.5f);
		}
		else
		{
			hitAmount = Mathf.RoundToInt(hitAmount *
			                    Mathf.Lerp(1f, 3f, monster.Level / 50f));

			if (CombatController.Instance.CurrentEncounter.IsChampion)
			{
				hitAmount *= 3;
			}
		}
		

		monster.Hit(hitAmount, false, EElement.Neutral, 0.4f, false);

		// Opposing monsters' SkillManagers are told of the final burn amount before the death
		// check.
		foreach (var oppositeMonster in CombatController.Instance.GetOppositeMonsters(monster))
		{
			oppositeMonster.SkillManager.OnTriggerBurnDamage(monster, hitAmount);
		}
		
		monster.CheckDeath();
		if (monster.IsDead())
		{
			monster.UpkeepTriggerDelay = 1.5f;
		}
	}


	/// <summary>
	/// Static lookups for UI; the default branches cover values outside the enums, returning gray,
	/// an empty string or a fallback icon.
	/// </summary>
	public static Color GetDebuffColor(DebuffType type)
	{
		switch (type)
		{
			case DebuffType.Shock:
				return new Color(0.5f, 0.45f, 0.05f);
			case DebuffType.Burn:
				return new Color(0.45f, 0.12f, 0.05f);
			case DebuffType.Poison:
				return new Color(0.2f, 0.4f, 0.05f);
			case DebuffType.Chill:
				return new Color(0.25f, 0.45f,0.5f);
			case DebuffType.Weakness:
				return new Color(0.2f, 0.1f, 0.5f);
			case DebuffType.ArmorBreak:
				return new Color(0.4f, 0.35f, 0.35f);
			default:
				return Color.gray;
		}
	}
	
	public static string GetDebuffName(DebuffType type)
	{
		switch (type)
		{
			case DebuffType.Shock:
				return "shock";
			case DebuffType.Burn:
				return "burn";
			case DebuffType.Poison:
				return "poison";
			case DebuffType.Chill:
				return "chill";
			case DebuffType.Weakness:
				return "weakness";
			case DebuffType.ArmorBreak:
				return "armor break";
			default:
				return string.Empty;
		}
	}
	
	public static string GetDebuffDescription(DebuffType type)
	{
		switch (type)
		{
			case DebuffType.Shock:
				return "When attacking a shocked monster, deal an additional 50% damage hit";
			case DebuffType.Poison:
				return "Monster loses 10% of its maximum health at the start of each turn";
			case DebuffType.Weakness:
				return "Monster Deals 25% less damage";
			case DebuffType.Chill:
				return "Monster loses 20% mana when applied. Mana regeneration reduced by 25%";
			case DebuffType.Burn:
				return "Monster receives damage based on own attack or magic value (whichever is higher) at the start of each turn";
			case DebuffType.ArmorBreak:
				return "Defense value is halved";
			default:
				return string.Empty;
		}
	}
	
	public static string GetBuffIcon(BuffType type)
	{
		switch (type)
		{
			case BuffType.Might:
				return "buff_might";
			case BuffType.Sorcery:
				return "buff_sorcery";
			case BuffType.Glory:
				return "buff_glory";
			case BuffType.Sidekick:
				return "buff_sidekick";
			case BuffType.Regeneration:
				return "buff_regeneration";
			case BuffType.Channel:
				return "buff_channel";
			case BuffType.Agility:
				return "buff_agility";
			case BuffType.SpellShield:
				return "buff_spellshield";
			case BuffType.Barrier:
				return "buff_barrier";
			default:
				return "buff_might";
		}
	}
	
	public static string GetDebuffIcon(DebuffType type)
	{
		switch (type)
		{
			case DebuffType.Burn:
				return "debuff_burn";
			case DebuffType.Chill:
				return "debuff_chill";
			case DebuffType.Shock:
				return "debuff_shock";
			case DebuffType.Weakness:
				return "debuff_weakness";
			case DebuffType.Poison:
				return "debuff_poison";
			case DebuffType.ArmorBreak:
				return "debuff_armorBreak";
			default:
				return "debuff_weakness";
		}
	}
	
	public static string GetBuffName(BuffType type)
	{
		switch (type)
		{
			case BuffType.Might:
				return "might";
			case BuffType.Sorcery:
				return "sorcery";
			case BuffType.Glory:
				return "glory";
			case BuffType.Sidekick:
				return "sidekick";
			case BuffType.Regeneration:
				return "regeneration";
			case BuffType.Channel:
				return "channel";
			case BuffType.Agility:
				return "agility";
			case BuffType.SpellShield:
				return "spellshield";
			case BuffType.Barrier:
				return "barrier";
			default:
				return string.Empty;
		}
	}
	
	public static string GetBuffDescription(BuffType type)
	{
		switch (type)
		{
			case BuffType.Might:
				return "Physical skills deal 20% more damage";
			case BuffType.Sorcery:
				return "Magical skills deal 20% more damage";
			case BuffType.Glory:
				return "Increases critical chance by 10% and critical damage by 20%";
			case BuffType.Sidekick:
				return "Each attack triggers an additional 50% damage hit.";
			case BuffType.Regeneration:
				return "Regenerates 20% of maximum health at the start of the turn";
			case BuffType.Channel:
				return "Active skills require 20% less mana";
			case BuffType.Agility:
				return "33% chance to dodge physical hits";
			case BuffType.SpellShield:
				return "33% chance to dodge magical hits";
			case BuffType.Barrier:
				return "Receive 25% less damage";
			default:
				return string.Empty;
		}
	}
}
