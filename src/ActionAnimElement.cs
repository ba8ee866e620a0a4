/*
 * Spawns effect prefabs at an action's target, either once on a single monster or group centre, or
 * once per target through ExecuteOnTargets. Playback runs from Start when Delay is zero, otherwise
 * once from Update after Delay seconds. Placement and facing are mirrored from the combat
 * direction and the caster's side. Each spawned object is tinted, rotated and kept in GOs, so
 * OnDestroy removes it together with this component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionAnimElement : ActionModifier
{
    public GameObject AnimElement;
    public Color Color = Color.gray;
    public bool FlipDependingOnEnemies = true;
    public bool FlipHorizontally;
    public bool FlipVertically;
    public EOrientation Orientation;
    public Vector3 Offset = new Vector3(0f, 0f, 0f);
    public float Rotation;
    public float Delay;
    public float MultipleEnemiesDelay;
    public bool TriggerOnEverySingleTarget = true;
    public List<AnimElementOverride> Overrides;
    protected float timer;

    protected List<GameObject> GOs = new List<GameObject>();
    protected int targetCount = 1;

    protected virtual void Start() {
        if (IsFlippedHorizontally()) {
            Offset = new Vector3(-Offset.x, Offset.y, Offset.z);
        }
        if (Delay == 0) {
            PlayAnimElements();
        }
    }

    /// <summary>
    /// Two toggles combine like XOR: a combat Direction of -1 flips, a caster not belonging to the
    /// player flips, and both together give no flip. Start uses this to mirror Offset.x before any
    /// element is placed.
    /// </summary>
    protected bool IsFlippedHorizontally() {
        bool doFlip = false;
        if (FlipDependingOnEnemies) {
            if (GameController.Instance.Combat.Direction == -1) {
                doFlip = !doFlip;
            }
            if (!Action.Caster.BelongsToPlayer) {
                doFlip = !doFlip;
            }
        }
        return doFlip;
    }

    protected virtual void Update() {
        timer += Time.deltaTime;

        // Delay is zeroed so the delayed playback happens only once.
        if (Delay != 0 && timer >= Delay) {
            Delay = 0;
            PlayAnimElements();
            timer = 0;
        }
    }

    private void OnDestroy() {
        for (int i = GOs.Count - 1; i >= 0; --i) {
            Destroy(GOs[i]);
        }
    }

    protected virtual void PlayAnimElements() {
        targetCount = 0;
        // A single monster target, or TriggerOnEverySingleTarget switched off, gives one element;
        // for a list target the cast yields null, which makes the position the group centre.
        if (action.Target is Monster || !TriggerOnEverySingleTarget) {
            PlayAnimElement(action.Target as Monster);
        } else {
            ExecuteOnTargets(PlayAnimElement, MultipleEnemiesDelay);
        }
    }

    protected virtual void PlayAnimElement(Monster monster) {
        var pos = GetTargetPosition(monster) + Offset;
        // The final flip is the automatic flip XOR FlipHorizontally, so the manual flag inverts
        // whichever side was chosen.
        var animElement = global::AnimElement.PlayAnimElement(AnimElement, pos, IsFlippedHorizontally() ^ FlipHorizontally);
        animElement.Caster = action.Caster;

        foreach (var o in Overrides) {
            o.Apply(animElement);
        }
        ++targetCount;

        animElement.transform.Rotate(new Vector3(0, 0, Rotation));
        if (FlipVertically) {
            animElement.transform.Rotate(new Vector3(180, 0, 0));
        }

        GOs.Add(animElement.gameObject);

        var sprite = animElement.gameObject.GetComponent<tk2dBaseSprite>();
        if (sprite != null) {
            // The tint is doubled, so the default Color.gray (0.5) leaves RGB unchanged: a sprite
            // red of 0.8 × 0.5 × 2 stays 0.8, while alpha is only multiplied.
            sprite.color = new Color(sprite.color.r * Color.r * 2f, sprite.color.g * Color.g * 2f, sprite.color.b * Color.b * 2f, sprite.color.a * Color.a);
        }
    }

    protected Vector3 GetTargetPosition (Monster monster) {
        if (monster != null) {
            Bounds spriteBounds = monster.Sprite.GetUntrimmedBounds();
            Vector3 extends = spriteBounds.extents;
            Vector2 o = GameDefines.OrientationToVector(Orientation);
            o.x *= monster.Direction;
            // Moves from the monster's pivot toward one side by the sprite's half-size extents,
            // with x mirrored by the monster's facing.
            return monster.transform.position + new Vector3(extends.x * o.x, extends.y * o.y, 0);
        }
        // With no single monster, the spot is the average position of the list's living monsters.
        Vector3 p = Vector3.zero;
        var list = (MonsterList) action.Target;
        int numAliveMonsters = 0;
        foreach (var aMonster in list.Monsters) {
            if (!aMonster.IsDead()) {
                p += aMonster.transform.position;
                ++numAliveMonsters;
            }
        }
        p /= numAliveMonsters;
        return p;
    }
}
