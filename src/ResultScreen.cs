/*
 * Shows the combat result from CombatController's CombatResult and waits for the player to
 * continue. StartResultScreen writes the score parts into the six text meshes, shows the object
 * above the shade layer and sets waitingForContinue. Update then takes a single continue press,
 * but only while combat input is allowed and the combat is in its ResultScreen state, and asks for
 * the reward. Close clears the flag, removes the shade, hides the object and reports back through
 * ResultScreenClosed. Start hides the object until StartResultScreen is called.
 */
using UnityEngine;

/// <summary>
/// Combat result: the score parts, the total and the stars; continue grants the rewards, Close goes
/// on to the exp screen.
/// </summary>
public class ResultScreen : MonoBehaviour
{
    public tk2dTextMesh Difficulty;
    public tk2dTextMesh Turns;
    public tk2dTextMesh Health;
    public tk2dTextMesh Overkill;
    public tk2dTextMesh Total;
    public tk2dTextMesh Stars;

    protected bool waitingForContinue;

    public void StartResultScreen()
    {
        CombatResult result = CombatController.Instance.CombatResult;
        Difficulty.text = "Enemy difficulty " + result.EnemyDifficulty;
        Turns.text = "Turns " + result.TurnsPlayed + ": " + result.TurnPoints;
        Health.text = "Health " + result.MonsterHealthiness;
        Overkill.text = "Overkill " + result.OverkillDamagePoints;
        Total.text = "Total " + GameDefines.FormatTextAsInfo(result.TotalPoints.ToString());
        // The maximum is the fixed text 5; for example, a result of 3 stars shows "Stars 3/5".
        Stars.text = "Stars " + result.StarsGained + "/5";

        gameObject.SetActive(true);
        UIController.Instance.ShadeLayer.Show(gameObject);
        waitingForContinue = true;
    }

    public void Close()
    {
        // Clearing the flag first means a Close that comes before any press leaves Update with
        // nothing to grant.
        waitingForContinue = false;
        UIController.Instance.ShadeLayer.Hide(gameObject);
        gameObject.SetActive(false);
        CombatController.Instance.ResultScreenClosed();
    }

    private void Start()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (waitingForContinue && GameStateManager.Instance.IsInputAllowed(GameStateManager.GameStates.Combat)
            && CombatController.Instance.State.IsState(CombatController.CombatStates.ResultScreen)
            && InputController.Instance.GetContinueDown())
        {
            // One press only: the reward popup, or GrantReward itself, calls Close afterwards.
            waitingForContinue = false;
            CombatController.Instance.GrantReward();
        }
    }
}
