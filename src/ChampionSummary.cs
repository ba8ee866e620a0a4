/*
 * Fills one champion list entry with the monster's level, name, sprite and idle animation, and
 * rates it with stars. Passing null to SetMonster hides Root and keeps the earlier values. Awake
 * adds the MonsterVisuals that SetMonster initialises. Each frame Update pulses the first score
 * stars in orange and greys out the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChampionSummary : MonoBehaviour {

    public Monster          Monster { get; protected set; }
    public int              LevelValue { get; protected set; }
    
    public tk2dTextMesh             Level;
    public tk2dTextMesh             Name;
    public tk2dSprite               MonsterSprite;
    public tk2dSpriteAnimator       MonsterAnimator;
    public GameObject               Root;
    public MenuListItem             MenuItem;
    public tk2dSlicedSprite         Background;
    public List<tk2dSprite>         Stars;

    protected MonsterVisuals        monsterVisuals;
    protected int                   score;

    public void SetMonster(Monster monster)
    {
        Root.gameObject.SetActive(monster != null);
        this.Monster    = monster;

        if (monster != null)
        {
            MonsterSprite.gameObject.SetActive(true);
            Level.gameObject.SetActive(true);

            // The level is the larger of the champion passive's EncounterLevel and the minimum
            // enemy level for the player's rank. For example, passive 8 and rank minimum 12 give
            // 12.
            LevelValue              = Mathf.Max(monster.GetComponent<SkillManager>().GetChampionPassive().EncounterLevel, PlayerController.Instance.Rank.GetMinimumEnemyLevel());
            Level.text              = "Lvl " + LevelValue;
            Name.text               = monster.Name;
            
            MonsterSprite.spriteId      = monster.GetComponent<tk2dBaseSprite>().spriteId;
            

            MonsterAnimator.Library = monster.GetComponent<tk2dSpriteAnimator>().Library;
            MonsterAnimator.Play("idle");

            Vector3 position                = MonsterSprite.transform.localPosition;
            // Sets the sprite's y to round(-height / 2 + 5) from its untrimmed bounds. For
            // example, a height of 40 gives -15.
            position.y                      = Mathf.RoundToInt(-MonsterSprite.GetUntrimmedBounds().size.y / 2 + 5);
            MonsterSprite.transform.localPosition = position;

            monsterVisuals.Init(monster);
            
            // Sets how many stars Update lights.
            score = ProgressManager.Instance.GetChampionScore(monster);
        }
    }

    private void Awake()
    {
        // Added in Awake so it exists before SetMonster calls Init on it.
        monsterVisuals  = MonsterSprite.gameObject.AddComponent<MonsterVisuals>();
    }


    private void Update()
    {
        for (int i = 0; i < Stars.Count; i++)
        {
            if (i < score)
            {
                // Each star gets its own speed (3 + i) and phase (i). Star 0 swings at 3 rad/s,
                // star 2 at 5 rad/s, and the green channel moves between 0.2 and 0.4.
                float sine      = Mathf.Sin(Time.timeSinceLevelLoad * (3 + i) + i);
                Stars[i].color  = new Color(0.5f, 0.3f + 0.1f * sine, 0);
            }
            else
            {
                // Stars at or past the score are grey; a score above Stars.Count lights them all.
                Stars[i].color = GameDefines.Gray;
            }
        }
    }

}
