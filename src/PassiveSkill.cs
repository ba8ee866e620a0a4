/*
 * Provides empty virtual hooks that SkillManager calls on every passive in its list, so a subclass
 * overrides only the events it reacts to. Hooks that take damage or heal amounts by ref let
 * passives change the value in place, and each passive sees what earlier ones left. Description
 * also serves as the default tooltip.
 */
using UnityEngine;

public class PassiveSkill : BaseSkill
{
	[TextArea(2, 5)] public string Description;

	// Use this for initialization
	protected void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public virtual void OnCalculateStats(Monster monster)
	{
	}

	public virtual void OnCalculateBaseStats(Monster monster)
	{
	}

	public virtual void OnCalculateStatsPostMultiplication(Monster monster)
	{
	}

	public virtual void OnActionBuffStarted(ActionBuff action)
	{
	}

	public virtual void OnActionDamageStarted(ActionDamage action)
	{
	}

	/// <summary>
	/// damage is shared by ref across all passives in list order, so a change here reaches later
	/// passives and the caller.
	/// </summary>
	public virtual void OnActionDamageHit(ActionDamage action, Monster target, ref float damage, bool isCritical)
	{
	}

	public virtual void OnAllyActionDamageHit(ActionDamage action, Monster target, ref float damage, bool isCritical)
	{
	}

	public virtual void OnBeingHit(ActionDamage action, Monster attacker, ref float damage)
	{
	}

	public virtual void OnActionHealStarted(ActionHeal action)
	{
	}

	public virtual void OnActionHealTarget(ActionHeal action, Monster target, ref float healAmount)
	{
	}

	public virtual void OnHeal(Monster monster)
	{
	}

	public virtual void OnReceiveShield(Monster monster, Monster source, int shieldAmount)
	{
	}

	public virtual void OnActionShieldStarted(ActionShield action)
	{
	}

	public virtual void OnApplyBuff(Monster initiator, Monster target, BuffManager.BuffType buffType)
	{
	}

	public virtual void OnApplyDebuffToEnemy(BaseAction action, Monster target, BuffManager.DebuffType debuffType)
	{
	}

	/// <summary>
	/// Receives the team member being calculated, which need not be the passive's owner.
	/// </summary>
	public virtual void OnCalculateTeamMonsterStats(Monster monster)
	{
	}

	public virtual void OnCombatStart(Monster monster)
	{
	}

	public virtual void OnMonsterUpkeep(Monster monster)
	{
	}

	public virtual void OnTriggerBurnDamage(Monster monster, Monster enemy, int damage)
	{
	}

	/// <summary>
	/// SkillManager sums these increases on top of a base stack count of one.
	/// </summary>
	public virtual int GetDebuffStackCountIncrease(BuffManager.DebuffType type)
	{
		return 0;
	}

	public override string GetTooltip(Monster monster)
	{
		// A "{" in Description starts highlighted text and a "}" returns to normal colour. Every
		// "Aura:" label gets the aura colour.
		string result = Description.Replace("{", GameDefines.ColorCodeTextHighlight).Replace("}", GameDefines.ColorCodeNormal);
		result = result.Replace("Aura:", GameDefines.ColorCodeAura+"Aura:"+GameDefines.ColorCodeNormal);
		return result;
	}
	public bool IsPreview(BaseAction action)
	{
		// An action object that belongs to no loaded scene reports a null scene name. Hooks treat
		// that as a preview and skip side effects such as heals, shields and timers.
		return action.gameObject.scene.name == null;
	}
}
