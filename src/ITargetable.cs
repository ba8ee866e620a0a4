/// <summary>
/// Something an action can be aimed at: a single Monster or a MonsterList.
/// </summary>
public interface ITargetable
{
}
