/*
 * Combat item whose tooltip is its Description when one is set. Otherwise the tooltip is built
 * from the action components found on its EffectAction object.
 */
using UnityEngine;

public class CombatConsumable : BaseItem
{
    public GameObject EffectAction;
    public string Description;
    public string Icon = "icon_potion";

    public virtual void Use(Monster target)
    {
    }

    public override string GetIcon()
    {
        return this.Icon;
    }

    public override string GetItemType()
    {
        return "Consumable";
    }

    public override string GetTooltip()
    {
        // A non-empty Description is returned as it is. A null Description is also returned as
        // null, because only the empty string falls through.
        if (this.Description != string.Empty)
        {
            return this.Description;
        }

        string tooltip = string.Empty;
        ActionHeal actionHeal = this.EffectAction.GetComponent<ActionHeal>();
        ActionRevive actionRevive = this.EffectAction.GetComponent<ActionRevive>();
        // Revive, heal and remove-debuff texts are appended in that order, each given the same
        // BaseAction from EffectAction; if none of these components is present, the result is
        // empty.
        if (actionRevive != null)
        {
            tooltip += actionRevive.GetTooltip(this.EffectAction.GetComponent<BaseAction>());
        }
        if (actionHeal != null)
        {
            tooltip += actionHeal.GetTooltip(this.EffectAction.GetComponent<BaseAction>());
        }

        ActionRemoveDebuff actionRemoveDebuff = this.EffectAction.GetComponent<ActionRemoveDebuff>();
        if (actionRemoveDebuff != null)
        {
            tooltip += actionRemoveDebuff.GetTooltip(this.EffectAction.GetComponent<BaseAction>());
        }

        return tooltip;
    }
}
