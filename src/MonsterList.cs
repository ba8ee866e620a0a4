/// <summary>
/// Wraps a list of monsters so the whole group can be used as one ITargetable.
/// </summary>
public class MonsterList : ITargetable
{
    public System.Collections.Generic.List<Monster> Monsters { get; set; }

    public MonsterList(System.Collections.Generic.List<Monster> monsters)
    {
        Monsters = monsters;
    }
}
