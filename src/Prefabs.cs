/*
 * Holds prefab references for combat effects, damage numbers and the selection arrow, reached
 * through GameController.
 */
using UnityEngine;

public class Prefabs : MonoBehaviour
{
    /// <summary>
    /// Returns whatever instance GameController holds rather than registering itself.
    /// </summary>
    public static Prefabs Instance
    {
        get
        {
            return GameController.Instance.Prefabs;
        }
    }

    public GameObject PoisonProcEffect;
    public GameObject BurnProcEffect;
    public GameObject SidekickProcAnimation;
    public GameObject ShieldProc;
    public GameObject MonsterDyingEffectNormal;
    public GameObject InfinityBuffEffect;
    public GameObject SelectionArrow;
    public GameObject DamageNormal;
    public GameObject DamageHeal;
    public GameObject DamageShield;
    public GameObject DamageMana;
    public GameObject DamageCritical;
}
