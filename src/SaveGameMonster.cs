/*
 * Shows one party monster on a save slot: its level, sprite, idle animation and visuals. Given
 * null, it hides itself instead. The monster is looked up by its saved ID in WorldData's
 * referenceables.
 */
using UnityEngine;

public class SaveGameMonster : MonoBehaviour
{
    public tk2dSprite MonsterSprite;
    public tk2dTextMesh Level;
    public tk2dSpriteAnimator MonsterAnimator;

    protected MonsterVisuals monsterVisuals;

    void Awake()
    {
        // Added once here; SetMonster then calls Init on it for every monster shown.
        monsterVisuals = MonsterSprite.gameObject.AddComponent<MonsterVisuals>();
    }

    public void SetMonster(MonsterSaveGameData monsterData)
    {
        gameObject.SetActive(monsterData != null);
        if (monsterData != null)
        {
            Monster monster = GameController.Instance.WorldData.GetReferenceable<Monster>(monsterData.ID);
            Level.text = "Lvl " + monsterData.Level;
            MonsterSprite.spriteId = monster.GetComponent<tk2dClippedSprite>().spriteId;
            // Sets y to half the sprite's untrimmed height minus 16, rounded. A 48-tall sprite
            // gets y 8, so taller sprites sit higher.
            MonsterSprite.transform.localPosition = Utils.VectorChangeY(MonsterSprite.transform.localPosition, Mathf.RoundToInt(MonsterSprite.GetUntrimmedBounds().size.y / 2 - 16));
            MonsterAnimator.Library = monster.GetComponent<tk2dSpriteAnimator>().Library;
            MonsterAnimator.Play("idle");
            monsterVisuals.Init(monster);
        }
    }
}
