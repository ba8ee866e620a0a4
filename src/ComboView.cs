/*
 * Shows a running combo counter and damage bonus that slide in from the acting side, with the
 * counter rising smoothly toward the combo meter's hit count. Show resets the count and mirrors
 * the layout by direction, as the combo message does. UpdateHits starts the per-frame count-up,
 * which Update clamps at HitCounter and then stops.
 */
using System;
using UnityEngine;

public class ComboView : MonoBehaviour {
    public tk2dTextMesh Hits;
    public tk2dTextMesh Damage;
    public tk2dTiledSprite Background;

    public float UpdateSpeed = 4f;

    protected float displayedHits;
    protected bool isUpdating;

    protected Vector3 originPos;

    protected int direction;

    public bool IsVisible { get; protected set; }

    void Start() {
        this.gameObject.SetActive(false);
    }

    void Awake() {
        originPos = this.transform.localPosition;
    }

    public void Show() {
        IsVisible = true;
        this.gameObject.SetActive(true);
        Clear();

        direction = CombatController.Instance.Direction;
        if (!CombatController.Instance.IsPlayerTurn) {
            direction *= -1;
        }

        if (direction == +1) {
            Hits.anchor = TextAnchor.MiddleLeft;
            Damage.anchor = TextAnchor.MiddleLeft;
        } else {
            Hits.anchor = TextAnchor.MiddleRight;
            Damage.anchor = TextAnchor.MiddleRight;
        }

        Hits.transform.localPosition = Utils.VectorChangeX(Hits.transform.localPosition, direction * -Mathf.Abs(Hits.transform.localPosition.x));
        Damage.transform.localPosition = Utils.VectorChangeX(Damage.transform.localPosition, direction * -Mathf.Abs(Damage.transform.localPosition.x));

        originPos.x = Mathf.Abs(originPos.x) * -direction;
        var startPos = originPos;
        startPos.x += Background.dimensions.x * -direction;
        PositionTween.StartTween(this.gameObject, startPos, originPos, 0.1f, PositionTween.Type.Linear);
    }

    /// <summary>
    /// With showAfterwards, Show runs again 0.2 seconds later. That recomputes the direction, for
    /// example after a turn change, and resets the count to zero.
    /// </summary>
    public void Hide(bool showAfterwards = false) {
        var pos = originPos;
        pos.x += Background.dimensions.x * -direction;
        PositionTween.StartTween(this.gameObject, originPos, pos, 0.1f, PositionTween.Type.Linear);
        IsVisible = false;
        if (showAfterwards) {
            Timer.StartTimer(this.gameObject, 0.2f, Show);
        }
    }

    public void UpdateHits() {
        isUpdating = true;
    }

    protected void Update() {
        if (isUpdating) {
            // Rises UpdateSpeed hits per second, so at the default 4 a climb from 0 to 3 takes
            // 0.75 seconds.
            displayedHits += Time.deltaTime * UpdateSpeed;
            if (displayedHits > CombatController.Instance.ComboMeter.HitCounter) {
                displayedHits = CombatController.Instance.ComboMeter.HitCounter;
                isUpdating = false;
            }
            UpdateText();
        }
    }

    protected void UpdateText() {
        // Both values round up, so 2.5 hits shows combo 3 but damage ceil(112.5) = 113%, not 115%.
        Hits.text = "Combo: " + GameDefines.FormatTextAsInfo(Mathf.CeilToInt(displayedHits).ToString());
        Damage.text = "Damage: " + GameDefines.FormatTextAsInfo(Mathf.CeilToInt(100f + displayedHits * 5) + "%");
    }

    /// <summary>
    /// Sets the count and text back to zero and stops any count-up in progress.
    /// </summary>
    public void Clear() {
        displayedHits = 0;
        isUpdating = false;
        UpdateText();
    }
}
