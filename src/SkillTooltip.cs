/*
 * Shows the details of one skill in a panel that slides up from below when it first appears and
 * slides back down on Hide, and tells the shared buff info overlay which buffs or debuffs the
 * skill involves. Awake records the panel's resting position, which both tweens use, and isVisible
 * keeps repeated ShowTooltip calls from restarting the slide, so switching skills only replaces
 * the contents.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillTooltip : MonoBehaviour
{
    public tk2dSlicedSprite Root;
    public tk2dSprite Icon;
    public tk2dTextMesh Name;
    public tk2dTextMesh Description;
    public tk2dTextMesh SubTitle;

    private Vector3 originPos;
    private bool isVisible;

    protected List<BuffManager.DebuffType> debuffList = new List<BuffManager.DebuffType>();

    public void ShowTooltip(BaseSkill skill, Monster monster)
    {
        gameObject.SetActive(true);

        // Only a hidden panel slides in, starting one panel height below its resting position.
        if (!isVisible)
        {
            Vector3 startPos = originPos;
            startPos.y -= Root.dimensions.y;
            PositionTween.StartTween(gameObject, startPos, originPos, 0.1f, PositionTween.Type.Linear);
        }
        isVisible = true;

        Icon.SetSprite(skill.GetIcon());

        if (skill is BaseAction)
            this.Name.text = ((BaseAction)skill).GetFullName();
        else
            this.Name.text = skill.GetName();

        Description.text = skill.GetTooltip(monster);

        if (skill is PassiveSkill)
        {
            SubTitle.text = GameDefines.FormatTextAsInfo("Passive");
        }
        else
        {
            // Any skill that is not passive is expected to be a BaseAction; default actions show
            // no mana cost.
            BaseAction action = (BaseAction)skill;
            if (action.IsDefaultAction)
            {
                SubTitle.text = "Default Action";
            }
            else
            {
                int cost = action.GetManaCost(monster);
                SubTitle.text = "Mana: " + GameDefines.FormatTextAsInfo(cost.ToString());
            }
        }

        ActionBuff buff = skill.GetComponent<ActionBuff>();
        ActionDebuff debuff = skill.GetComponent<ActionDebuff>();
        // A PassiveDebuffChance carries a single debuff, so it is wrapped in the reused debuffList
        // before being handed to the overlay; the overlay is called once for each source found, in
        // this order.
        PassiveDebuffChance passiveDebuffChance = skill as PassiveDebuffChance;
        bool used = false;
        if (buff != null)
        {
            UIController.Instance.BuffInfoOverlay.SetInfoAvailable(buff.Buffs);
            used = true;
        }
        if (debuff != null)
        {
            UIController.Instance.BuffInfoOverlay.SetInfoAvailable(debuff.Debuffs);
            used = true;
        }
        if (passiveDebuffChance != null)
        {
            debuffList.Clear();
            debuffList.Add(passiveDebuffChance.Debuff);
            UIController.Instance.BuffInfoOverlay.SetInfoAvailable(debuffList);
            used = true;
        }

        // With no buff or debuff source the overlay is switched off.
        if (!used)
        {
            UIController.Instance.BuffInfoOverlay.SetUnavailable();
        }
    }

    public void Hide()
    {
        // Hiding an already hidden panel does nothing, so the overlay is only cleared on an actual
        // slide out.
        if (isVisible)
        {
            Vector3 endPos = originPos;
            endPos.y -= Root.dimensions.y;

            PositionTween.StartTween(gameObject, originPos, endPos, 0.1f, PositionTween.Type.Linear);

            isVisible = false;
            UIController.Instance.BuffInfoOverlay.SetUnavailable();
        }
    }

    private void Awake()
    {
        originPos = this.transform.localPosition;
    }

    private void Start()
    {
        // The tooltip starts hidden until the first ShowTooltip activates it.
        gameObject.SetActive(false);
    }
}
