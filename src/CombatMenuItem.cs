/*
 * Shows a level icon on a combat menu entry that is not the highest castable level, switching it
 * between rest and one unit up every quarter second.
 */
using UnityEngine;

public class CombatMenuItem : MonoBehaviour {

    public tk2dSprite LevelIcon;

    protected Vector3 originalPosition;

    public void SetAction(bool isHighestCastable) {
        LevelIcon.gameObject.SetActive(!isHighestCastable);
    }

    void Update() {
        int ystate = (int)(Time.time * 4) % 2;
        LevelIcon.transform.localPosition = originalPosition + Vector3.up * ystate;
    }

    void Awake() {
        originalPosition = LevelIcon.transform.localPosition;
    }
}
