/// <summary>
/// Who a skill or item acts on, from one enemy to self.
/// </summary>
public enum ETargetType
{
    SingleEnemy,
    AllEnemies,
    SingleAlly,
    AllAllies,
    DeadAlly,
    Self
}
