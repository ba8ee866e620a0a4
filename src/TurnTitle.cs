using UnityEngine;

/// <summary>
/// Banner naming whose turn it is in combat ("Player Turn", "Enemy Turn").
/// </summary>
public class TurnTitle : MonoBehaviour
{
    public tk2dTextMesh Title;

    public void Show(string title)
    {
        Title.text = title;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Start()
    {
        gameObject.SetActive(false);
    }
}
