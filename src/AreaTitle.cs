using UnityEngine;

/// <summary>
/// Shows the name of the current map area for a few seconds after entering it.
/// </summary>
public class AreaTitle : MonoBehaviour
{
    public tk2dTextMesh Title;
    public float ShowDuration = 3f;

    protected float remaining;

    public void Show()
    {
        MapSettings map = GameObject.FindWithTag("MapSettings").GetComponent<MapSettings>();
        Title.text = map.MapData.MapArea.GetComponent<MapArea>().Name;
        remaining = ShowDuration;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        remaining = 0f;
        gameObject.SetActive(false);
    }

    private void Start()
    {
        if (remaining <= 0f)
        {
            gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        remaining -= Time.deltaTime;
        if (remaining <= 0f)
        {
            Hide();
        }
    }
}
