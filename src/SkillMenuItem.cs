using UnityEngine;

/// <summary>
/// One passive skill row in the monster info popup: icon and name; a null skill hides the row.
/// </summary>
public class SkillMenuItem : MonoBehaviour
{
    public tk2dSprite Icon;
    public tk2dTextMesh Name;

    public void SetSkill(PassiveSkill skill)
    {
        gameObject.SetActive(skill != null);
        if (skill != null)
        {
            Icon.SetSprite(skill.GetIcon());
            Name.text = skill.GetName();
        }
    }
}
