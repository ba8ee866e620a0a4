/*
 * A castable action that holds a mana cost, target type, run Duration and a ParentAction link,
 * which chains lower levels of the same action. Level, name and icon come from walking
 * ParentAction up to the root. GetCastableAction walks up to a cheaper level when mana is short.
 * StartAction stores the caster and target. Update then advances Timer until Duration is reached,
 * and FinishAction runs death checks on the target or targets, reports completion to the caster's
 * state manager and destroys the action's GameObject. Tooltips are built from effect components on
 * the same object unless Tooltip is set.
 */
using System;
using UnityEngine;

public class BaseAction : BaseSkill
{
    public int Mana;
    public ETargetType TargetType;
    public float Duration;
    public bool IsDefaultAction;
    public BaseAction ParentAction;
    public String Tooltip = String.Empty;

    public ITargetable Target { get; set; }
    public Monster Caster { get; set; }
    public float Timer { get; protected set; }

    /// <summary>
    /// The recursion tries every pair of ancestors from both chains, so the result is true exactly
    /// when the two chains reach a common action, which includes two levels that share a parent.
    /// </summary>
    public bool IsSameActionLine(BaseAction otherAction)
    {
        if (otherAction == this)
            return true;

        if (ParentAction != null && ParentAction.IsSameActionLine(otherAction))
            return true;

        if (otherAction.ParentAction != null && IsSameActionLine(otherAction.ParentAction))
            return true;

        return false;
    }

    public override string GetName()
    {
        if (ParentAction != null)
            return ParentAction.GetName();

        return base.GetName();
    }

    public string GetFullName()
    {
        if (ParentAction != null)
            return GetName() + " Lvl " + GetActionLevel();

        return GetName();
    }

    public override string GetIcon()
    {
        if (ParentAction != null)
            return ParentAction.GetIcon();

        return base.GetIcon();
    }

    /// <summary>
    /// The root counts as level 1, its child as 2, and so on.
    /// </summary>
    public int GetActionLevel()
    {
        if (ParentAction != null)
            return ParentAction.GetActionLevel() + 1;

        return 1;
    }

    public override string GetIconInfo()
    {
        // Default actions show no level number on their icon.
        if (IsDefaultAction)
            return string.Empty;

        return GetActionLevel().ToString();
    }

    /// <summary>
    /// With 30 mana, a level 3 costing 50 and a level 2 costing 25, level 2 is returned. The root
    /// is returned even when it can't be afforded, so the result still needs a mana check.
    /// </summary>
    public BaseAction GetCastableAction(Monster monster)
    {
        if (monster.CurrentMana >= GetManaCost(monster))
            return this;

        if (ParentAction == null)
            return this;

        return ParentAction.GetCastableAction(monster);
    }

    /// <summary>
    /// A null or destroyed monster fails this test and gets the base cost. Otherwise the cast
    /// truncates: 15 × 1.5 = 22.5 gives 22.
    /// </summary>
    public int GetManaCost(Monster monster)
    {
        if (monster)
            return (int)(Mana * monster.BuffManager.GetManaMultiplier());

        return Mana;
    }

    public virtual void StartAction(Monster caster, ITargetable target)
    {
        this.Target = target;
        this.Caster = caster;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        Timer += Time.deltaTime;
        if (Timer >= Duration)
        {
            FinishAction();
        }
    }

    protected void FinishAction()
    {
        // A target that is not a Monster is cast to MonsterList, so targets must be one or the
        // other.
        if (Target is Monster)
            ((Monster)Target).CheckDeath();
        else
        {
            MonsterList monsterList = (MonsterList)Target;
            foreach (Monster monster in monsterList.Monsters)
            {
                monster.CheckDeath();
            }
        }

        Caster.StateManager.ActionFinished();

        UnityEngine.Object.Destroy(gameObject);
    }

    public override string GetInfoText()
    {
        // Shows the cost for the monster whose turn it is, with a cost of 0 shown as "-".
        int manaCost = GetManaCost(GameController.Instance.Combat.CurrentMonster);

        if (manaCost == 0)
            return "-";
        else
            return manaCost.ToString();
    }

    public override string GetTooltip(Monster monster)
    {
        // A non-empty Tooltip replaces the generated text. Otherwise the parts are joined in the
        // fixed order damage, revive, heal, shield, buff, debuff, remove-debuff.
        if (Tooltip != String.Empty)
            return Tooltip;

        string tooltip = string.Empty;

        ActionDamage actionDamage = GetComponent<ActionDamage>();
        if (actionDamage != null)
            tooltip += actionDamage.GetTooltip(this);

        ActionRevive actionRevive = GetComponent<ActionRevive>();
        if (actionRevive != null)
            tooltip += actionRevive.GetTooltip(this);

        ActionHeal actionHeal = GetComponent<ActionHeal>();
        if (actionHeal != null)
            tooltip += actionHeal.GetTooltip(this);

        ActionShield actionShield = GetComponent<ActionShield>();
        if (actionShield != null)
            tooltip += actionShield.GetTooltip(this);

        ActionBuff actionBuff = GetComponent<ActionBuff>();
        if (actionBuff != null)
            tooltip += actionBuff.GetTooltip(this);

        ActionDebuff actionDebuff = GetComponent<ActionDebuff>();
        if (actionDebuff != null)
            tooltip += actionDebuff.GetTooltip(this);

        ActionRemoveDebuff actionRemoveDebuff = GetComponent<ActionRemoveDebuff>();
        if (actionRemoveDebuff != null)
            tooltip += actionRemoveDebuff.GetTooltip(this);

        return tooltip;
    }
}
