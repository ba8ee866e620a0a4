/*
 * An info panel that slides in beside a combat monster, showing its level, health, stats, portrait
 * and passive skills, with an arrow pointing at it. ShowMonsterInfo works out a position from the
 * monster's camera-relative position and the combat direction. It tweens the panel in when no
 * monster was shown before and otherwise jumps straight there. UpdateMonsterInfo fills the content
 * and reuses the skill rows it has already created. Hide slides the panel out and clears the
 * stored monster, so the next show animates again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterInfo : MonoBehaviour
{
    public tk2dTiledSprite Background;
    public BaseStatsView Stats;
    public MonsterPortrait MonsterPortrait;
    public GameObject SkillsRoot;
    public GameObject SkillInfoPrefab;
    public tk2dTextMesh Headline;
    public tk2dTextMesh Health;
    public tk2dSprite Arrow;

    public float SkillSpacing = 15f;
    public float OffsetAboveMonster = 32f;

    protected Monster monster;
    private Vector3 originPos;
    private Vector2 originalBackgroundSize;
    private List<SkillMenuItem> skills = new List<SkillMenuItem>();

    public void ShowMonsterInfo(Monster monster)
    {
        this.gameObject.SetActive(true);

        float moveIn = 0;
        Vector3 targetPos = originPos;
        // Mirrors the panel to the combat side: an origin x of -120 becomes 120 for direction 1
        // and -120 for -1.
        targetPos.x = Mathf.Abs(targetPos.x) * GameController.Instance.Combat.Direction;

        Vector3 monsterPos = monster.transform.position - CameraController.Instance.transform.position;
        // Height is the monster's camera-relative y plus OffsetAboveMonster plus half of the
        // monster's half-height and the background height together, rounded.
        targetPos.y = Mathf.RoundToInt(monsterPos.y + OffsetAboveMonster + (monster.Sprite.GetUntrimmedBounds().extents.y + Background.dimensions.y) / 2);
        
        float arrowX = Mathf.RoundToInt(monsterPos.x - targetPos.x);
        // The panel moves inward only when the arrow would come within 50 units of its edge. With
        // target x 100 and arrow x 70, moveIn is -20, so the panel goes to 80 and the arrow to 90,
        // and both still point at 170.
        moveIn = Mathf.Min(0, Mathf.Abs(targetPos.x) - Mathf.Abs(arrowX) - 50);
        targetPos.x += moveIn * GameController.Instance.Combat.Direction;
        arrowX -= moveIn * GameController.Instance.Combat.Direction;
        float arrowY = Mathf.RoundToInt((-Background.dimensions.y - Arrow.GetUntrimmedBounds().size.y) / 2);

        Arrow.transform.localPosition = new Vector3(arrowX, arrowY, 0);

        // On a first show the background widens by the inward shift and moves half of it sideways.
        // The tween then starts one panel width further out.
        if (this.monster == null)
        {
            Vector3 animationStart = targetPos;
            Background.dimensions = new Vector2(originalBackgroundSize.x - moveIn, Background.dimensions.y);
            Background.transform.localPosition = Utils.VectorChangeX(Background.transform.localPosition, -moveIn / 2);
            animationStart.x += Background.dimensions.x * GameController.Instance.Combat.Direction;
            PositionTween.StartTween(gameObject, animationStart, targetPos, 0.1f, PositionTween.Type.Linear, 0);
        }
        else
            transform.localPosition = targetPos;

        UpdateMonsterInfo(monster);

        // The monster is stored last, so the null check above still sees the previously shown one.
        this.monster = monster;
    }

    protected void UpdateMonsterInfo(Monster monster)
    {
        Stats.DisplayBaseStats(monster);
        MonsterPortrait.SetMonster(monster);
        MonsterPortrait.SetSelected(true);

        Headline.text = "Lvl " + GameDefines.FormatTextAsInfo(monster.Level.ToString()) + " " + monster.Name;
        Health.text = GameDefines.FormatTextAsInfo(monster.CurrentHealth.ToString()) + "/" + monster.MaxHealth.ToString();

        //Keep track of created Skills, so they can be reused
        for (int i = 0; i < skills.Count; i++)
        {
            skills[i].SetSkill(null);
        }

        //Display PassiveSkills
        for (int i = 0; i < monster.SkillManager.Passives.Count; i++)
        {
            if (i >= skills.Count)
            {
                GameObject go = GameObject.Instantiate(SkillInfoPrefab);
                go.transform.SetParent(SkillsRoot.transform, false);
                SkillMenuItem item = go.GetComponent<SkillMenuItem>();
                skills.Add(item);
            }

            skills[i].SetSkill(monster.SkillManager.Passives[i]);
            // Rows stack downward SkillSpacing apart at z -0.1.
            Vector3 pos = new Vector3(0, -i * SkillSpacing, -0.1f);
            skills[i].transform.localPosition = pos;
        }

        // Height is the passive count times the spacing plus 24, never less than the original
        // height. Three passives at 15 give 69.
        float backgroundHeight = (monster.SkillManager.Passives.Count * SkillSpacing) + 24;
        float spriteHeight = Mathf.Max(backgroundHeight, originalBackgroundSize.y);
        Background.dimensions = new Vector2(Background.dimensions.x, spriteHeight);
    }

    public void Hide()
    {
        if (monster != null)
        {
            Vector3 targetPos = transform.localPosition;
            // Slides out by one panel width toward the combat side, mirroring the entry path.
            targetPos.x += Background.dimensions.x * GameController.Instance.Combat.Direction;
            PositionTween.StartTween(gameObject, transform.localPosition, targetPos, 0.1f, PositionTween.Type.Linear, 0f);
            monster = null;
        }
    }

    private void Awake()
    {
        originPos = transform.localPosition;
        originalBackgroundSize = Background.dimensions;
    }

    private void Start()
    {
        this.gameObject.SetActive(false);
    }

    private void Update()
    {

    }
}
