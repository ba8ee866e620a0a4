/*
 * Freezes the action's targets after Delay with an icy outline, a blue tint and a paused animator,
 * then restores them after Duration more. Start freezes at once when Delay is zero; otherwise
 * Update does, and isFrozen keeps it to one freeze. Both steps go through ExecuteOnTargets, so
 * list targets are staggered by their list index.
 */
using UnityEngine;

public class ActionFreeze : ActionModifier
{
    public float Delay;
    public float Duration;
    public float Strength = 2f;
    public float PerEnemyDelay = 0.2f;
    public float PerEnemyBreakDelay = 0.2f;
    private float timer;
    private bool isFrozen;

    // Use this for initialization
    void Start()
    {
        if (Delay == 0.0f)
            Freeze();
    }

    private void Freeze()
    {
        isFrozen = true;
        ExecuteOnTargets(FreezeMonster, PerEnemyDelay);
    }

    private void FreezeMonster(Monster monster)
    {
        MonsterOutline outline = monster.GetComponent<MonsterOutline>();
        // An outline already on the monster is reused rather than a second one being added.
        if (outline == null)
            outline = monster.gameObject.AddComponent<MonsterOutline>();
        outline.Init(new Color(0.6f, 1f, 1f, 0.6f), Strength, 1f, true);
        monster.Sprite.color = new Color(0.2f, 0.4f, 0.8f, 1f);
        monster.Animator.Pause();
        ColorTweenOverwriter.Add(monster.gameObject, false);

    }

    private void UnfreezeMonster(Monster monster)
    {
        MonsterOutline outline = monster.GetComponent<MonsterOutline>();
        outline.Shutdown();
        outline.enabled = false;
        monster.Sprite.color = Color.gray;
        monster.Animator.Resume();
        ColorTweenOverwriter.Disable(monster.gameObject, false);
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        if (!isFrozen)
        {
            if (timer >= Delay)
                Freeze();
        }
        else if (timer > Delay + Duration)
        {
            // Thaws are spaced wider than freezes, and the modifier disables itself so Update
            // stops running.
            ExecuteOnTargets(UnfreezeMonster, PerEnemyDelay + PerEnemyBreakDelay);
            enabled = false;
        }
    }
}
