/*
 * Fills a small info panel with the icon, name and description of a buff, special buff or debuff,
 * then fades it in. Each Show method sets the three elements, picks a line spacing from how many
 * lines the description needs, and calls Open. Open fades the panel background in first and its
 * contents 0.1 s later. Close reverses that order. IsOpen records which of the two ran last.
 */
using System.Linq;
using UnityEngine;

public class BuffInfo : MonoBehaviour
{
    /// <summary>
    /// Turns true when the fade-in starts, not when it ends, and false as soon as the fade-out
    /// starts.
    /// </summary>
    public bool IsOpen { get; protected set; }

    public tk2dSprite Icon;
    public tk2dTextMesh Name;
    public tk2dTextMesh Description;

    public void ShowBuff(BuffManager.BuffType buffType)
    {
        Icon.SetSprite(BuffManager.GetBuffIcon(buffType));
        Name.text = BuffManager.GetBuffName(buffType);
        Description.text = BuffManager.GetBuffDescription(buffType);
        UpdateLineSpacing();
        Open();
    }

    public void ShowSpecialBuff(SpecialBuff specialBuff)
    {
        Icon.SetSprite(specialBuff.Icon);
        Name.text = specialBuff.Name;
        Description.text = specialBuff.Description;
        UpdateLineSpacing();
        Open();
    }

    public void ShowDebuff(BuffManager.DebuffType debuffType)
    {
        Icon.SetSprite(BuffManager.GetDebuffIcon(debuffType));
        Name.text = BuffManager.GetDebuffName(debuffType);
        Description.text = BuffManager.GetDebuffDescription(debuffType);
        UpdateLineSpacing();
        Open();
    }

    protected void Open()
    {
        ColorTween.StartTween(gameObject, GameDefines.GrayZeroA, GameDefines.Gray, 0.1f, ColorTween.Type.Linear, 0f, false, 0);
        ColorTween.StartTween(Icon.gameObject, GameDefines.GrayZeroA, GameDefines.Gray, 0.1f, ColorTween.Type.Linear, 0.1f, false, 0);
        ColorTween.StartTween(Name.gameObject, GameDefines.GrayZeroA, GameDefines.Gray, 0.1f, ColorTween.Type.Linear, 0.1f, false, 0);
        ColorTween.StartTween(Description.gameObject, GameDefines.GrayZeroA, GameDefines.Gray, 0.1f, ColorTween.Type.Linear, 0.1f, false, 0);
        // The children's own tweens start after a 0.1 s delay, so they are set transparent here to
        // cover that wait.
        Icon.color = GameDefines.GrayZeroA;
        Name.color = GameDefines.GrayZeroA;
        Description.color = GameDefines.GrayZeroA;
        IsOpen = true;
    }

    public void Close()
    {
        // Contents fade out at once and the background after 0.1 s, the reverse of the order in
        // Open.
        ColorTween.StartTween(gameObject, GameDefines.Gray, GameDefines.GrayZeroA, 0.1f, ColorTween.Type.Linear, 0.1f, false, 0);
        ColorTween.StartTween(Icon.gameObject, GameDefines.Gray, GameDefines.GrayZeroA, 0.1f, ColorTween.Type.Linear, 0f, false, 0);
        ColorTween.StartTween(Name.gameObject, GameDefines.Gray, GameDefines.GrayZeroA, 0.1f, ColorTween.Type.Linear, 0f, false, 0);
        ColorTween.StartTween(Description.gameObject, GameDefines.Gray, GameDefines.GrayZeroA, 0.1f, ColorTween.Type.Linear, 0f, false, 0);
        IsOpen = false;
    }

    protected void UpdateLineSpacing()
    {
        // Counts the newlines in the text as the mesh formats it, so it must run after
        // Description.text is set. For example, two newlines mean 3 lines and get the tighter
        // spacing of -4, while one or two lines get -2.
        string formattedText = Description.FormatText(Description.text);
        int lineCount = formattedText.Count(f => f == '\n') + 1;
        if (lineCount > 2)
        {
            Description.LineSpacing = -4;
        }
        else
        {
            Description.LineSpacing = -2;
        }
    }
}
