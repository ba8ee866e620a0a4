/*
 * Counts hits in a combat round: TriggerHit raises both a round total, which sets the damage
 * bonus, and a per-attack count, which ActionFinished shows as a combo message and then resets.
 */
using UnityEngine;

public class ComboMeter : MonoBehaviour
{
    public int HitCounter { get; private set; }
    public int LastAttackHitCounter { get; private set; }
    public ComboMessage.ComboType ComboType { get; set; }

    public float GetDamageMultiplicator()
    {
        // Each hit adds 5 percent: 4 hits give 1.2.
        return 1 + HitCounter * 0.05f;
    }

    public void StartCombatRound()
    {
        HitCounter = 0;
        LastAttackHitCounter = 0;
        // Toggles the combo view, hiding it when shown and showing it otherwise.
        if (UIController.Instance.CombatUI.ComboView.IsVisible)
        {
            UIController.Instance.CombatUI.ComboView.Hide(true);
        }
        else
        {
            UIController.Instance.CombatUI.ComboView.Show();
        }
    }

    public void TriggerHit()
    {
        HitCounter++;
        LastAttackHitCounter++;
    }

    public void ActionFinished()
    {

        int monstersLeftToAct = 0;
        if (CombatController.Instance.IsPlayerTurn)
        {
            foreach (Monster monster in CombatController.Instance.PlayerMonsters)
            {
                if (!monster.IsDead() && !monster.FinishedTurn)
                {
                    monstersLeftToAct++;
                    
                }
            }
        }
        else
        {
            foreach (Monster monster in CombatController.Instance.Enemies)
            {
                if (!monster.IsDead() && !monster.FinishedTurn)
                {
                    monstersLeftToAct++;
                    
                }
            }
        }
        // The message appears only while the side whose turn it is still has a living monster that
        // has not finished its turn.
        if (monstersLeftToAct > 0)
        {
            CombatUIController.Instance.ComboMessage.ShowMessage(LastAttackHitCounter, ComboType);
        }
        LastAttackHitCounter = 0;


        // The hit display is refreshed half a second later.
        Timer.StartTimer(gameObject, 0.5f, CombatUIController.Instance.ComboView.UpdateHits);
    }
}
