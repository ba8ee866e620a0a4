/*
 * Deals an action's damage over time. Start snapshots the caster's attack value, queues one item
 * per hit timing (per living monster, staggered, for list targets) sorted by hit time, and lets
 * buffs and skills react. Update lands queued hits in order as HitTimer passes each time, and
 * HitMonster turns the snapshot into final damage through random roll, crit, skill hooks, dodge
 * and the target's reductions. PrecalculateDamage follows the same path without roll variance,
 * crit, dodge or the final Hit call, to predict damage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionDamage : ActionModifier
{
    public int CurrentHit { get; protected set; }

    public float HitTimer { get; protected set; }

    public List<float> HitTimings;

    public float DamageMultiplicator = 1f;

    public EElement Element;

    public EDamageType Type;

    public float FlashDuration = 0.4f;

    public float MultipleEnemiesDelay = 0.2f;

    protected float baseAttackSnapshot;

    protected List<DamageQueueItem> damageQueue = new List<DamageQueueItem>();

    public List<DamageQueueItem> DamageQueue {
        get {
            return this.damageQueue;
        }
        protected set {
            this.damageQueue = value;
        }
    }

    private void Start() {
        CombatController.Instance.ComboMeter.ComboType = ComboMessage.ComboType.Damage;
        // Taken once, so stat changes during the hit sequence do not alter later hits.
        baseAttackSnapshot = CalculateBaseAttackValue(Action.Caster);
        DamageQueue = new List<DamageQueueItem>();
        for (int i = 0; i < HitTimings.Count; ++i) {
            if (Action.Target is Monster) {
                AddDamageToQueue((Monster) Action.Target, DamageMultiplicator, HitTimings[i]);
            } else {
                MonsterList list = (MonsterList) Action.Target;
                for (int n = 0; n < list.Monsters.Count; ++n) {
                    Monster monster = list.Monsters[n];
                    if (!monster.IsDead()) {
                        // Each further living monster is hit MultipleEnemiesDelay later: with hit
                        // time 0.3 and delay 0.2, the monster at index 2 is hit at 0.7 s.
                        AddDamageToQueue(monster, DamageMultiplicator, HitTimings[i] + n * MultipleEnemiesDelay);
                    }
                }
            }
        }
        Action.Caster.BuffManager.OnActionDamageStarted(this, false);
        Action.Caster.SkillManager.OnActionDamageStarted(this);
        ExecuteOnTargets(TriggerOnTarget);
    }

    protected void TriggerOnTarget(Monster target) {
        target.BuffManager.OnTargetedByActionDamage(this);
    }

    public int PrecalculateDamage(BaseAction action, Monster initiator, ITargetable target, Monster precalculateMonster) {
        // Temporarily binds this component and the passed action to the caster and target so hooks
        // and HitMonster see the same state as a real attack; all are reset and the queue cleared
        // before returning, leaving the action's Caster and Target null.
        this.action = action;
        action.Caster = initiator;
        action.Target = target;
        this.CurrentHit = 0;
        int precalculatedDamage = 0;
        baseAttackSnapshot = CalculateBaseAttackValue(this.Action.Caster);
        for (int i = 0; i < HitTimings.Count; ++i) {
            AddDamageToQueue(precalculateMonster, DamageMultiplicator, HitTimings[i]);
        }
        action.Caster.BuffManager.OnActionDamageStarted(this, true);
        action.Caster.SkillManager.OnActionDamageStarted(this);

        var actionDebuff = action.GetComponent<ActionDebuff>();
        // Debuff hooks run only for an ApplyChance of exactly 1, so uncertain debuffs do not shape
        // the estimate.
        if (actionDebuff != null && actionDebuff.ApplyChance == 1) {
            foreach (var debuff in actionDebuff.Debuffs) {
                action.Caster.SkillManager.OnApplyDebuffToEnemy(action, precalculateMonster, debuff);
            }
        }

        for (int i = 0; i < DamageQueue.Count; ++i) {
            // Only entries for precalculateMonster are summed, but CurrentHit advances for every
            // entry, as it does in Update.
            if (DamageQueue[i].target == precalculateMonster) {
                precalculatedDamage += HitMonster(DamageQueue[i].target, DamageQueue[i].damageMultiplicator, true);
            }
            ++this.CurrentHit;
        }
        this.action = null;
        action.Caster = null;
        action.Target = null;
        DamageQueue.Clear();
        return precalculatedDamage;
    }

    public void AddDamageToQueue(Monster target, float damageMultiplicator, float hitTime, GameObject particleEffect = null) {
        var item = new DamageQueueItem();
        item.target = target;
        item.damageMultiplicator = damageMultiplicator;
        item.hitTime = hitTime;
        item.particleEffect = particleEffect;
        // Keeps the queue sorted by hitTime: the item goes before the first strictly later one, so
        // equal times keep insertion order; inserting 0.5 into [0.2, 0.5, 0.8] gives [0.2, 0.5,
        // new 0.5, 0.8].
        for (int index = 0; index < damageQueue.Count; ++index) {
            if (DamageQueue[index].hitTime > hitTime) {
                DamageQueue.Insert(index, item);
                return;
            }
        }
        DamageQueue.Add(item);
    }

    private void Update() {
        // At most one hit lands per frame, since only the item at CurrentHit is checked; hits
        // sharing a time land on consecutive frames, and HitTimer stops once the queue is used up.
        if (CurrentHit < DamageQueue.Count) {
            HitTimer += Time.deltaTime;
            var item = DamageQueue[CurrentHit];
            if (HitTimer > item.hitTime) {
                HitMonster(item.target, item.damageMultiplicator, false);
                if (item.particleEffect != null) {
                    var particle = Instantiate(item.particleEffect);
                    particle.transform.position = item.target.transform.position + new Vector3(0f, 0f, -4f);
                    particle.AddComponent<ParticleAutoDestroyer>();
                }
                ++CurrentHit;
            }
        }
    }

    protected float CalculateBaseAttackValue(Monster attacker) {
        // Stats are refreshed first; then attack or magic is scaled by the caster's damage
        // multiplier, the combo meter and buffs, e.g. magic 40 × 1.2 × 1.1 × 1 = 52.8.
        attacker.CalculateCurrentStats();
        float baseAttack;
        if (Type == EDamageType.Physical) {
            baseAttack = attacker.CurrentStats.attack;
        } else {
            baseAttack = attacker.CurrentStats.magic;
        }
        // Damage Multiplier
        baseAttack *= attacker.CurrentStats.damageMultiplicator;
        // Combo Meter
        baseAttack *= GameController.Instance.Combat.ComboMeter.GetDamageMultiplicator();

        // Buff Manager
        baseAttack *= attacker.BuffManager.GetAttackDamageMultiplier(Type);
        return baseAttack;
    }

    protected int HitMonster(Monster target, float damageMultiplier, bool precalculation) {
        // Critical Hit
        bool crit = false;
        float normalDamage = this.baseAttackSnapshot * damageMultiplier;
        if (precalculation) {
            normalDamage *= 0.97f;
        } else {
            normalDamage *= UnityEngine.Random.Range(0.97f, 1.03f);
            crit = UnityEngine.Random.Range(0f, 1f) <= Action.Caster.CurrentStats.critChance;
        }
        // Caster skills, then allied monsters' skills, then the target's skills may each rescale
        // damage through the ref parameter, in that order.
        Action.Caster.SkillManager.OnActionDamageHit(this, target, ref normalDamage, crit);

        foreach (var monster in CombatController.Instance.GetAssociatedMonsters(Action.Caster)) {
            monster.SkillManager.OnAllyActionDamageHit(this, target, ref normalDamage, crit);
        }

        target.SkillManager.OnBeingHit(this, Action.Caster, ref normalDamage);

        // Dodge
        if (!precalculation && target.TryDodging(Type)) {
            // A dodge, possible only outside precalculation, zeroes damage and skips both defense
            // and the crit multiplier.
            normalDamage = 0;
        } else {
            normalDamage = CalculateDamage(normalDamage, target);
            if (!precalculation && crit) {
                normalDamage *= Action.Caster.CurrentStats.critDamage;
            }
        }
        // Example: snapshot 100 and multiplier 1.5 give 145.5 at the precalculated 0.97 roll; a
        // damage reduction of 0.2 with neutral multipliers gives 116.4, rounded to 116.
        int damage = Mathf.RoundToInt(normalDamage);

        // Actual Damage
        if (precalculation) {
            return damage;
        }
        target.Hit(damage, crit, Element, FlashDuration);

        return damage;
    }

    protected float CalculateDamage(float baseDamage, Monster target) {
        var monsterDefense = target.GetDamageReduction();
        // GetDamageReduction is a fraction removed first; the target's damageReduction stat and
        // buff multiplier then scale what remains.
        baseDamage *= (1 - monsterDefense);

        // Damage Reduction
        baseDamage *= target.CurrentStats.damageReduction;

        // Buff Manager
        baseDamage *= target.BuffManager.GetDamageReductionMultiplier();
        return baseDamage;
    }

    public DamageQueueItem GetLastDamageQueueItemForMonster(Monster monster) {
        // Scanning from the end returns the monster's latest hit, because the queue is sorted by
        // time; with no match a default item with a null target is returned.
        for (int i = damageQueue.Count - 1; i >= 0; --i) {
            if (damageQueue[i].target == monster) {
                return damageQueue[i];
            }
        }
        return new DamageQueueItem();
    }

    public struct DamageQueueItem {
        public Monster target;
        public float damageMultiplicator;
        public float hitTime;
        public Type src;
        public GameObject particleEffect;
    }

    public string GetTooltip(BaseAction action) {
        // With 3 hits at 0.5 the text reads "3 x 50% (150%)"; the total in parentheses appears
        // only for more than one hit.
        string postFix = (HitTimings.Count * DamageMultiplicator*100) + "%";
        string text = GameDefines.FormatTextAsInfo(HitTimings.Count.ToString()) + " x " +
          GameDefines.FormatTextAsInfo(DamageMultiplicator * 100f + "% ") + (HitTimings.Count > 1 ? ("(" + postFix + ") ") : "") + GetDamageTypeAsString() + " damage (" + GameDefines.GetElementAsString(Element) + ")";
        if (action.TargetType == ETargetType.AllEnemies) {
            text += "\nhits all enemies";
        }
        return text;
    }

    private string GetDamageTypeAsString() {
        if (Type == EDamageType.Physical) {
            return "physical";
        }
        return "magical";
    }
}
