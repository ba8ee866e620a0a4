using UnityEngine;

/// <summary>
/// Party screen card of one active monster: name, level, health and mana; it is its own menu item.
/// </summary>
public class MonsterSummary : MonsterMenuItem
{
    public GameObject Root;
    public tk2dTextMesh Level;
    public tk2dTextMesh Health;
    public tk2dTextMesh Mana;

    public MenuListItem MenuItem
    {
        get { return this; }
    }

    public override void SetMonster(Monster monster, bool animate)
    {
        base.SetMonster(monster, animate);
        gameObject.SetActive(true);
        // An empty slot keeps only the card itself.
        Root.SetActive(monster != null);
        if (monster != null)
        {
            text.text = monster.Name;
            Level.text = "Lvl " + monster.Level;
            // Every combat starts at full health and mana, so outside one only the maximum counts.
            Health.text = "HP " + monster.MaxHealth;
            Mana.text = "MP " + monster.MaxMana;
        }
        else
        {
            text.text = string.Empty;
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
