/*
 * Shows the end-of-combat experience reward and hands it to the active party monsters' rows over
 * time. StartExpScreen sums every enemy's reward, binds each ExpSummary row to an active monster
 * and starts a state machine. That machine runs an opening phase, then spreads the reward over the
 * AddExp phase, then waits in Idle. Update drives the machine and reads the continue input: before
 * Idle a press skips ahead and grants the remainder, and in Idle it closes the screen. Closing
 * waits briefly before deactivating the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExpScreen : MonoBehaviour
{
    public List<ExpSummary> ExpSummaries;
    public tk2dTextMesh HeaderText;
    public UIOpeningAnim OpeningAnim;
    public AudioClip SFXAddExp;
    StateMachine<States> state;

    int expReward;
    int expAlreadyGranted;

    void Awake()
    {
        // Phase timings: OpeningAnim lasts 0.75 s and moves to AddExp, AddExp runs AddExp as its
        // update function for 1.5 s and moves to Idle, and Closing calls ClosingStateTimeout after
        // 0.2 s.
        state = new StateMachine<States>();
        state.GetState(States.OpeningAnim).StateDefaultDuration = 0.75f;
        state.GetState(States.OpeningAnim).FollowUpState = States.AddExp;
        state.GetState(States.AddExp).StateDefaultDuration = 1.5f;
        state.GetState(States.AddExp).UpdateFunction = AddExp;
        state.GetState(States.AddExp).FollowUpState = States.Idle;
        state.GetState(States.Closing).StateDefaultDuration = 0.2f;
        state.GetState(States.Closing).TimeoutFunction = ClosingStateTimeout;
    }

	void Start ()
    {
        gameObject.SetActive(false);
	}
	

	void Update ()
    {
        state.Update();

        if(GameStateManager.Instance.IsInputAllowed(GameStateManager.GameStates.Combat) &&
            CombatController.Instance.State.IsState(CombatController.CombatStates.ExpScreen))
        {
            if (InputController.Instance.GetContinueDown())
            {
                if (state.IsState(States.Idle))
                {
                    Close();
                }
                else if (!state.IsState(States.Closing))
                {
                    // The state switches to Idle before AddExp runs, so AddExp takes its untimed
                    // branch and grants everything still outstanding; the next press then closes.
                    state.SetState(States.Idle, 0f);
                    AddExp();
                }
            }
        }
    }

    void Close()
    {
        state.SetState(States.Closing, 0);

        UIController.Instance.ShadeLayer.Hide(gameObject);
        GameController.Instance.Combat.ExpScreenClosed();
        OpeningAnim.Close(false);
        foreach (ExpSummary summary in ExpSummaries)
        {
            summary.Close();
        }
    }

    void AddExp()
    {
        int expGain = 0;
        if(state.IsState(States.AddExp))
        {
            // Grants the share of the total matching the elapsed fraction, minus what was already
            // given. Example: reward 100, 45% elapsed, 30 granted gives 45 - 30 = 15.
            expGain = (int)(state.GetTimePassedInPercent() * expReward) - expAlreadyGranted;
        }
        else
        {
            expGain = expReward - expAlreadyGranted;
        }

        for(int i = 0; i < ExpSummaries.Count; i++)
        {
            ExpSummaries[i].AddExp(expGain);
            ExpSummaries[i].UpdateExpValues();
        }

        SFXController.Instance.PlaySFX(SFXAddExp, 1f, 1);
        // The running total keeps timed grants incremental, so the gains summed over all calls
        // equal the fraction reached.
        expAlreadyGranted += expGain;
    }

    public void StartExpScreen()
    {
        gameObject.SetActive(true);
        UIController.Instance.ShadeLayer.Show(gameObject);  
        state.SetState(States.OpeningAnim, 0f);

        OpeningAnim.Open();

        //Calculate amount of Exp granted
        expReward = 0;
        // Both totals are reset before summing, so reopening the screen starts from zero.
        expAlreadyGranted = 0;
        foreach(Monster monster in GameController.Instance.Combat.Enemies)
        {
            expReward += monster.GetExpReward();
        }

        for(int i = 0; i < ExpSummaries.Count; i++)
        {
            // Rows are bound by index; a null monster makes ExpSummary.SetMonster hide that row.
            ExpSummaries[i].SetMonster(PlayerController.Instance.Monsters.GetActiveMonster(i));
        }


        // The full reward is passed on here at open, separately from the animated per-row grants.
        ProgressManager.Instance.AddExpMonsterArmy(expReward);

        HeaderText.text = "Exp reward: " + expReward;
    }

    void ClosingStateTimeout()
    {
        gameObject.SetActive(false);
        state.SetState(States.Hidden, 0f);
    }

    enum States
    {
        Hidden,
        OpeningAnim,
        AddExp,
        Idle,
        Closing,
    }
}
