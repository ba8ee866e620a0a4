/*
 * Presents one enemy card at combat start, mirrored to the enemy side. It shows the sprite playing
 * its idle animation, level and name, base stats, and passive icons in a two-column grid. A null
 * monster hides the contents and dims the background. SetMonster fills the card, then scales and
 * slides it in after the given delay. Close slides it out and disables the attached
 * MonsterVisuals. Passive icon sprites are created on demand and reused across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemyStartCombatSummary : MonoBehaviour {
    public tk2dSprite MonsterSprite;
    public tk2dSprite Background;
    public tk2dSpriteAnimator MonsterAnimator;
    public BaseStatsView BaseStats;
    public tk2dTextMesh Name;
    public GameObject Root;

    public GameObject SkillsRoot;
    public GameObject PassivePrefab;

    public float NameOffsetNormal;
    public float NameOffsetMirrored;

    protected Vector3 originPosition;

    protected MonsterVisuals monsterVisuals;

    protected Color originalColor;

    protected Monster monster;

    protected List<tk2dSprite> skills = new List<tk2dSprite>();

    void Awake() {
        originPosition = this.transform.localPosition;
        // Added once here; SetMonster calls Init for each monster and Close calls Disable.
        monsterVisuals = MonsterSprite.gameObject.AddComponent<MonsterVisuals>();
        originalColor = Background.color;
    }

    void Update() {

    }

    public void SetMonster(Monster monster, float delay) {
        Root.SetActive(monster != null);
        this.monster = monster;
        // The enemy side, opposite the combat direction.
        int direction = -CombatController.Instance.Direction;

        // An empty slot keeps the card visible at 30% brightness.
        Background.color = monster != null ? originalColor : new Color(originalColor.r * 0.3f, originalColor.g * 0.3f, originalColor.b * 0.3f);
        Background.scale = new Vector3(direction, 1, 1);
        if (monster != null) {
            MonsterSprite.spriteId = monster.Sprite.spriteId;
            MonsterAnimator.Library = monster.Animator.Library;
            // Each enemy starts its idle animation 0.2 seconds further in than the previous one,
            // so they are out of step.
            MonsterAnimator.PlayFrom("idle", CombatController.Instance.Enemies.IndexOf(monster) * 0.2f);
            Name.text = "Lvl " + GameDefines.FormatTextAsInfo(monster.Level.ToString()) + " " + monster.Name;
            BaseStats.DisplayBaseStats(monster);

            // Sprite and stats go on the direction side and the passives on the opposite side.
            MonsterSprite.transform.localPosition = Utils.VectorChangeX(MonsterSprite.transform.localPosition, Mathf.Abs(MonsterSprite.transform.localPosition.x) * direction);
            SkillsRoot.transform.localPosition = Utils.VectorChangeX(SkillsRoot.transform.localPosition, Mathf.Abs(SkillsRoot.transform.localPosition.x) * -direction);
            BaseStats.transform.localPosition = Utils.VectorChangeX(BaseStats.transform.localPosition, Mathf.Abs(BaseStats.transform.localPosition.x) * direction);
            Name.transform.localPosition = Utils.VectorChangeX(Name.transform.localPosition, direction == -1 ? NameOffsetNormal : NameOffsetMirrored);
            MonsterSprite.FlipX = direction == -1;

            // Hides every pooled icon first, so extras left from a monster with more passives stay
            // hidden.
            foreach (var skill in skills) {
                skill.gameObject.SetActive(false);
            }

            monsterVisuals.Init(monster);
            for (int i = 0; i < monster.SkillManager.Passives.Count; i++) {
                // The pool grows only when this monster has more passives than any earlier one.
                if (i >= skills.Count) {
                    GameObject newSkill = GameObject.Instantiate<GameObject>(PassivePrefab);
                    tk2dSprite newSkillSprite = newSkill.GetComponent<tk2dSprite>();
                    newSkill.transform.SetParent(SkillsRoot.transform, false);
                    skills.Add(newSkillSprite);
                }

                var passive = monster.SkillManager.Passives[i];
                var sprite = skills[i];
                sprite.gameObject.SetActive(true);

                int row = i / 2;
                int column = i % 2; //0 - left; 1 - right

                int maxRowNum = Mathf.CeilToInt(monster.SkillManager.Passives.Count / 2f);

                float xPos = 0;
                // A lone last icon in an odd count is centred. With 3 passives the x positions are
                // -9, 9 and 0.
                if (i == monster.SkillManager.Passives.Count - 1 && column == 0) { //if last and odd
                    xPos = 0;
                } else if (column == 0) {
                    xPos = -9;
                } else {
                    xPos = 9;
                }

                // Rows are 18 apart and centred on zero. With 2 rows, row 0 sits at 9 and row 1 at
                // -9.
                float yPos = (-row + maxRowNum * 0.5f - 0.5f) * 18;
                sprite.transform.localPosition = new Vector3(xPos, yPos, -0.1f);

                sprite.SetSprite(passive.GetIcon());
            }
        }
        // The card enters from 155 units to the right. When direction is 1, both points are
        // mirrored across x.
        Vector3 offsetPos = originPosition + Vector3.right * 155;
        Vector3 targetPos = originPosition;
        Vector2 startScale = new Vector2(1, 0);
        if (direction == 1) {
            targetPos.x *= -1;
            offsetPos.x *= -1;
        }

        // The start state is applied at once, so the card stays hidden in its entry pose during
        // the delay.
        this.transform.localScale = startScale;
        this.transform.localPosition = offsetPos;
        ScaleTween.StartTween(this.gameObject, startScale, Vector2.one, 0.2f, ScaleTween.Type.Linear, delay);
        PositionTween.StartTween(this.gameObject, offsetPos, targetPos, 0.2f, PositionTween.Type.Decelerated, delay);
    }

    public void Close() {
        Vector3 pos = originPosition;
        Vector3 offsetPos = originPosition + Vector3.right * 155;

        // A combat Direction of -1 is the same case as direction 1 in SetMonster, so it mirrors
        // the same way.
        if (CombatController.Instance.Direction == -1) {
            offsetPos.x *= -1;
            pos.x *= -1;
        }
        PositionTween.StartTween(this.gameObject, pos, offsetPos, 0.1f, PositionTween.Type.Linear);
        monsterVisuals.Disable();
    }
}
