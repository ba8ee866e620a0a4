/*
 * Slides in a combo banner such as "3 Hits! Damage + 15%" from the acting party's side, then
 * slides it out three seconds later. The direction is the combat direction, flipped on the enemy's
 * turn. It chooses the text anchoring, mirrors the text and resting x positions, and is stored for
 * Hide.
 */
using System;
using UnityEngine;

public class ComboMessage : MonoBehaviour {

    public tk2dTextMesh Title;
    public tk2dTextMesh Info;
    public tk2dSlicedSprite Background;

    protected Vector3 originPos;

    /// <summary>
    /// Saved by ShowMessage so Hide slides out toward the same side.
    /// </summary>
    protected int direction;

    void Awake() {
        originPos = this.transform.localPosition;
    }

    void Start() {
        this.gameObject.SetActive(false);
    }

    public void ShowMessage(int comboCount, ComboType type) {
        direction = CombatController.Instance.Direction;
        if (!CombatController.Instance.IsPlayerTurn) {
            direction *= -1;
        }

        this.gameObject.SetActive(true);

        // Count followed by the type word, plural when the count is above 1.
        Title.text = comboCount + " " + GameDefines.FormatTextAsInfo(GetTitleByType(comboCount, type)) + "!";
        // Five percent per combo step, so a count of 3 shows 15%.
        Info.text = "Damage + " + GameDefines.FormatTextAsInfo(comboCount * 5 + "%");

        if (direction == +1) {
            Title.anchor = TextAnchor.MiddleLeft;
            Info.anchor = TextAnchor.MiddleLeft;
        } else {
            Title.anchor = TextAnchor.MiddleRight;
            Info.anchor = TextAnchor.MiddleRight;
        }

        // Text x becomes -direction × |x|, putting it on the side opposite the anchoring.
        Title.transform.localPosition = Utils.VectorChangeX(Title.transform.localPosition, direction * -Mathf.Abs(Title.transform.localPosition.x));
        Info.transform.localPosition = Utils.VectorChangeX(Info.transform.localPosition, direction * -Mathf.Abs(Info.transform.localPosition.x));

        // Resting x is mirrored each call; the start point lies one background width further out,
        // so the banner slides in over 0.1 seconds.
        originPos.x = Mathf.Abs(originPos.x) * -direction;
        var startPos = originPos;
        startPos.x += Background.dimensions.x * -direction;
        PositionTween.StartTween(this.gameObject, startPos, originPos, 0.1f, PositionTween.Type.Linear);
        // Hide is scheduled for three seconds later.
        Timer.StartTimer(this.gameObject, 3, Hide);
    }

    public void Hide() {
        // Slides from the resting position, not the current one, and leaves the object active.
        var pos = originPos;
        pos.x += Background.dimensions.x * -direction;
        PositionTween.StartTween(this.gameObject, originPos, pos, 0.1f, PositionTween.Type.Linear);
    }

    /// <summary>
    /// Singular words for counts of 1 or less; a type not listed returns an empty string.
    /// </summary>
    protected string GetTitleByType(int comboCount, ComboType type) {
        if (comboCount > 1) {
            switch (type) {
                case ComboType.Damage: return "Hits";
                case ComboType.Heal: return "Heals";
                case ComboType.Buffs: return "Buffs";
                case ComboType.Shield: return "Shields";
                case ComboType.RemoveDebuff: return "Debuffs removed";
            }
        } else {
            switch (type) {
                case ComboType.Damage: return "Hit";
                case ComboType.Heal: return "Heal";
                case ComboType.Buffs: return "Buff";
                case ComboType.Shield: return "Shield";
                case ComboType.RemoveDebuff: return "Debuff removed";
            }
        }
        return string.Empty;
    }

    public enum ComboType {
        Damage,
        Heal,
        Buffs,
        Shield,
        RemoveDebuff
    }
}
