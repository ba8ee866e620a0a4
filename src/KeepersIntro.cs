/*
 * Controls the keepers intro scene. If IntroPlayed is already set, Start hides the keepers,
 * familiars, black layer, both large figures, and the skip-intro button. Otherwise, it sets the
 * player's z to -2 and schedules HideOtherKeepers after 22 s. HideOtherKeepers marks the intro as
 * played and runs a staged fade-out. In both cases, the player object is activated. Nothing
 * happens without a GameController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KeepersIntro : MonoBehaviour {

    public List<GameObject> Keepers;
    public List<GameObject> Familiars;
    public GameObject BlackLayer;
    public GameObject ProtagonistBig;
    public GameObject FamiliarBig;

    private void Start() {
        if (GameController.Instance == null) { return; }
        if (ProgressManager.Instance.GetBool("IntroPlayed")) {
            foreach (GameObject go in Keepers) {
                go.SetActive(false);
            }
            foreach (GameObject go in Familiars) {
                go.SetActive(false);
            }
            BlackLayer.SetActive(false);
            ProtagonistBig.SetActive(false);
            FamiliarBig.SetActive(false);
            UIController.Instance.SkipIntro.gameObject.SetActive(false);
        }
        else {
            PlayerController.Instance.transform.position = Utils.VectorChangeZ(PlayerController.Instance.transform.position, -2);
            // HideOtherKeepers runs 22 s after Start.
            Timer.StartTimer(gameObject, 22, HideOtherKeepers);
        }
        PlayerController.Instance.gameObject.SetActive(true);
    }

    private void HideOtherKeepers() {
        // The flag is set as the fade-out begins, so the intro counts as played from that moment.
        ProgressManager.Instance.SetBool("IntroPlayed", true);
        foreach (GameObject keeper in Keepers) {
            // Keepers and familiars fade from gray to transparent over 1 s right away. Familiars
            // also stop all child particle systems.
            ColorTween.StartTween(keeper, GameDefines.Gray, GameDefines.GrayZeroA, 1, ColorTween.Type.Linear, 0);
        }

        foreach (GameObject familiar in Familiars) {
            ColorTween.StartTween(familiar, GameDefines.Gray, GameDefines.GrayZeroA, 1, ColorTween.Type.Linear, 0);
            foreach (ParticleSystem sys in familiar.transform.GetComponentsInChildren<ParticleSystem>()) {
                sys.Stop();
            }
        }

        // The two large figures slide 200 units left over 0.5 s, staggered at 1 s and 1.2 s. They
        // fade out at 16 s and 16.5 s, and the black layer fades last, starting at 17 s.
        PositionTween.StartTween(ProtagonistBig, ProtagonistBig.transform.localPosition, ProtagonistBig.transform.localPosition + Vector3.left * 200, 0.5f, PositionTween.Type.Decelerated, 1);
        PositionTween.StartTween(FamiliarBig, FamiliarBig.transform.localPosition, FamiliarBig.transform.localPosition + Vector3.left * 200, 0.5f, PositionTween.Type.Decelerated, 1.2f);

        ColorTween.StartTween(FamiliarBig, GameDefines.Gray, GameDefines.GrayZeroA, 1, ColorTween.Type.Linear, 16);
        ColorTween.StartTween(ProtagonistBig, GameDefines.Gray, GameDefines.GrayZeroA, 1, ColorTween.Type.Linear, 16.5f);

        ColorTween.StartTween(BlackLayer, GameDefines.Black, GameDefines.BlackZeroA, 1, ColorTween.Type.Linear, 17);
    }
}
