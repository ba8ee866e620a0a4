/*
 * Builds tk2d animated sprites at runtime for an action's target: one for a single monster or
 * group centre, or one per target through ExecuteOnTargets. Each sprite is created, scaled for
 * flipping, appended to GOs and only then positioned, because the per-target position is found
 * from its index in GOs. Update later switches each sprite to its end clip at a staggered time and
 * hides sprites whose animator has stopped. OnDestroy removes all of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionAnimation : ActionModifier
{
    public GameObject Animation;
    public Color Color = Color.gray;
    public bool FlipDependingOnEnemies = true;
    public bool FlipHorizontally;
    public bool FlipVertically;
    public EOrientation Orientation;
    public Vector3 Offset = new Vector3(0f, 0f, -1f);
    public float Delay;
    public float MultipleEnemiesDelay;
    public float TriggerEndAnimation;
    public float FadeInTime;
    public bool TriggerOnEverySingleTarget = true;
    public int FrameOffset;
    protected float timer;

    protected List<GameObject> GOs = new List<GameObject>();
    protected int targetCount = 1;

    protected virtual void Start() {
        if (IsFlippedHorizontally()) {
            Offset = new Vector3(-Offset.x, Offset.y, Offset.z);
        }
        if (Delay == 0) {
            PlayAnimations();
        }
    }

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
        foreach (var go in GOs) {
            // End timing staggers by index: with TriggerEndAnimation 1 and MultipleEnemiesDelay
            // 0.2, the third sprite (index 2) plays end after 1.4 seconds; the name check avoids
            // restarting the clip every frame.
            if (TriggerEndAnimation != 0 && timer > TriggerEndAnimation + GOs.IndexOf(go) * MultipleEnemiesDelay) {
                var an = go.GetComponent<tk2dSpriteAnimator>();
                if (an.CurrentClip.name != "end") {
                    an.Play("end");
                }
            }
        }
        if (Delay != 0 && timer >= Delay) {
            Delay = 0;
            PlayAnimations();
            // Resetting the timer makes end timings count from the delayed playback rather than
            // from Start.
            timer = 0;
        }
        CheckAnimationDeath();
    }

    protected virtual void CheckAnimationDeath() {
        for (int i = GOs.Count - 1; i >= 0; --i) {
            var an = GOs[i].GetComponent<tk2dSpriteAnimator>();
            if (!an.Playing) {
                // Finished sprites are deactivated but stay in GOs, so the indices used for
                // staggering and target lookup stay stable.
                GOs[i].SetActive(false);
            }
        }
    }

    private void OnDestroy() {
        for (int i = GOs.Count - 1; i >= 0; --i) {
            Destroy(GOs[i]);
        }
    }

    protected virtual void PlayAnimations() {
        targetCount = 0;
        if (action.Target is Monster || !TriggerOnEverySingleTarget) {
            PlayAnimation(action.Target as Monster);
        } else {
            ExecuteOnTargets(PlayAnimation, MultipleEnemiesDelay);
        }
    }

    protected virtual void PlayAnimation(Monster monster) {
        var aGO = new GameObject();
        var sprite = aGO.AddComponent<tk2dSprite>();
        sprite.color = Color;
        var an = aGO.AddComponent<tk2dSpriteAnimator>();
        an.Library = Animation.GetComponent<tk2dSpriteAnimation>();
        // Starting at FrameOffset lets the animation begin partway into its clip.
        an.PlayFromFrame(FrameOffset);
        ++targetCount;

        var s = Vector3.one;
        if (IsFlippedHorizontally() ^ FlipHorizontally) {
            s.x = -1f;
        }
        if (FlipVertically) {
            s.y = -1f;
        }
        aGO.transform.localScale = s;

        GOs.Add(aGO);

        // Must follow GOs.Add, because the position lookup uses this object's index in GOs.
        UpdatePosition(aGO);

        if (FadeInTime > 0) {
            int index = GOs.IndexOf(aGO);
            // Fades from transparent to Color, delayed by the same per-index stagger as the end
            // clip.
            ColorTween.StartTween(aGO, GameDefines.ColorAlpha(Color, 0), Color, FadeInTime, ColorTween.Type.Linear,
                index * MultipleEnemiesDelay);
        }

    }

    protected virtual void UpdatePosition(GameObject go) {
        go.transform.position = GetTargetPosition(go) + Offset;
    }

    protected virtual Vector3 GetTargetPosition (GameObject go) {
        Vector3 pos = Vector3.zero;
        if (action.Target is Monster) {
            return GetTargetPosition((Monster) action.Target);
        }
        // Per-target sprites map by index: the n-th sprite in GOs is placed on the n-th entry of
        // Monsters.
        if (TriggerOnEverySingleTarget) {
            var index = GOs.IndexOf(go);
            var monsterList = (MonsterList)action.Target;
            var monster = monsterList.Monsters[index];
            return GetTargetPosition(monster);
        }
        // Otherwise one shared sprite sits at the average position of the living monsters.
        var list = (MonsterList) action.Target;
        int numAliveMonsters = 0;
        foreach (var monster in list.Monsters) {
            if (!monster.IsDead()) {
                pos += monster.transform.position;
                ++numAliveMonsters;
            }
        }
        pos /= numAliveMonsters;
        return pos;
    }

    protected Vector3 GetTargetPosition(Monster monster) {
        Bounds spriteBounds = monster.Sprite.GetUntrimmedBounds();
        Vector3 extends = spriteBounds.extents;
        // The orientation vector scales the half-size extents, with x mirrored by the monster's
        // facing, putting the sprite on a chosen side of the monster.
        Vector2 o = GameDefines.OrientationToVector(Orientation);
        o.x *= monster.Direction;
        return monster.transform.position + new Vector3(extends.x * o.x, extends.y * o.y, 0);
    }
}
