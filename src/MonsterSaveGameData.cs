/*
 * Serializable snapshot of one monster for a save file: identity, level, experience, equipped
 * items, skill points and lists of actions, passives and recent meals. Every list starts empty on
 * a new instance.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MonsterSaveGameData
{
    public int ID;
    public String Name;
    public int Level;
    public int CurrentExp;
    public Equipment Weapon;
    public Equipment Accessorie1;
    public Equipment Accessorie2;
    public Equipment Accessorie3;
    public int SkillPoints;
    public List<int> Actions = new List<int>();
    public List<int> ParentActions = new List<int>();
    public List<int> Passives = new List<int>();
    public List<PassiveSkillEntry> PassivesEntries = new List<PassiveSkillEntry>();
    public List<Food> RecentMeals = new List<Food>();
}
