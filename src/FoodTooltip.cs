/*
 * Shows a monster's recent meals in a panel that slides in from the right. Awake records the
 * resting position, Start hides the panel, and Open fills the text slots before tweening it in.
 */
using System.Collections.Generic;
using UnityEngine;

public class FoodTooltip : MonoBehaviour {

    public List<tk2dTextMesh> FoodTexts;
    public tk2dTiledSprite Background;

    protected Vector3 originalPos;

    private void Awake() {
        // Cached before Start deactivates the object, so both tweens use the scene-placed
        // position.
        originalPos = transform.localPosition;
    }

    // Use this for initialization
    void Start() {
        gameObject.SetActive(false);
    }

    public void Open(Monster monster) {
        for (int i = 0; i < FoodTexts.Count; i++) {
            // With two meals and four slots, slots 2 and 3 show dashes.
            if (monster.RecentMeals.Count > i) {
                FoodTexts[i].text = GameDefines.FormatTextAsInfo(monster.RecentMeals[i].GetName()) + "\n    " + monster.RecentMeals[i].GetTooltip();
            }
            else {
                FoodTexts[i].text = "---";
            }
        }

        gameObject.SetActive(true);
        // Offset by the background's width so the slide starts from its right edge.
        Vector3 hiddenPos = originalPos + Vector3.right * Background.dimensions.x;
        PositionTween.StartTween(Background.gameObject, hiddenPos, originalPos, 0.2f, PositionTween.Type.Decelerated, 0f);
    }

    public void Close() {
        Vector3 hiddenPos = originalPos + Vector3.right * Background.dimensions.x;
        PositionTween.StartTween(Background.gameObject, originalPos, hiddenPos, 0.1f, PositionTween.Type.Linear, 0f);
    }
}
