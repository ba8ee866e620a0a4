using UnityEngine;

/// <summary>
/// Small party screen button of one reserve monster; an empty button is hidden and cannot be
/// chosen.
/// </summary>
public class MonsterButton : MonsterMenuItem
{
    public tk2dTextMesh Level;

    public override void SetMonster(Monster monster, bool animate)
    {
        base.SetMonster(monster, animate);
        gameObject.SetActive(monster != null);
        IsSelectable = monster != null;
        if (monster != null)
        {
            text.text = monster.Name;
            Level.text = "Lvl " + monster.Level;
        }
    }
}
