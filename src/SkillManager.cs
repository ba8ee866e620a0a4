/*
 * Keeps a monster's active actions, the parent actions they replaced and its passives, and tracks
 * skill points spent on SkillTree entries. It forwards each game event to every passive in list
 * order, and saves and restores learned skills. Awake fills the lists from BaseSkills, so other
 * methods assume it has run. Passives are saved as skill ID plus occurrence index, so a passive
 * that appears in several tree slots restores to the right slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillManager : MonoBehaviour
{
	public List<GameObject> BaseSkills;
	public List<GameObject> AISkills;
	public List<GameObject> ChampionSkills;

	public List<BaseAction> Actions { get; protected set; }
	public List<BaseAction> ParentActions { get; protected set; }
	public List<PassiveSkill> Passives { get; protected set; }
	/// <summary>
	/// When set, CalculateBaseStats applies this passive in addition to the learned ones.
	/// PassiveImproveStat sets and clears it to measure a tooltip value.
	/// </summary>
	public PassiveSkill TooltipPassive { get; set; }
	public SkillTree[] SkillTrees { get; protected set; }
	public int SkillPoints { get; set; }

	protected Monster monster;
	/// <summary>
	/// Scratch map from passive ID to the number of tree entries with that ID that SaveGame has
	/// passed so far; it is rebuilt on each save.
	/// </summary>
	protected Dictionary<int, int> passiveOccurances = new Dictionary<int, int>();

	void Awake()
	{
		Passives = new List<PassiveSkill>();
		Actions = new List<BaseAction>();
		ParentActions = new List<BaseAction>();

		monster = GetComponent<Monster>();

		// Starting budget: LearnSkill spends one point per skill, and ResetSkills and failed
		// savegame restores give points back.
		SkillPoints = 12;

		SkillTrees = gameObject.GetComponents<SkillTree>();

		foreach(var baseSkillObj in BaseSkills)
		{
			var baseSkill = baseSkillObj.GetComponent<BaseSkill>();
			if (baseSkill is PassiveSkill)
				Passives.Add(baseSkill as PassiveSkill);
			else
				Actions.Add(baseSkill as BaseAction);
		}
	}

	/// <summary>
	/// Refunds one point for each learned entry in every tree and tier, then clears both action
	/// lists. It keeps only passives whose object is in BaseSkills, dropping null entries. Base
	/// actions are not put back into Actions by this method.
	/// </summary>
	public void ResetSkills()
	{
		foreach (var tree in SkillTrees)
		{
			for (int i = 0; i < SkillTree.TierCount; i++)
				foreach (var entry in tree.GetSkillsByTier(i))
				{
					if (entry.Learned)
					{
						entry.Learned = false;
						SkillPoints++;
					}
				}
		}
		Actions.Clear();
		ParentActions.Clear();
		// Iterates backwards so RemoveAt doesn't shift entries that haven't been checked yet.
		for (int i = Passives.Count - 1; i >= 0; i--)
		{
			if (Passives[i] == null || !BaseSkills.Contains(Passives[i].gameObject))
				Passives.RemoveAt(i);
		}
	}

	/// <summary>
	/// Adds every AI skill without spending points or checking duplicates, so a second call adds
	/// them again.
	/// </summary>
	public void LearnAISkills()
	{
		foreach (var aiSkillObj in AISkills)
		{
			var aiSkill = aiSkillObj.GetComponent<BaseSkill>();
			if (aiSkill is PassiveSkill)
				Passives.Add(aiSkill as PassiveSkill);
			else
				Actions.Add(aiSkill as BaseAction);
		}
	}

	/// <summary>
	/// Returns the first ChampionSkills object that carries a PassiveChampion, or null when none
	/// does.
	/// </summary>
	public PassiveChampion GetChampionPassive()
	{
		foreach(var skillObj in ChampionSkills)
		{
			var champPassive = skillObj.GetComponent<PassiveChampion>();
			if (champPassive != null)
				return champPassive;
		}
		return null;
	}

	public void LearnChampionSkills()
	{
		foreach(var skillObj in ChampionSkills)
		{
			var skill = skillObj.GetComponent<BaseSkill>();
			if (skill is PassiveSkill)
				Passives.Add(skill as PassiveSkill);
			else
				Actions.Add(skill as BaseAction);
		}
	}

	/// <summary>
	/// Only flags tier-0 entries whose skill is in BaseSkills as learned, and only when
	/// learnBaseActions is true. The lists and skill points are left untouched.
	/// </summary>
	public void InitSkills(bool learnBaseActions)
	{
		foreach(var skillTree in SkillTrees)
		{
			var tier0 = skillTree.GetSkillsByTier(0);
			foreach(var entry in tier0)
			{
				if (BaseSkills.Contains(entry.Skill.gameObject) && learnBaseActions)
				{
					entry.Learned = true;
				}
			}
		}
	}

	/// <summary>
	/// Finds the first child (an entry whose ParentAction is action) that the AI can currently
	/// afford, learned or not, and recurses from it. It returns the input when no child qualifies.
	/// For example, with 20 mana, a level-two skill costing 10 and a level-three skill costing 30,
	/// it returns the level-two skill.
	/// </summary>
	public BaseAction GetHighestUsableSkill(BaseAction action)
	{
		foreach (var tree in SkillTrees)
		{
			for (int i = 0; i < SkillTree.TierCount; i++)
			{
				foreach (var entry in tree.GetSkillsByTier(i))
				{
					var subAction = entry.Skill as BaseAction;
					if (subAction == null)
						continue;
					
					float mana = monster.AI.GetAvailableMana();
					if (subAction.ParentAction == action && subAction.GetManaCost(monster) <= mana)
						return GetHighestUsableSkill(subAction);
				}
			}
		}
		return action;
	}

	/// <summary>
	/// Follows the same parent-to-child chain, but only through learned entries and regardless of
	/// mana, so it returns the most upgraded learned version.
	/// </summary>
	public BaseAction GetHighestAvailableSkill(BaseAction action)
	{
		foreach (var tree in SkillTrees)
		{
			for (int i = 0; i < SkillTree.TierCount; i++)
			{
				foreach (var entry in tree.GetSkillsByTier(i))
				{
					if (!entry.Learned)
						continue;
					
					var subAction = entry.Skill as BaseAction;
					if (subAction == null)
						continue;
					
					if (subAction.ParentAction == action)
						return GetHighestAvailableSkill(subAction);
				}
			}
		}
		return action;
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Spends a point and marks the entry learned. Passives are appended. An upgrade whose parent
	/// is in Actions takes the parent's place; any other action is appended. Stats are recalculated
	/// at the end so stat passives take effect at once.
	/// </summary>
	public void LearnSkill(SkillTreeEntry skill)
	{
		skill.Learned = true;
		SkillPoints--;
		if (skill.Skill is PassiveSkill)
		{
			Passives.Add(skill.Skill as PassiveSkill);
		}
		else if (Actions.Contains(((BaseAction)skill.Skill).ParentAction))
		{
			// The index is taken before Remove so the upgrade lands in the parent's old slot. For
			// example, [A, B, P, C] becomes [A, B, U, C], and P moves to ParentActions.
			int index = Actions.IndexOf(((BaseAction)skill.Skill).ParentAction);
			ParentActions.Add(((BaseAction)skill.Skill).ParentAction);
			Actions.Remove(((BaseAction)skill.Skill).ParentAction);
			Actions.Insert(index, skill.Skill as BaseAction);
		}
		else
		{
			Actions.Add(skill.Skill as BaseAction);
		}
		monster.CalculateCurrentStats();
	}

	/// <summary>
	/// TooltipPassive is not applied here; it only takes part in CalculateBaseStats.
	/// </summary>
	public void CalculateCurrentStats()
	{
		foreach (var passive in Passives)
		{
			passive.OnCalculateStats(monster);
		}
	}

	public void CalculateBaseStats()
	{
		// The tooltip passive runs before the learned passives, so a learned copy of it is applied
		// a second time.
		if (TooltipPassive != null)
		{
			TooltipPassive.OnCalculateBaseStats(monster);
		}

		foreach (var passive in Passives)
		{
			passive.OnCalculateBaseStats(monster);
		}
	}

	/// <summary>
	/// The parameter hides the owner field, so passives receive the team member being calculated.
	/// </summary>
	public void CalculateTeamMonsterStats(Monster monster)
	{
		foreach (var passive in Passives)
		{
			passive.OnCalculateTeamMonsterStats(monster);
		}
	}

	public void CalculateCurrentStatsPostMultiplication()
	{
		foreach (var passive in Passives)
		{
			passive.OnCalculateStatsPostMultiplication(monster);
		}
	}

	public void OnActionStarted(BaseAction action)
	{
	}

	public void OnActionFinished()
	{
		
	}

	public void OnActionBuffStarted(ActionBuff action)
	{
		foreach(var passive in Passives)
		{
			passive.OnActionBuffStarted(action);
		}
	}
	
	public void OnActionDamageStarted(ActionDamage action)
	{
		foreach(var passive in Passives)
		{
			passive.OnActionDamageStarted(action);
		}
	}

	/// <summary>
	/// One damage variable passes through every passive in order, so each one sees the changes made
	/// before it.
	/// </summary>
	public void OnActionDamageHit(ActionDamage action, Monster target, ref float damage, bool isCritical)
	{
		foreach(var passive in Passives)
		{
			passive.OnActionDamageHit(action, target, ref damage, isCritical);
		}
	}

	public void OnAllyActionDamageHit(ActionDamage action, Monster target, ref float damage, bool isCritical)
	{
		foreach(var passive in Passives)
		{
			passive.OnAllyActionDamageHit(action, target, ref damage, isCritical);
		}
	}

	public void OnBeingHit(ActionDamage action, Monster attacker, ref float damage)
	{
		foreach(var passive in Passives)
		{
			passive.OnBeingHit(action, attacker, ref damage);
		}
	}

	public void OnActionHealStarted(ActionHeal action)
	{
		foreach(var passive in Passives)
		{
			passive.OnActionHealStarted(action);
		}
	}

	public void OnActionHealTarget(ActionHeal action, Monster target, ref float healAmount)
	{
		foreach(var passive in Passives)
		{
			passive.OnActionHealTarget(action, target, ref healAmount);
		}
	}

	public void OnHeal(Monster monster)
	{
		foreach(var passive in Passives)
		{
			passive.OnHeal(monster);
		}
	}

	/// <summary>
	/// The owner is passed as the receiving monster, and source is the shield's giver.
	/// </summary>
	public void OnReceiveShield(Monster source, int shieldAmount)
	{
		foreach(var passive in Passives)
		{
			passive.OnReceiveShield(monster, source, shieldAmount);
		}
	}

	public void OnActionShieldStarted(ActionShield action)
	{
		foreach(var passive in Passives)
		{
			passive.OnActionShieldStarted(action);
		}
	}

	/// <summary>
	/// The owner is passed as initiator, alongside the buffed target.
	/// </summary>
	public void OnApplyBuff(Monster target, BuffManager.BuffType buffType)
	{
		foreach(var passive in Passives)
		{
			passive.OnApplyBuff(monster, target, buffType);
		}
	}

	public void OnApplyDebuffToEnemy(BaseAction action, Monster target, BuffManager.DebuffType debuffType)
	{
		foreach(var passive in Passives)
		{
			passive.OnApplyDebuffToEnemy(action, target, debuffType);
		}
	}

	public void OnCombatStart()
	{
		foreach(var passive in Passives)
		{
			passive.OnCombatStart(monster);
		}
	}

	public void OnMonsterUpkeep()
	{
		foreach(var passive in Passives)
		{
			passive.OnMonsterUpkeep(monster);
		}
	}

	public void OnTriggerBurnDamage(Monster enemy, int damage)
	{
		foreach(var passive in Passives)
		{
			passive.OnTriggerBurnDamage(monster, enemy, damage);
		}
	}

	/// <summary>
	/// Starts at one stack and adds each passive's increase. One matching
	/// PassiveIncreaseDebuffStacks with the default of 2 gives 3; passives for other debuff types
	/// add 0.
	/// </summary>
	public int GetDebuffStackCount(BuffManager.DebuffType type)
	{
		int result = 1;
		foreach(var passive in Passives)
		{
			result += passive.GetDebuffStackCountIncrease(type);
		}
		return result;
	}

	/// <summary>
	/// Only the first PassiveElementModifier in the list decides the result. It gives true when its
	/// Element matches and its Modifier exceeds 1; later modifiers are never checked.
	/// </summary>
	public bool HasWeakness(EElement element)
	{
		foreach(var passive in Passives)
		{
			PassiveElementModifier specPassive = passive as PassiveElementModifier;
			if (specPassive != null)
				return specPassive.Element == element && specPassive.Modifier > 1.0f;
		}
		return false;
	}

	/// <summary>
	/// Writes skill points and the IDs of Actions and ParentActions. It then walks every tree, tier
	/// and entry, counting how often each passive ID has appeared. A learned passive is saved as
	/// (ID, occurrence index): if ID 7 sits in two slots and only the second is learned, the entry
	/// is (7, 1). The save data lists are appended to, not cleared.
	/// </summary>
	public void SaveGame(MonsterSaveGameData saveGameData)
	{
		saveGameData.SkillPoints = SkillPoints;
		foreach (var action in Actions)
		{
			saveGameData.Actions.Add(action.ID);
		}
		foreach (var action in ParentActions)
		{
			saveGameData.ParentActions.Add(action.ID);
		}
		// Cleared so counts left from an earlier save don't shift the occurrence indices.
		passiveOccurances.Clear();
		foreach(var skillTree in SkillTrees)
		{
			for(int i = 0; i < SkillTree.TierCount; i++)
			{
				var skills = skillTree.GetSkillsByTier(i);
				foreach(var skill in skills)
				{
					if (skill.Skill is PassiveSkill)
					{
						int nr = passiveOccurances.ContainsKey(skill.Skill.ID) ? passiveOccurances[skill.Skill.ID] : 0;
						if (skill.Learned)
						{
							PassiveSkillEntry entry;
							entry.OccurenceNr = nr;
							entry.SkillId = skill.Skill.ID;
							saveGameData.PassivesEntries.Add(entry);
						}

						if (nr == 0)
							passiveOccurances.Add(skill.Skill.ID, 1);
						else
							passiveOccurances[skill.Skill.ID]++;
					}
				}
			}
		}
	}

	/// <summary>
	/// Restores points, clears all three lists, then restores passives, actions and parent actions
	/// in that order. Each restore that finds no matching tree entry refunds a point instead.
	/// </summary>
	public void LoadGame(MonsterSaveGameData saveGameData)
	{
		SkillPoints = saveGameData.SkillPoints;
		Actions.Clear();
		ParentActions.Clear();
		Passives.Clear();

		foreach(var passive in saveGameData.PassivesEntries)
		{
			LearnPassiveFromSavegame(passive);
		}

		foreach (var actionId in saveGameData.Actions)
		{
			LearnActiveFromSavegame(Actions, GameController.Instance.WorldData.GetReferenceable<BaseAction>(actionId));
		}
		foreach (var actionId in saveGameData.ParentActions)
		{
			LearnActiveFromSavegame(ParentActions, GameController.Instance.WorldData.GetReferenceable<BaseAction>(actionId));
		}
	}

	/// <summary>
	/// Marks the first tree entry whose skill is the same object as action and adds action to the
	/// given list. If no entry matches, nothing is added and a skill point is refunded.
	/// </summary>
	protected void LearnActiveFromSavegame(List<BaseAction> list, BaseAction action)
	{
		foreach(var skillTree in SkillTrees)
		{
			for(int i = 0; i < SkillTree.TierCount; i++)
			{
				var skills = skillTree.GetSkillsByTier(i);
				foreach(var skill in skills)
				{
					if (skill.Skill == action)
					{
						skill.Learned = true;
						list.Add(action);
						return;
					}
				}
			}
		}
		SkillPoints++;
	}

	/// <summary>
	/// Counts entries with a matching ID in the same tree, tier and entry order SaveGame used, so
	/// the OccurenceNr-th match is the slot restored. The passive added is the WorldData instance
	/// for that ID. If no match is found, a point is refunded.
	/// </summary>
	protected void LearnPassiveFromSavegame(PassiveSkillEntry passive)
	{
		int index = 0;
		foreach(var skillTree in SkillTrees)
		{
			for(int i = 0; i < SkillTree.TierCount; i++)
			{
				var skills = skillTree.GetSkillsByTier(i);
				foreach(var skill in skills)
				{
					if (skill.Skill.ID == passive.SkillId)
					{
						if (index == passive.OccurenceNr)
						{
							skill.Learned = true;
							Passives.Add(GameController.Instance.WorldData.GetReferenceable<PassiveSkill>(passive.SkillId));
							return;
						}
						index++;
					}
				}
			}
		}
		SkillPoints++;
	}
}
