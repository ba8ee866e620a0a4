/*
 * Drives the game with scripted key presses and frame waits to check combat: starting an
 * encounter, picking fighters, player skills and items, the enemy turn and upkeep, damage math,
 * shields and buff caps, particles, time scale, passives and enemy action choice. CombatPlay gives
 * each test the combat controller, a check on the game state machine, lookup of a party monster by
 * name, and a helper that enters the scripted encounter with three fighters. Most assertions read
 * Game.Screen() text, so each one depends on the exact keys and wait lengths sent before it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public abstract class CombatPlay : Play
{
    protected CombatController Combat => CombatController.Instance;
    /// <summary>
    /// True only once the game state itself has switched to Combat, not merely when a combat
    /// controller exists.
    /// </summary>
    protected bool InCombat => GameController.Instance.GameState.State.IsState(GameStateManager.GameStates.Combat);

    /// <summary>
    /// First throws when no active monster has that name, so a renamed fighter fails the test at
    /// this lookup.
    /// </summary>
    protected Monster Party(string name) => PlayerController.Instance.Monsters.Active.First(m => m.Name == name);

    // Walks into the encounter left of the spawn and picks the three fighters in list order.
    protected void StartEncounterCombat()
    {
        Game.Start(true);
        // Each down moves the picker one entry before the next confirm; the first test shows the
        // order this yields: Stone Turtle, Wind Sprite, Ember Pup.
        Keys("left 30", "wait 60", "confirm", "down", "confirm", "down", "confirm", "wait 60");
    }
}

public class CombatTests : CombatPlay
{

    [Fact]
    public void TouchingTheEncounterStartsCombatWithThePickedFighters()
    {
        Game.Start(true);
        // Thirty frames of walking left reach the encounter, and combat starts on contact, before
        // any confirm.
        Keys("left 30");
        Assert.True(InCombat);
        Assert.Equal(new[] { "Bramble Imp", "Training Dummy" }, Combat.Enemies.Select(m => m.Name));
        Assert.All(Combat.Enemies, m => Assert.Equal(3, m.Level));

        // The encounter's script runs as the start-combat screen opens.
        Keys("wait 20");
        Assert.Contains("The imp bares its thorns!", Game.Screen());
        Keys("wait 40");
        Assert.Contains("Lvl 3 Bramble Imp", Game.Screen());
        Assert.Contains("> Stone Turtle", Game.Screen());
        // After the first pick the list numbers the chosen fighters, so "1. Stone Turtle" shows
        // the turtle is picked first.
        Keys("confirm", "down");
        Assert.Contains("  1. Stone Turtle", Game.Screen());
        Keys("confirm", "down", "confirm", "wait 60");
        Assert.Equal(new[] { "Stone Turtle", "Wind Sprite", "Ember Pup" }, Combat.PlayerMonsters.Select(m => m.Name));
        Assert.True(Combat.IsPlayerTurn);
        // The first picked fighter is the first to act.
        Assert.Same(Combat.PlayerMonsters[0], Combat.CurrentMonster);
        Assert.Contains("> Slash", Game.Screen());
        Assert.Contains("  Guard", Game.Screen());

        // A target picked the frame after the move to it takes the slash.
        Keys("confirm");
        var input = Rewired.ReInput.players.GetPlayer(0);
        input.SetAxis("Horizontal", 1f);
        Game.Wait(1);
        input.SetAxis("Horizontal", 0f);
        input.SetButton("JumpConfirm", true);
        Game.Wait(1);
        input.SetButton("JumpConfirm", false);
        Keys("wait 90");
        // Any enemy below its maximum health shows that the confirm hit, whichever enemy the move
        // selected.
        Assert.Contains(Combat.Enemies, m => m.CurrentHealth < m.MaxHealth);
    }

    [Fact]
    public void RandomEncounterCombatRunsToItsEnd()
    {
        Game.Start(true);
        Keys("1", "right 40", "interact", "wait 20", "left", "confirm", "wait 60");
        // The walking loop below only makes sense in this area, so the scene is checked first.
        Assert.Equal("MountainPath_North1", GameController.Instance.CurrentSceneName);
        // Alternates 90-frame walks right and left, at most 20 times, and stops as soon as combat
        // starts.
        for (int i = 0; i < 20 && !InCombat; i++)
        {
            Keys(i % 2 == 0 ? "right 90" : "left 90");
        }
        Assert.True(InCombat);
        // The encounter met by walking has type Normal.
        Assert.Equal(EEncounterType.Normal, Combat.CurrentEncounter.EncounterType);
        Keys("wait 60", "confirm", "down", "confirm", "down", "confirm", "wait 60", "o", "wait 60");
        Assert.Contains("Stars 5/5", Game.Screen());
        // Four confirms with waits step through the screens after the fight until exploring
        // resumes and the encounter is cleared.
        Keys("confirm", "wait 30", "confirm", "wait 30", "confirm", "wait 30", "confirm", "wait 60");
        Assert.True(GameController.Instance.GameState.State.IsState(GameStateManager.GameStates.Exploring));
        Assert.Null(Combat.CurrentEncounter);
    }

    [Fact]
    public void PlayerTurnRunsSkillsLowerLevelsAndItems()
    {
        Game.Start(true);
        // The debug key I grants the cheat items, the Healing Tonic among them.
        Keys("i", "left 30", "wait 60", "confirm", "down", "confirm", "down", "confirm", "wait 60");
        Monster imp = Combat.Enemies[0];
        // Enemy Info shows the enemy's panel until cancelled.
        Keys("left", "down", "down", "confirm", "wait 10");
        Assert.True(Combat.TargetSelector.IsEnemyInfo);
        Assert.Contains("250/250", Game.Screen());
        Keys("cancel", "right", "up", "confirm", "confirm", "wait 40");
        // Damage is measured as missing health, which counts everything the imp has taken since
        // the fight began.
        int slashed = imp.MaxHealth - imp.CurrentHealth;
        Assert.True(slashed > 0);
        Assert.Contains(slashed.ToString(), Game.Screen());
        Keys("wait 50");
        // The one slash so far sets the combo meter's hit counter to 1.
        Assert.Equal(1, Combat.ComboMeter.HitCounter);

        // The level button opens the lower levels of Bolt; level 1 costs 4 mana, not 12.
        // Holding the buff info key over Rally explains its buff.
        Keys("down");
        // Press holds the key for 5 frames and runs the check while it is held; after release the
        // text must be gone.
        Game.Press("buffinfo", 5, () => Assert.Contains("might", Game.Screen()));
        Assert.DoesNotContain("might", Game.Screen());
        Keys("up");
        Monster sprite = Party("Wind Sprite");
        int mana = sprite.CurrentMana;
        Keys("interact");
        Assert.True(CombatUIController.Instance.LevelSelect.IsOpen);
        // Down selects level 1 in the level list. Mana drops by 4, not 12, and the imp's total
        // damage grows past the slash.
        Keys("down", "confirm", "wait 5", "confirm", "wait 90");
        Assert.Equal(mana - 4, sprite.CurrentMana);
        Assert.True(imp.MaxHealth - imp.CurrentHealth > slashed);

        // The pup takes the Healing Tonic from the items and gives it to the hurt sprite.
        sprite.CurrentHealth = 50;
        Keys("left", "down", "confirm", "wait 10");
        Assert.Contains("> Healing Tonic", Game.Screen());
        Keys("confirm", "wait 5", "right", "confirm", "wait 90");
        // Health was set to 50, so the asserted 110 means the tonic restored 60.
        Assert.Equal(110, sprite.CurrentHealth);
        // The single tonic the cheat items granted is used up.
        Assert.Equal(0, PlayerController.Instance.Inventory.GetItemQuantity(Content.CombatPotion.GetComponent<BaseItem>()));
    }

    [Fact]
    public void EnemyTurnFollowsThePartyAndUpkeepTicksAtTurnStart()
    {
        StartEncounterCombat();
        Monster sprite = Party("Wind Sprite");
        Monster pup = Party("Ember Pup");
        // Each fighter attacks; then the enemies act and the party's next turn begins with upkeep.
        Keys("confirm", "confirm", "wait 90", "confirm", "confirm", "wait 90", "confirm", "confirm", "wait 90");
        Assert.False(Combat.IsPlayerTurn);
        // Party health before the enemies act, indexed in PlayerMonsters order for the comparison
        // below.
        int[] health = Combat.PlayerMonsters.Select(m => m.CurrentHealth).ToArray();
        // Poison and nearly full mana are set during the enemy turn, so both take effect at the
        // start of the party's next turn.
        sprite.BuffManager.AddDebuff(BuffManager.DebuffType.Poison);
        pup.CurrentMana = pup.MaxMana - 1;
        // Polls one frame at a time, for at most 300 frames, until the player's turn returns.
        for (int i = 0; i < 300 && !Combat.IsPlayerTurn; i++)
        {
            Game.Wait(1);
        }
        // The enemies' skills hit the party before the player's upkeep has resolved.
        Assert.True(Combat.IsPlayerTurn);
        Assert.Contains(Combat.PlayerMonsters, m => m.CurrentHealth < health[Combat.PlayerMonsters.IndexOf(m)]);
        int spriteHealth = sprite.CurrentHealth;
        Keys("wait 60");
        // The poison tick lands only after the turn has begun and 60 more frames have passed.
        Assert.True(sprite.CurrentHealth < spriteHealth);
        // Regeneration stops at the maximum.
        Assert.Equal(pup.MaxMana, pup.CurrentMana);
    }

    [Fact]
    public void DamageFollowsDefenceAndCritsMultiplyIt()
    {
        StartEncounterCombat();
        Monster turtle = Combat.CurrentMonster;
        Monster imp = Combat.Enemies[0];
        BaseAction slash = turtle.SkillManager.Actions[0];
        int estimate = slash.GetComponent<ActionDamage>().PrecalculateDamage(slash, turtle, imp, imp);
        // Defence fraction = def / ((level + 12) * 5 + def). For a level 3 imp with defence 25
        // this is 25 / (75 + 25) = 0.25.
        float defence = (float)imp.CurrentStats.defense / ((imp.Level + 12) * 5 + imp.CurrentStats.defense);
        // The estimate is attack × 1.25 × 0.97 × (1 − fraction), rounded. With attack 20 and
        // fraction 0.25 that is 18.19, giving 18.
        Assert.Equal(Mathf.RoundToInt(turtle.CurrentStats.attack * 1.25f * 0.97f * (1 - defence)), estimate);

        // A passive of +100% crit chance makes every hit a crit of 1.5 times the rolled damage.
        var sure = new GameObject("Sure Crit").AddComponent<PassiveImproveStat>();
        sure.Stat = EStat.CritChance;
        sure.Value = 1f;
        turtle.SkillManager.Passives.Add(sure);
        Keys("confirm", "confirm", "wait 90");
        int dealt = imp.MaxHealth - imp.CurrentHealth;
        // The lowest crit is 1.5 × the estimate, which already uses the 0.97 low roll, and the
        // highest scales by 1.03 / 0.97. Each bound has 1 of rounding slack: an estimate of 18
        // gives 26 to about 29.7.
        Assert.InRange(dealt, estimate * 1.5f - 1, estimate * 1.5f * 1.03f / 0.97f + 1);
    }

    [Fact]
    public void ShieldsAbsorbFirstAndBuffsAndDebuffsDoNotStack()
    {
        StartEncounterCombat();
        Monster imp = Combat.Enemies[0];
        int health = imp.CurrentHealth;
        imp.Shield = 30;
        // A 30 shield absorbs the whole 10, leaving 20 and the health untouched. The next 50 uses
        // up the remaining 20, and 30 reaches health.
        imp.Hit(10, false, EElement.Neutral, 0f);
        Assert.Equal((health, 20), (imp.CurrentHealth, imp.Shield));
        imp.Hit(50, false, EElement.Neutral, 0f);
        Assert.Equal((health - 30, 0), (imp.CurrentHealth, imp.Shield));

        // Guard gives the turtle its shield through the action pipeline.
        Monster turtle = Combat.CurrentMonster;
        Keys("down", "confirm", "wait 90");
        // Guard's shield is 40 plus the turtle's defence.
        Assert.Equal(40 + turtle.CurrentStats.defense, turtle.Shield);

        Monster pup = Party("Ember Pup");
        float attack = pup.BuffManager.GetAttackDamageMultiplier(EDamageType.Physical);
        pup.BuffManager.AddBuff(BuffManager.BuffType.Might);
        float might = pup.BuffManager.GetAttackDamageMultiplier(EDamageType.Physical);
        pup.BuffManager.AddBuff(BuffManager.BuffType.Might);
        Assert.True(might > attack);
        // A second Might leaves the multiplier unchanged: the same buff does not stack.
        Assert.Equal(might, pup.BuffManager.GetAttackDamageMultiplier(EDamageType.Physical));

        // Hex casts two poisons, but without a passive that raises the cap only one stack lands.
        Keys("down", "down", "confirm", "wait 5", "confirm", "wait 90");
        Assert.Equal(1, imp.BuffManager.GetDebuffStackCount(BuffManager.DebuffType.Poison));

        // A health bar cleaned up while it highlights a buff shows the first buff of its next fight.
        HealthBar bar = pup.HealthBar;
        pup.BuffManager.AddBuff(BuffManager.BuffType.Sorcery);
        bar.Cleanup();
        // Init rebinds the cleaned bar to the pup, as a new fight would, while the Sorcery
        // highlight was still active at cleanup.
        bar.Init(pup);
        pup.BuffManager.AddBuff(BuffManager.BuffType.Glory);
        Assert.True(bar.BuffView.BuffIcon.gameObject.activeSelf);
    }

    [Fact]
    public void AParticleForEachTargetKeepsItsTargetWhenAnotherDies()
    {
        StartEncounterCombat();
        Monster imp = Combat.Enemies[0], dummy = Combat.Enemies[1];
        // A runtime action with a long Duration outlives its particle flight. It targets both
        // enemies, so one particle flies to each.
        var volley = new GameObject("Volley").AddComponent<BaseAction>();
        volley.Duration = 100f;
        volley.Caster = Combat.PlayerMonsters[0];
        volley.Target = new MonsterList(Combat.Enemies.ToList());
        var move = volley.gameObject.AddComponent<ActionMovingParticle>();
        move.ParticleEffect = new GameObject("Spark").AddComponent<ParticleSystem>().gameObject;
        move.moveDuration = 1f;
        Keys("wait 1");
        // The imp is killed one frame after launch, while both particles are still flying.
        imp.Hit(imp.MaxHealth, false, EElement.Neutral, 0f);
        imp.CheckDeath();
        // The dummy's particle flies on to the dummy.
        Keys("wait 30");
        // Collects the x positions of the particle objects still in the scene. Two remain, and one
        // of them is at the dummy.
        var sparks = Object.FindObjectsOfType(typeof(ParticleAutoDestroyer)).Select(p => ((Component)p).transform.position.x).ToList();
        Assert.Equal(2, sparks.Count);
        Assert.Contains(dummy.transform.position.x, sparks);
    }

    [Fact]
    public void OverlappingSlowdownsGiveTheGameItsSpeedBack()
    {
        StartEncounterCombat();
        var first = new GameObject("Slow").AddComponent<ActionSlowDown>();
        var second = new GameObject("Slower").AddComponent<ActionSlowDown>();
        // The second slowdown starts after a 0.01 delay and lasts 2, so it overlaps the first,
        // which uses its defaults.
        second.Delay = 0.01f;
        second.Duration = 2f;
        Keys("wait 1");
        // One frame in, the time scale reads 0.01, compared to 4 decimal places.
        Assert.Equal(0.01f, Time.timeScale, 4);
        // The first ends before the second; then both factors are out again.
        Keys("wait 90");
        // Once the second has run out and disabled itself, the scale must be back to exactly 1.
        Assert.False(second.enabled);
        Assert.Equal(1f, Time.timeScale, 4);
    }

    [Fact]
    public void ReviveAllCriticalMassAndSupplyReachTheirOwnSide()
    {
        StartEncounterCombat();
        Monster turtle = Combat.CurrentMonster;
        Monster sprite = Party("Wind Sprite");
        Monster imp = Combat.Enemies[0];

        // A revive of all allies brings back the fallen among them.
        sprite.Hit(sprite.MaxHealth, false, EElement.Neutral, 0f);
        sprite.CheckDeath();
        Keys("wait 90");
        Assert.True(sprite.IsDead());
        var revive = new GameObject("Revive All").AddComponent<BaseAction>();
        revive.Duration = 100f;
        revive.gameObject.AddComponent<ActionRevive>();
        // The target list is the whole party, including the dead sprite.
        revive.Target = new MonsterList(Combat.PlayerMonsters);
        Keys("wait 60");
        Assert.False(sprite.IsDead());

        // A critical hit buffs the caster, and the buff hooks run on it: its buffing shield shields the caster.
        turtle.SkillManager.Passives.Add(new GameObject("Buffing Shield").AddComponent<PassiveBuffingShield>());
        var mass = new GameObject("Critical Mass").AddComponent<PassiveCriticalMass>();
        // With Chance 1 the passive always triggers. Caster is set on the slash because the
        // passive buffs the action's caster.
        mass.Chance = 1f;
        BaseAction slash = turtle.SkillManager.Actions[0];
        slash.Caster = turtle;
        float damage = 10f;
        mass.OnActionDamageHit(slash.GetComponent<ActionDamage>(), imp, ref damage, true);
        Assert.True(turtle.Shield > 0);
        // The imp was the target, not the caster, so it gains no shield.
        Assert.Equal(0, imp.Shield);

        // An enemy's supply heals the enemies.
        new GameObject("Supply").AddComponent<PassiveSupply>().OnMonsterUpkeep(imp);
        // Supply's upkeep, run for the imp, leaves an unresolved upkeep trigger on every enemy and
        // none on the party.
        Assert.All(Combat.Enemies, m => Assert.True(m.HasUnresolvedUpkeepTrigger()));
        Assert.DoesNotContain(Combat.PlayerMonsters, m => m.HasUnresolvedUpkeepTrigger());
    }

    [Fact]
    public void EnemyAiPaysForItsSkillAndHealsOnlyHurtAllies()
    {
        StartEncounterCombat();
        Monster imp = Combat.Enemies[0];
        Monster dummy = Combat.Enemies[1];
        string Pick()
        {
            // Resets the AI and clears the shared action pool before every pick, so no earlier
            // pick carries over.
            imp.AI.ResetAI();
            Combat.MonsterAI.ActionPool.Clear();
            return imp.AI.PickAction().Name;
        }

        imp.CurrentMana = 0;
        // With no mana, 20 picks in a row give only Slash or Attack.
        Assert.All(Enumerable.Range(0, 20).Select(_ => Pick()), name => Assert.Contains(name, new[] { "Slash", "Attack" }));

        imp.CurrentMana = imp.MaxMana;
        // With full mana but no hurt ally, Mend never comes up in 20 picks.
        Assert.DoesNotContain("Mend", Enumerable.Range(0, 20).Select(_ => Pick()));

        dummy.CurrentHealth = 1;
        string picked = "";
        // The dummy is now at 1 health. Picks may land elsewhere, so the loop tries up to 50 times
        // until Mend comes up.
        for (int i = 0; i < 50 && picked != "Mend"; i++)
        {
            picked = Pick();
        }
        Assert.Equal("Mend", picked);
        // Picking Mend marks the dummy as about to be healed.
        Assert.True(dummy.AI.WillReceiveHeal);
    }
}
