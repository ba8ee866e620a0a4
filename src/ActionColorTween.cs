/*
 * Runs a color tween on the target monster, or on each living monster of a target list, either at
 * once in Start when delay is zero or after Update has counted delay down to zero; didStart keeps
 * it from running twice.
 */
using System;
using UnityEngine;

public class ActionColorTween : ActionModifier
{
    [SerializeField] private Color startColor = Color.gray;
    [SerializeField] Color endColor = Color.white;
    [SerializeField] ColorTween.Type type = ColorTween.Type.PulseOnce;
    [SerializeField] float duration = 1;
    [SerializeField] float delay;

    private bool didStart;

    private void Start() {
        if (delay == 0) {
            StartTween();
        }
    }

    private void Update() {
        // A negative delay never fires in Start but does fire on the first Update.
        delay -= Time.deltaTime;
        if (delay <= 0 && !didStart) {
            StartTween();
        }
    }

    private void StartTween() {
        if (action.Target is Monster) {
            ColorTween.StartTween(((Monster)action.Target).gameObject, startColor, endColor, duration,
                type);
        } else {
            var list = (MonsterList) action.Target;
            foreach (var monster in list.Monsters) {
                if (!monster.IsDead()) {
                    ColorTween.StartTween(monster.gameObject, startColor, endColor, duration, type);
                }
            }
        }
        didStart = true;
    }
}
