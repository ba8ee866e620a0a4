using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A menu item standing for one party slot (active or reserve); base of MonsterSummary and
/// MonsterButton.
/// </summary>
public class MonsterMenuItem : MenuListItem
{
    public Color PreselectedColor = GameDefines.ColorInfo;

    protected bool isPreselected;
    protected bool isReserveSlot;
    protected int slotIndex = -1;

    public Monster Monster { get; protected set; }

    public Monster GetMonster()
    {
        return Monster;
    }

    // animate is true when the player swapped monsters: the new monster is then also written into
    // this item's party slot. Otherwise the slot is learnt from where the monster sits in the party.
    public virtual void SetMonster(Monster monster, bool animate)
    {
        if (animate)
        {
            WriteToPartySlot(monster);
        }
        else if (monster != null)
        {
            FindPartySlot(monster);
        }
        Monster = monster;
    }

    public void SetPreselected(bool preselected)
    {
        isPreselected = preselected;
        UpdateColor();
    }

    protected override void UpdateColor()
    {
        base.UpdateColor();
        if (isPreselected)
        {
            UpdateColorForElement(background, PreselectedColor);
        }
    }

    protected void FindPartySlot(Monster monster)
    {
        MonsterManager party = PlayerController.Instance.Monsters;
        int index = party.Active.IndexOf(monster);
        if (index >= 0)
        {
            isReserveSlot = false;
            slotIndex = index;
            return;
        }
        index = party.Inactive.IndexOf(monster);
        if (index >= 0)
        {
            isReserveSlot = true;
            slotIndex = index;
        }
    }

    protected void WriteToPartySlot(Monster monster)
    {
        MonsterManager party = PlayerController.Instance.Monsters;
        List<Monster> list = isReserveSlot ? party.Inactive : party.Active;
        if (slotIndex >= 0 && slotIndex < list.Count)
        {
            list[slotIndex] = monster;
        }
    }
}
