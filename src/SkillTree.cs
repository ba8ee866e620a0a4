/*
 * Holds one skill tree's five tiers. Awake builds them from inspector GameObject lists into
 * SkillTreeEntry lists, each carrying a skill and its Learned flag. Tiers are addressed 0 to 4
 * through GetSkillsByTier. Prerequisite checks relate entries through BaseAction.ParentAction
 * links within a tier and to the next tier.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillTree : MonoBehaviour
{
	public List<GameObject> Tier1Skills;
	public List<GameObject> Tier2Skills;
	public List<GameObject> Tier3Skills;
	public List<GameObject> Tier4Skills;
	public List<GameObject> Tier5Skills;
	/// <summary>
	/// SkillManager uses this as the loop bound for tiers, and GetSkillsByTier maps exactly these
	/// indices 0 to 4.
	/// </summary>
	public static int TierCount = 5;

	protected List<SkillTreeEntry> Tier1SkillEntries;
	protected List<SkillTreeEntry> Tier2SkillEntries;
	protected List<SkillTreeEntry> Tier3SkillEntries;
	protected List<SkillTreeEntry> Tier4SkillEntries;
	protected List<SkillTreeEntry> Tier5SkillEntries;

	void Awake()
	{
		SetupSkillEntries(out Tier1SkillEntries, Tier1Skills);
		SetupSkillEntries(out Tier2SkillEntries, Tier2Skills);
		SetupSkillEntries(out Tier3SkillEntries, Tier3Skills);
		SetupSkillEntries(out Tier4SkillEntries, Tier4Skills);
		SetupSkillEntries(out Tier5SkillEntries, Tier5Skills);
	}

	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

	/// <summary>
	/// Objects without a BaseSkill component are skipped, so entry positions can differ from
	/// positions in the inspector list.
	/// </summary>
	protected void SetupSkillEntries(out List<SkillTreeEntry> skillEntries, List<GameObject> skills)
	{
		skillEntries = new List<SkillTreeEntry>();
		foreach(var skillObject in skills)
		{
			var skill = skillObject.GetComponent<BaseSkill>();
			if (skill != null)
			{
				var entry = new SkillTreeEntry();
				entry.Skill = skill;
				skillEntries.Add(entry);
			}
		}
	}

	/// <summary>
	/// Any index outside 0 to 4 returns the first tier. For example, asking for tier 5 from the
	/// last tier's prerequisite check yields tier 0's list.
	/// </summary>
	public List<SkillTreeEntry> GetSkillsByTier(int tier)
	{
		switch(tier)
		{
			case 0: return Tier1SkillEntries;
			case 1: return Tier2SkillEntries;
			case 2: return Tier3SkillEntries;
			case 3: return Tier4SkillEntries;
			case 4: return Tier5SkillEntries;
		}
		return Tier1SkillEntries;
	}

	/// <summary>
	/// For an upgrade with a ParentAction, the result is true only if that parent is a learned
	/// entry in the given tier. Otherwise it is true if the tier's first entry is learned, or if
	/// any learned action in the tier has a child in the next tier. The tier must be non-empty for
	/// the first-entry check.
	/// </summary>
	public bool HasPrerequisiteSkill(BaseSkill skill, int tier)
	{
		var list = GetSkillsByTier(tier);
		var action = skill as BaseAction;
		if (action != null && action.ParentAction != null)
		{
			foreach(var entry in list)
			{
				var entryAction = entry.Skill as BaseAction;
				if (entryAction == null)
					continue;

				if (entryAction == action.ParentAction && entry.Learned)
					return true;
			}
			return false;
		}
		if (list[0].Learned)
			return true;
		var nextList = GetSkillsByTier(tier+1);
		foreach(var entry in list)
		{
			var entryAction = entry.Skill as BaseAction;
			if (entryAction == null)
				continue;
			foreach(var nextEntry in nextList)
			{
				var nextEntryAction = nextEntry.Skill as BaseAction;
				if (nextEntryAction == null)
					continue;
				
				if (entryAction == nextEntryAction.ParentAction && entry.Learned)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true when the given tier holds an action whose ParentAction is skill; non-action
	/// skills always give false.
	/// </summary>
	public bool HasNextLevelSkill(BaseSkill skill, int tier)
	{
		var action = skill as BaseAction;
		if (action == null)
			return false;

		var list = GetSkillsByTier(tier);
		foreach(var entry in list)
		{
			var entryAction = entry.Skill as BaseAction;
			if (entryAction == null)
				continue;
			if (entryAction.ParentAction == action)
				return true;
		}
		return false;
	}
}
