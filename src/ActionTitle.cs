/*
 * Displays an action's full name in a title bar that unfolds from zero height over 0.1 seconds and
 * folds back when hidden.
 */
using System;
using UnityEngine;

public class ActionTitle : MonoBehaviour {

    public tk2dTextMesh TextName;

    public void Show(BaseAction action) {
        TextName.text = action.GetFullName();
        ScaleTween.StartTween(this.gameObject, new Vector2(1, 0), Vector2.one, 0.1f, ScaleTween.Type.Linear);
        this.gameObject.SetActive(true);
    }

    public void Hide() {
        // Only tweens the height to zero; the object is left active.
        ScaleTween.StartTween(this.gameObject, Vector2.one, new Vector2(1, 0), 0.1f, ScaleTween.Type.Linear);
    }

    void Start() {
        this.gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
