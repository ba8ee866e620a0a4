/*
 * One row of the experience screen, showing a single monster's sprite, level and experience bar.
 * It applies gains to that monster and spawns level-up effects. SetMonster binds the monster, or
 * hides the row for null, and refreshes the labels. ExpScreen then calls AddExp followed by
 * UpdateExpValues for each gain.
 */
using UnityEngine;

public class ExpSummary : MonoBehaviour
{
    public tk2dTextMesh ExpValue;
    public tk2dTextMesh NextValue;
    public tk2dTextMesh Level;
    public tk2dSprite MonsterSprite;
    public tk2dSpriteAnimator MonsterAnimator;
    public tk2dSlicedSprite ExpBar;
    public GameObject Root;
    public GameObject LevelUpAnimPrefab;
    public GameObject SkillPointAnimPrefab;
    public AudioClip SFXLevelUp;

    protected Monster monster;
    protected MonsterVisuals monsterVisuals;

    void Awake()
    {
        // Added at runtime; it is initialised on each bind and disabled in Close.
        monsterVisuals = MonsterSprite.gameObject.AddComponent<MonsterVisuals>();
    }

    public void SetMonster(Monster monster)
    {
        Root.SetActive(monster != null);

        this.monster = monster;
        if (monster != null)
        {
            MonsterSprite.spriteId = monster.Sprite.spriteId;
            MonsterAnimator.Library = monster.Animator.Library;
            MonsterAnimator.Play("idle");
            Vector3 spritePos = MonsterSprite.transform.localPosition;
            // Places the sprite at half its untrimmed height minus 10, rounded. A sprite 60 tall
            // sits at y 20 and one 40 tall at y 10.
            spritePos.y = Mathf.RoundToInt(MonsterSprite.GetUntrimmedBounds().size.y / 2 - 10);
            MonsterSprite.transform.localPosition = spritePos;
            monsterVisuals.Init(monster);
        }

        UpdateExpValues();
    }

    public void AddExp(int expGain)
    {
        if(monster != null)
        {
            int oldLevel = monster.Level;
            monster.AddExp(expGain);
            // Only the level before and after are compared, so a gain that crosses several levels
            // still spawns a single level-up effect and sound.
            if(monster.Level != oldLevel)
            {
                //LevelUp
                GameObject levelUpAnim = Instantiate<GameObject>(LevelUpAnimPrefab);
                levelUpAnim.transform.SetParent(transform, false);
                levelUpAnim.transform.localPosition = new Vector3(0, 0, -1);

                SFXController.Instance.PlaySFX(SFXLevelUp, 1f, 1);

                //GiveSkillPoints Animation
                GameObject skillPointAnim = Instantiate<GameObject>(SkillPointAnimPrefab);
                skillPointAnim.transform.SetParent(transform, false);
                skillPointAnim.transform.localPosition = new Vector3(0, -10.0f, -1);
            }
        }
    }

    public void UpdateExpValues()
    {
        if (monster != null)
        {
            ExpValue.text = monster.CurrentExp.ToString();
            NextValue.text = monster.ExpNeeded.ToString();
            Level.text = "Lvl " + monster.Level;

            // The float cast keeps integer division from giving 0; 30 of 120 experience scales the
            // bar to 0.25 in x.
            float percentage = (float)monster.CurrentExp / monster.ExpNeeded;
            ExpBar.scale = new Vector3(percentage, 1, 1);
        }
    }

    public void Close()
    {
        monsterVisuals.Disable();
    }
}
