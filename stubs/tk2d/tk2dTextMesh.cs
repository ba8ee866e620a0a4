// Stand-in for the 2D toolkit's text mesh: keeps the text (what the start program prints) and estimates its size.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    // Estimated glyph cell of the pixel font, in world units.
    public const float CharWidth = 6f;
    public const float LineHeight = 12f;

    public string text = "";
    public Color color = Color.white;
    public TextAnchor anchor;
    public float LineSpacing;

    // No word wrap is known, so the text comes back as it is (colour codes included).
    public string FormatText(string unformattedString)
    {
        return unformattedString;
    }

    // Local bounds: width from the longest line, height from the number of lines.
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        string[] lines = (str ?? "").Split('\n');
        int longest = 0;
        foreach (string line in lines)
        {
            longest = Mathf.Max(longest, line.Length);
        }
        float height = lines.Length * LineHeight + (lines.Length - 1) * LineSpacing;
        return new Bounds(Vector3.zero, new Vector3(longest * CharWidth, height, 0f));
    }
}
