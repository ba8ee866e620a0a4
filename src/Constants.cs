using UnityEngine;

public class Constants
{
    /// <summary>
    /// Amount of monsters the player can take with him to battle
    /// </summary>
    public const int ACTIVE_MONSTER_COUNT = 3;
}
