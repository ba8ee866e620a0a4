/*
 * Knocks every living target up by Strength and lets it fall back, staggering later targets by
 * PerEnemyDelay.
 */
using UnityEngine;

public class ActionKnockUp : ActionModifier
{
    public float Delay;
    public float Strength = 20.0f;
    public float Duration = 1.0f;
    public float PerEnemyDelay = 0.2f;
    int counter;

    private void LaunchMonster(Monster monster)
    {
        // The rise takes 30% of Duration after Delay plus the per-target stagger, and the queued
        // fall takes 50% after a 20% pause; both use the position captured here.
        PositionTween.StartTween(monster.gameObject, monster.transform.position,
                                monster.transform.position + Vector3.up * Strength, Duration * 0.3f,
                                PositionTween.Type.Decelerated,
                                Delay + counter * PerEnemyDelay);

        PositionTween.QueueTween(monster.gameObject, monster.transform.position + Vector3.up * Strength,
                         monster.transform.position, Duration * 0.5f, PositionTween.Type.Accelerated, Duration * 0.2f);
        ++counter;
    }

    // Use this for initialization
    void Start()
    {
        ExecuteOnTargets(LaunchMonster, 0.0f);
    }

    void Update()
    {
    }
}
