/*
 * Spawns a particle prefab at the action's target after Delay: either one per living list member,
 * staggered by MultipleEnemiesDelay, or one at the average of the living members' positions. Each
 * particle is placed at its target's sprite edge, chosen by Orientation, plus Offset. It is
 * mirrored when FlipDependingOnEnemies calls for it and, if it carries a ParticleActionModifier,
 * is given its target and caster. particleGOs and particleTargets run in parallel, matching each
 * particle to its target by spawn order.
 */
using UnityEngine;
using System.Collections.Generic;


public class ActionParticle : ActionModifier
{
    public Vector3 Offset;
    public EOrientation Orientation;
    public Vector3 Rotation;
    public GameObject ParticleEffect;
    public float Delay;
    public bool FlipDependingOnEnemies;
    public float MultipleEnemiesDelay; // used when there are multiple targets
    public bool TriggerOnEverySingleTarget = true;

    protected List<GameObject> particleGOs = new List<GameObject>();
    protected List<Monster> particleTargets = new List<Monster>();
    protected int targetCount = 1;

    protected float timer;

    protected bool IsFlippedHorizontally()
    {
        if (FlipDependingOnEnemies)
        {
            bool flip = (GameController.Instance.Combat.Direction == -1);
            // Mirroring applies when the combat direction is -1 for a player caster, and when it
            // is not -1 for an enemy caster.
            return Action.Caster.BelongsToPlayer ? flip : !flip;
        }
        else
            return false;
    }

    protected virtual void Start()
    {
        if (IsFlippedHorizontally())
            Offset = new Vector3(-Offset.x, Offset.y, Offset.z);

        if (Delay == 0)
            PlayParticleEffects();
    }

    protected virtual void Update()
    {
        timer += Time.deltaTime;
        if (Delay != 0 && timer >= Delay)
        {
            // Zeroing Delay makes this fire only once, and restarting the timer lets subclasses
            // measure movement from the spawn.
            Delay = 0;
            PlayParticleEffects();
            timer = 0f;
        }
    }

    protected void PlayParticleEffects()
    {
        if (action.Target is Monster || !TriggerOnEverySingleTarget)
        {
            PlayParticleEffect();
        }
        else // is MonsterList
        {
            MonsterList list = (MonsterList)action.Target;

            targetCount = 0;
            for (int i = 0; i < list.Monsters.Count; ++i)
            {
                Monster monster = list.Monsters[i];
                if (!monster.IsDead())
                {
                    // The first list slot or a zero delay spawns at once; the others wait
                    // MultipleEnemiesDelay times the living count so far, so [dead, alive, alive]
                    // with 0.1 gives timers of 0 and 0.1.
                    if (i == 0 || MultipleEnemiesDelay == 0)
                    {
                        PlayParticleEffect();
                    }
                    else
                    {
                        Timer.StartTimer(gameObject, MultipleEnemiesDelay * targetCount, PlayParticleEffect);
                    }
                    ++targetCount;
                }
            }
        }
    }

    protected virtual void PlayParticleEffect()
    {
        GameObject particleGO = Instantiate(ParticleEffect);
        particleGO.transform.Rotate(Rotation);

        if (IsFlippedHorizontally())
            particleGO.transform.Rotate(new Vector3(0, 180, 0));

        particleGO.AddComponent<ParticleAutoDestroyer>();

        // Adding to particleGOs before UpdatePosition matters, because GetTargetPosition finds the
        // target by this object's index in that list.
        particleGOs.Add(particleGO);
        UpdatePosition(particleGO);

        var particleModifier = particleGO.GetComponent<ParticleActionModifier>();
        if (particleModifier != null)
        {
            particleModifier.Target = GetTargetPosition(particleGO);
            particleModifier.Initiator = action.Caster;
        }
    }

    protected virtual void UpdatePosition(GameObject particleGO)
    {
        particleGO.transform.position = GetTargetPosition(particleGO) + Offset;
    }

    protected Vector3 GetTargetPosition(GameObject particleGO)
    {
        if (action.Target is Monster)
        {
            return GetTargetPosition((Monster)action.Target);
        }
        else // is MonsterList
        {
            if (TriggerOnEverySingleTarget)
            {
                MonsterList list = (MonsterList)action.Target;
                int index = particleGOs.IndexOf(particleGO);
                // Each particle keeps the target found when it spawned, so a target dying later
                // shifts no particle onto another target or past the list's end.
                if (index < particleTargets.Count)
                    return GetTargetPosition(particleTargets[index]);
                // First lookup for a new particle: find the index-th living member, widening the
                // scan by one for each dead slot. Over [dead, alive, alive], index 0 gives member
                // 1 and index 1 gives member 2.
                int listOffset = 0;
                for (int i = 0; i <= index + listOffset; ++i)
                {
                    if (list.Monsters[i].IsDead())
                        ++listOffset;
                }

                Monster target = list.Monsters[index + listOffset];
                // Each particle's first lookup happens right after it is added, so particleTargets
                // fills in spawn order and its indices match particleGOs.
                particleTargets.Add(target);
                return GetTargetPosition(target);
            }
            else
            {
                MonsterList list = (MonsterList)action.Target;
                Vector3 pos = Vector3.zero;

                int counter = 0;
                foreach (Monster monster in list.Monsters)
                {
                    if (!monster.IsDead())
                    {
                        pos += GetTargetPosition(monster);
                        ++counter;
                    }
                }

                // The averaged point is the centre of the living members' edge points.
                pos /= counter;
                return pos;
            }
        }
    }

    protected Vector3 GetTargetPosition(Monster monster)
    {
        Bounds b = monster.Sprite.GetUntrimmedBounds();
        Vector3 extents = b.extents;

        var rotation = GameDefines.OrientationToVector(Orientation);
        rotation.x *= monster.Direction;

        // Offsets from the pivot by the bounds' half-size: extents (2, 3), an orientation vector
        // of (1, 1) and Direction -1 give (-2, 3).
        return monster.transform.position + new Vector3(extents.x * rotation.x, extents.y * rotation.y, 0f);
    }
}
