/*
 * A card summarising one monster at combat start, showing its sprite, five stats and name. The
 * card is mirrored to match the combat direction and slides and grows in from the side. SetMonster
 * binds a monster, or hides Root for null, and starts the entrance tweens after the given delay;
 * Close slides the card back out. SetSelected stores a selection index, negative meaning none,
 * that numbers the name. UpdateVisuals then tints the whole card from that index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class MonsterStartCombatSummary : MonoBehaviour
{
    public tk2dSprite MonsterSprite;
    public tk2dSprite Background;
    public tk2dSpriteAnimator MonsterAnimator;
    public tk2dTextMesh AttackValue;
    public tk2dTextMesh MagicValue;
    public tk2dTextMesh DefenseValue;
    public tk2dTextMesh HealthValue;
    public tk2dTextMesh ManaValue;
    public tk2dTextMesh Name;
    public GameObject Root;
    public GameObject StatsRoot;
    public MenuListItem MenuItem;
    public tk2dSprite ConfirmOverlay;
    public List<tk2dSprite> StatIcons;
    public List<Color> SelectedMonsterColors;
    public List<Color> SelectedBackgroundColors;
    public Color InactiveBackgroundColor;
    public float NameOffsetNormal;
    public float NameOffsetMirrored;

    protected Vector3 originPosition;
    protected MonsterVisuals monsterVisuals;
    protected ColorTweenOverwriter overwriter;
    protected List<tk2dSprite> skills = new List<tk2dSprite>();

    public Monster Monster { get; protected set; }
    public int SelectedMonsterIndex{ get; protected set; }


    void Awake()
    {
        // The origin position is captured once; both the entrance and exit tweens are computed
        // from it.
        originPosition = transform.localPosition;
        monsterVisuals = MonsterSprite.gameObject.AddComponent<MonsterVisuals>();
        overwriter = GetComponent<ColorTweenOverwriter>();
    }

    void Update()
    {
    }

    public void SetMonster(Monster monster, float delay)
    {
        Root.SetActive(monster != null);

        this.Monster = monster;
        int direction = CombatController.Instance.Direction;
        if (monster != null) {

            MonsterSprite.spriteId = monster.Sprite.spriteId;
            MonsterAnimator.Library = monster.Animator.Library;
            // The idle animation starts on a frame equal to the monster's index in the enemy list,
            // so cards are offset in their animation.
            MonsterAnimator.PlayFromFrame("idle", CombatController.Instance.Enemies.IndexOf(monster));
            AttackValue.text = monster.CurrentStats.attack.ToString();
            MagicValue.text = monster.CurrentStats.magic.ToString();
            DefenseValue.text = monster.CurrentStats.defense.ToString();
            HealthValue.text = monster.CurrentStats.health.ToString();
            ManaValue.text = monster.CurrentStats.mana.ToString();

            monsterVisuals.Init(this.Monster);

            ConfirmOverlay.FlipX = (direction == -1) ? true : false;
            // Abs times direction puts these children on the side set by direction: an x of 40 or
            // -40 becomes 40 for direction 1 and -40 for -1.
            MonsterSprite.transform.localPosition = Utils.VectorChangeX(MonsterSprite.transform.localPosition, Mathf.Abs(MonsterSprite.transform.localPosition.x) * direction);
            StatsRoot.transform.localPosition = Utils.VectorChangeX(StatsRoot.transform.localPosition, Mathf.Abs(StatsRoot.transform.localPosition.x) * direction);
            MenuItem.boundingSprite.transform.localPosition = Utils.VectorChangeX(MenuItem.boundingSprite.transform.localPosition, Mathf.Abs(MenuItem.boundingSprite.transform.localPosition.x) * direction);
            Name.transform.localPosition = Utils.VectorChangeX(Name.transform.localPosition, direction == 1 ? NameOffsetNormal : NameOffsetMirrored);

            foreach(tk2dSprite sprite in skills)
            {
                sprite.gameObject.SetActive(false);
            }

            // Scale x is set to exactly the direction, mirroring the sprite for -1 and replacing
            // any other x scale.
            MonsterSprite.transform.localScale = Utils.VectorChangeX(MonsterSprite.transform.localScale, direction);
        }
        

        // The background is flipped even when no monster is bound.
        Background.FlipX = (direction == -1) ? true : false;

        // The start is 185 units left of the origin. For an origin x of 100 it slides from -85 to
        // 100, and mirrored it goes from 85 to -100.
        Vector3 pos = originPosition - (Vector3.right * 185);
        Vector3 targetPos = originPosition;
        if (direction == -1)
        {
            targetPos.x *= -1;
            pos.x *= -1;
        }

        // Scale starts at (1, 0), so the card grows vertically from flat while it slides in over
        // 0.2 s.
        transform.localScale = Vector2.right;
        transform.localPosition = pos;

        ScaleTween.StartTween(gameObject, Vector2.right, Vector2.one, 0.2f, ScaleTween.Type.Linear, delay);
        PositionTween.StartTween(gameObject, pos, targetPos, 0.2f, PositionTween.Type.Decelerated, delay);
    }

    public void Close()
    {
        // Uses the same two positions as SetMonster, run in reverse over 0.1 s; scale is left as
        // it is.
        Vector3 pos = originPosition - (Vector3.right * 185);
        Vector3 targetPos = originPosition;
        if (CombatController.Instance.Direction == -1)
        {
            pos.x *= -1;
            targetPos.x *= -1;
        }

        PositionTween.StartTween(gameObject, targetPos, pos, 0.1f, PositionTween.Type.Linear, 0);
        monsterVisuals.Disable();
    }

    public void SetSelected(int index)
    {
        SelectedMonsterIndex = index;
        if (this.Monster != null)
        {
            //Display SelectedMonsterIndex
            if(index >= 0)
                Name.text = GameDefines.RGBToHex(SelectedMonsterColors[SelectedMonsterIndex]) + (SelectedMonsterIndex + 1) + ". " + GameDefines.ColorCodeNormal + this.Monster.Name;
            else
                Name.text = this.Monster.Name;
        }

        UpdateVisuals();
    }

    private void UpdateVisuals()
    {
        // A selected card is gray; an unselected one is dimmed to 0.35.
        Color color =  SelectedMonsterIndex >= 0 ? Color.gray : new Color(0.35f ,0.35f ,0.35f);
        MonsterSprite.color = color;
        Name.color = color;
        AttackValue.color = color;
        MagicValue.color = color;
        DefenseValue.color = color;
        HealthValue.color = color;
        ManaValue.color = color;

        foreach(tk2dSprite sprite in StatIcons)
        {
            sprite.color = color;
        }

        if(SelectedMonsterIndex >= 0)
        {
            // SelectedBackgroundColors needs an entry for each selection index too.
            Background.color = SelectedBackgroundColors[SelectedMonsterIndex];
        }
        else
        {
            Background.color = InactiveBackgroundColor;
        }

        // Runs last, after every colour on the card has been assigned.
        overwriter.UpdateOriginColor();
    }
}
