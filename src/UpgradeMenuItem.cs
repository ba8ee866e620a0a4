/*
 * Records which monster, if any, owns an upgrade list entry, showing its portrait as selected or
 * hiding it when null.
 */
using UnityEngine;

public class UpgradeMenuItem : MonoBehaviour
{
   public Monster Monster { get; protected set; }
   public MonsterPortrait Portrait;

   public void SetOwner(Monster monster)
   {
      Monster = monster;
      Portrait.gameObject.SetActive(monster != null);
      if (monster != null)
      {
         Portrait.SetMonster(monster);
         Portrait.SetSelected(true);
      }
   }
}
