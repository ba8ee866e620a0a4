// Combat content: the default actions, the skills' effects, an enemy, a combat potion, the effect prefabs and a
// monster encounter left of the stronghold's spawn.
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
    /// <summary>
    /// Adds the combat layer to the shared content once items, monsters and areas exist. It makes
    /// the damage-number and effect prefabs and records them by name. It gives the default actions
    /// and the test monsters' skills their effect components, and adds further skills, an enemy and
    /// a combat potion. It also hooks an encounter into the stronghold area's Build callback.
    /// BuildCombatContent indexes TestMonsters and StartingItems and finds the area by scene name,
    /// so it must follow BuildItems, BuildMonsters and BuildAreas. FillCombatPrefabs only copies
    /// what it has recorded.
    /// </summary>
    public static GameObject EnemyMonster;
    public static GameObject CombatPotion;
    /// <summary>
    /// Pairs of a Prefabs field name and its prefab. Each name must be a public field of Prefabs,
    /// or FillCombatPrefabs throws.
    /// </summary>
    static readonly List<(string Field, GameObject Prefab)> combatPrefabs = new List<(string, GameObject)>();

    static partial void BuildCombatContent()
    {
        // Cleared so a second build doesn't add every prefab twice.
        combatPrefabs.Clear();
        foreach (string name in new[] { "DamageNormal", "DamageHeal", "DamageShield", "DamageMana", "DamageCritical" })
        {
            var number = Prefab(name);
            number.AddComponent<tk2dTextMesh>();
            number.AddComponent<DamageNumber>();
            combatPrefabs.Add((name, number));
        }
        foreach (string name in new[] { "PoisonProcEffect", "BurnProcEffect", "SidekickProcAnimation", "ShieldProc", "MonsterDyingEffectNormal", "InfinityBuffEffect" })
        {
            var effect = Prefab(name);
            effect.AddComponent<AnimElement>().Duration = 0.3f;
            combatPrefabs.Add((name, effect));
        }

        // The default actions, in CombatController.DefaultActionIDs order.
        GameObject attack = Skill("Attack", 0, ETargetType.SingleEnemy);
        Damage(attack, EDamageType.Physical, EElement.Neutral, 1f);
        GameObject items = Skill("Items", 0, ETargetType.Self);
        GameObject info = Skill("Enemy Info", 0, ETargetType.SingleEnemy);
        foreach (GameObject action in new[] { attack, items, info })
        {
            action.GetComponent<BaseAction>().IsDefaultAction = true;
            DefaultActions.Add(action);
        }

        // The test monsters' skills get their effects; each monster gets base skills covering every effect.
        var turtle = TestMonsters[0].GetComponent<SkillManager>();
        var sprite = TestMonsters[1].GetComponent<SkillManager>();
        var pup = TestMonsters[2].GetComponent<SkillManager>();
        // BaseSkills[0] is the first skill passed to Monster, and the turtle's Tier1Skills[1] is
        // its second, Mend. These are the same prefab objects every monster built with them holds,
        // so the effects added here apply wherever Slash, Bolt and Mend appear.
        GameObject slash = turtle.BaseSkills[0];
        GameObject bolt = sprite.BaseSkills[0];
        GameObject mend = TestMonsters[0].GetComponent<SkillTree>().Tier1Skills[1];
        Damage(slash, EDamageType.Physical, EElement.Neutral, 1.25f);
        Damage(bolt, EDamageType.Magical, EElement.Fire, 1.5f);
        Heal(mend, 0f, 1f);

        // A second "Bolt" costing 12 mana instead of 4, hitting for 2 instead of 1.5 and linked to
        // the first through ParentAction.
        GameObject bolt2 = Skill("Bolt", 12, ETargetType.SingleEnemy);
        bolt2.GetComponent<BaseAction>().ParentAction = bolt.GetComponent<BaseAction>();
        Damage(bolt2, EDamageType.Magical, EElement.Fire, 2f);
        GameObject guard = Skill("Guard", 5, ETargetType.Self);
        var shield = guard.AddComponent<ActionShield>();
        shield.ShieldAmount = 40f;
        shield.ShieldTimings = new List<float> { 0.2f };
        GameObject rally = Skill("Rally", 6, ETargetType.AllAllies);
        var buff = rally.AddComponent<ActionBuff>();
        buff.Buffs = new List<BuffManager.BuffType> { BuffManager.BuffType.Might };
        GameObject hex = Skill("Hex", 6, ETargetType.SingleEnemy);
        var debuff = hex.AddComponent<ActionDebuff>();
        debuff.Debuffs = new List<BuffManager.DebuffType> { BuffManager.DebuffType.Poison, BuffManager.DebuffType.Poison };
        var hide = ImproveStat("Thick Hide", "icon_hide", "+2 defense.", EStat.Defense, 2);

        turtle.BaseSkills.Add(guard);
        // The sprite's base skill becomes bolt2, while the first Bolt stays in its tree. Its tier
        // 1 ends up as Bolt, Mend, Bolt, Rally, Hex.
        sprite.BaseSkills[0] = bolt2;
        sprite.BaseSkills.Add(rally);
        sprite.BaseSkills.Add(hex);
        pup.BaseSkills.Add(mend);
        pup.BaseSkills.Add(hide.gameObject);
        // Base actions stand in tier 1 of a tree too: a loaded game learns its actions from the trees.
        turtle.GetComponent<SkillTree>().Tier1Skills.Add(guard);
        sprite.GetComponent<SkillTree>().Tier1Skills.AddRange(new[] { bolt2, rally, hex });
        pup.GetComponent<SkillTree>().Tier1Skills.Add(mend);

        // An enemy with a damage skill, a poison and a heal for its AI to choose between.
        EnemyMonster = Monster("Bramble Imp", 3, 2, 3, 2, 3, slash);
        var imp = EnemyMonster.GetComponent<SkillManager>();
        // Replaces the empty AISkills list from Monster; Slash stays the imp's base skill.
        imp.AISkills = new List<GameObject> { hex, mend };

        // A combat consumable: heals one ally through its effect action.
        GameObject tonic = Skill("Healing Tonic", 0, ETargetType.SingleAlly);
        // A flat 60 with no magic scaling, where Mend heals 0 plus one times magic.
        Heal(tonic, 60f, 0f);
        var combatPotion = Item<CombatConsumable>("Healing Tonic", 15, "Heals an ally in combat.");
        combatPotion.EffectAction = tonic;
        CombatPotion = combatPotion.gameObject;
        CheatItems.Add(CombatPotion);
        // Both enemies share one reward setup: the Small Potion as common and the Healing Tonic as
        // rare, replacing the empty lists Monster made.
        foreach (GameObject enemy in new[] { EnemyMonster, DummyMonster })
        {
            enemy.GetComponent<Monster>().RewardsCommon = new List<GameObject> { StartingItems[0] };
            enemy.GetComponent<Monster>().RewardsRare = new List<GameObject> { CombatPotion };
        }

        // Find returns null if no area has this scene name, so AddArea must already have made it.
        // The lambda runs each time BuildArea builds that scene, after its floor and walls.
        Areas.Find(a => a.Data.SceneName == "KeeperStronghold_ChampionChallenge").Build += () =>
        {
            var go = Make.Go("ImpEncounter", null, 116, 28, false);
            // The player's interact mask covers this layer only, so the box collider lets the
            // player find the encounter.
            go.layer = Scenes.LayerInteract;
            go.AddComponent<BoxCollider2D>().size = new Vector2(24, 24);
            var encounter = go.AddComponent<MonsterEncounter>();
            encounter.ID = 510;
            encounter.AutoStart = true;
            encounter.ContrahentsDistance = 120;
            encounter.PredefinedMonsters = new MonsterEncounter.EncounterConfig { level = 3, weight = 1, Monster = new[] { EnemyMonster, DummyMonster } };
            Script<StartCombatScreenTrigger>(go, ScriptAsset<DialogueAction>(n => { n.Text = "The imp bares its thorns!"; n.IsNarration = true; n.AutoCloseTime = 0.5f; }));
            go.SetActive(true);
        };
    }

    /// <summary>
    /// Gives the game's Prefabs its damage numbers and effects.
    /// </summary>
    public static void FillCombatPrefabs(Prefabs prefabs)
    {
        // GetField looks up each recorded name at run time. The value is written into the given
        // Prefabs instance, not into the type.
        foreach (var (field, prefab) in combatPrefabs)
        {
            typeof(Prefabs).GetField(field).SetValue(prefabs, prefab);
        }
    }

    public static MonsterPortrait Portrait(GameObject go)
    {
        var portrait = go.AddComponent<MonsterPortrait>();
        var sprite = Make.Sprite<tk2dClippedSprite>(go.transform, "Sprite");
        Make.Set(portrait, "sprite", sprite);
        Make.Set(portrait, "animator", sprite.gameObject.AddComponent<tk2dSpriteAnimator>());
        return Make.Fill(portrait);
    }

    /// <summary>
    /// Every effect helper here times its single hit at 0.2, inside the 1-second Duration that
    /// Skill gives each action.
    /// </summary>
    static void Damage(GameObject skill, EDamageType type, EElement element, float multiplier)
    {
        var damage = skill.AddComponent<ActionDamage>();
        damage.Type = type;
        damage.Element = element;
        damage.DamageMultiplicator = multiplier;
        damage.HitTimings = new List<float> { 0.2f };
    }

    static void Heal(GameObject skill, float amount, float scaleMagic)
    {
        var heal = skill.AddComponent<ActionHeal>();
        heal.HealAmount = amount;
        heal.ScaleMagic = scaleMagic;
        heal.HealTimings = new List<float> { 0.2f };
    }

    // A passive skill that raises one stat.
    static PassiveImproveStat ImproveStat(string name, string icon, string description, EStat stat, int value)
    {
        var passive = Add(Prefab(name).AddComponent<PassiveImproveStat>());
        passive.Name = name;
        passive.Icon = icon;
        passive.Description = description;
        passive.Stat = stat;
        passive.Value = value;
        return passive;
    }
}
