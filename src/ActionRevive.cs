using UnityEngine;


/// <summary>
/// Revives all targets once after Delay.
/// </summary>
public class ActionRevive : ActionModifier
{
    public float Delay;
    private float dTimeAcc;
    bool wasExecuted;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        dTimeAcc += Time.deltaTime;
        // The flag stops the revive from repeating on later frames.
        if (dTimeAcc >= Delay && !wasExecuted)
        {
            // ExecuteOnTargets skips the dead, so a list's members are revived directly.
            if (action.Target is MonsterList)
                ((MonsterList)action.Target).Monsters.ForEach(ReviveMonster);
            else
                ExecuteOnTargets(ReviveMonster, 0.0f);
            wasExecuted = true;
        }
    }

    void ReviveMonster(Monster monster)
    {
        monster.Revive();
    }

    public string GetTooltip(BaseAction action)
    {
        if (action.TargetType == ETargetType.SingleAlly || action.TargetType == ETargetType.DeadAlly)
            return "Revives target\n";
        else
            return "Revives all allies\n";
    }
}
