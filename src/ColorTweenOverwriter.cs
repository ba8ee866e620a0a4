/*
 * Records a base color for a sprite or text mesh, which ColorTween uses to rebase its start and
 * end colors, plus a flag that switches that rebasing on or off. The static Add creates the
 * component or refreshes its color, and Disable clears the flag without removing the component;
 * both can walk the child hierarchy.
 */
using UnityEngine;

[System.Serializable]
public class ColorTweenOverwriter : MonoBehaviour
{
    public Color OriginColor { get; set; }
    public bool IsEnabled { get; set; }

    tk2dBaseSprite  sprite;
    tk2dTextMesh    text;

    void Awake()
    {
        sprite  = GetComponent<tk2dBaseSprite>();
        text    = gameObject.GetComponent<tk2dTextMesh>();

        UpdateOriginColor();

        IsEnabled = true;
    }

    /// <summary>
    /// Takes the sprite color first and the text color only when there is no sprite; with neither,
    /// OriginColor keeps its previous value.
    /// </summary>
    public void UpdateOriginColor()
    {
        if(sprite != null)
        {
            OriginColor = sprite.color;
        }
        else if(text != null)
        {
            OriginColor = text.color;
        }  
    }

    void Update()
    {       
    }

    public static void Add(GameObject obj, bool recursive = false)
    {
        ColorTweenOverwriter overwriter = obj.GetComponent<ColorTweenOverwriter>();
        if (overwriter == null)
        {
            overwriter = obj.AddComponent<ColorTweenOverwriter>();
        }
        else
        {
            overwriter.UpdateOriginColor();
            overwriter.IsEnabled = true;
        }

        if (recursive)
        {
            foreach (Transform child in obj.transform)
            {
                Add(child.gameObject, true);
            }
        }
    }

    public static void Disable(GameObject obj, bool recursive = false)
    {
        ColorTweenOverwriter overwriter = obj.GetComponent<ColorTweenOverwriter>();
        if (overwriter != null)
        {
            overwriter.IsEnabled = false;
        }

        if (recursive)
        {
            foreach (Transform child in obj.transform)
            {
                Disable(child.gameObject, true);
            }
        }
    }
}
