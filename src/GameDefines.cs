/*
 * Holds the game's fixed colours, inline colour-code strings and small conversion helpers, with no
 * state of its own. Each FormatTextAs method wraps text in a colour code and then returns to the
 * normal code, so any text after it goes back to the normal colour. RGBToHex builds the same kind
 * of code from a Color through ToHexByte, and the rest map orientations and elements to vectors
 * and display names.
 */
using UnityEngine;

/// <summary>
/// Shared colours, text colour codes and small conversions. The colour codes are the 2D toolkit's
/// inline codes: "^C" followed by RRGGBBAA in hex, used by text meshes that format their text.
/// </summary>
public static class GameDefines
{
    public static readonly Color White = new Color(1f, 1f, 1f, 1f);
    public static readonly Color Black = new Color(0f, 0f, 0f, 1f);
    public static readonly Color Gray = new Color(0.5f, 0.5f, 0.5f, 1f);
    public static readonly Color GrayZeroA = new Color(0.5f, 0.5f, 0.5f, 0f);
    public static readonly Color WhiteZeroA = new Color(1f, 1f, 1f, 0f);
    public static readonly Color BlackZeroA = new Color(0f, 0f, 0f, 0f);
    public static readonly Color ColorInfo = new Color(0.55f, 0.8f, 1f, 1f);

    public const string ColorCodeNormal = "^CFFFFFFFF";
    public const string ColorCodeTextHighlight = "^C8CCCFFFF";
    public const string ColorCodeGrayText = "^CA0A0A0FF";
    public const string ColorCodeAura = "^C8CFF8CFF";

    private const string ColorCodeInfo = "^C8CCCFFFF";
    private const string ColorCodeGold = "^CFFD040FF";
    private const string ColorCodeRed = "^CFF5050FF";

    /// <summary>
    /// Difficulty ratings of monsters run from 1 up to this count.
    /// </summary>
    public const int DifficultyRatingCount = 5;

    public static string FormatTextAsInfo(string text)
    {
        // Ending with ColorCodeNormal keeps the colour from spreading into any text appended after
        // this.
        return ColorCodeInfo + text + ColorCodeNormal;
    }

    public static string FormatTextAsGold(string text)
    {
        return ColorCodeGold + text + ColorCodeNormal;
    }

    public static string FormatTextAsGray(string text)
    {
        return ColorCodeGrayText + text + ColorCodeNormal;
    }

    public static string FormatTextAsRed(string text)
    {
        return ColorCodeRed + text + ColorCodeNormal;
    }

    public static Color GrayAlpha(float alpha)
    {
        return new Color(0.5f, 0.5f, 0.5f, alpha);
    }

    public static Color ColorAlpha(Color color, float alpha)
    {
        // Color is a struct, so only the copy changes and the caller's colour keeps its alpha.
        color.a = alpha;
        return color;
    }

    public static Vector2 OrientationToVector(EOrientation orientation)
    {
        switch (orientation)
        {
            case EOrientation.Top:
                return new Vector2(0f, 1f);
            case EOrientation.Bottom:
                return new Vector2(0f, -1f);
            case EOrientation.Left:
                return new Vector2(-1f, 0f);
            case EOrientation.Right:
                return new Vector2(1f, 0f);
        }
        // Any value not matched above gives the zero vector.
        return new Vector2(0f, 0f);
    }

    /// <summary>
    /// The colour as an inline colour code, e.g. red gives "^CFF0000FF".
    /// </summary>
    public static string RGBToHex(Color color)
    {
        return "^C" + ToHexByte(color.r) + ToHexByte(color.g) + ToHexByte(color.b) + ToHexByte(color.a);
    }

    public static Color GetLearnedSkillColor()
    {
        return new Color(1f, 0.85f, 0.4f, 1f);
    }

    public static string GetElementAsString(EElement element)
    {
        switch (element)
        {
            case EElement.Fire:
                return "Fire";
            case EElement.Water:
                return "Water";
            case EElement.Earth:
                return "Earth";
            case EElement.Wind:
                return "Wind";
        }
        // Neutral and any value not listed above both give "Neutral".
        return "Neutral";
    }

    private static string ToHexByte(float value)
    {
        // The value is clamped to 0..1, scaled to 0..255, rounded and printed as two upper-case
        // hex digits: 0.5 gives 127.5, which rounds to 128, giving "80"; -0.2 gives "00" and 1.3
        // gives "FF".
        return Mathf.RoundToInt(Mathf.Clamp01(value) * 255f).ToString("X2");
    }
}
