using UnityEngine;

/// <summary>
/// Skill screen icon of a base skill (one the monster always has); the selection frame can point at
/// it.
/// </summary>
public class BaseSkillIcon : MonoBehaviour, ISelectionViewSelectable
{
    public tk2dSprite Icon;
    public tk2dTextMesh Name;

    public BaseSkill Skill { get; protected set; }

    public void SetSkill(BaseSkill skill)
    {
        Skill = skill;
        // Icons are pooled: a hidden one is shown again when it gets a skill.
        gameObject.SetActive(true);
        Icon.SetSprite(skill.GetIcon());
        Name.text = skill.GetName();
    }

    public tk2dBaseSprite GetBoundingSprite()
    {
        return Icon;
    }

    public Vector3 GetTargetPosition()
    {
        return transform.position;
    }
}
