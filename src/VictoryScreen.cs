using UnityEngine;

/// <summary>
/// Banner shown from the last enemy's fall until the combat ends.
/// </summary>
public class VictoryScreen : MonoBehaviour
{
    public tk2dTextMesh Title;

    public void StartVictoryScreen()
    {
        Title.text = "Victory!";
        gameObject.SetActive(true);
    }

    public void StopVictoryScreen()
    {
        gameObject.SetActive(false);
    }

    private void Start()
    {
        gameObject.SetActive(false);
    }
}
