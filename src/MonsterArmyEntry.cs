/*
 * Level and experience kept for a monster after it joins the army.
 */
using System;

[Serializable]
public struct MonsterArmyEntry
{
    public int Level;
    public int Experience;
}
