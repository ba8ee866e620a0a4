/// <summary>
/// Anything a MenuList can show as an entry: name, icon sprite name, info text and icon info.
/// </summary>
public interface IMenuListDisplayable
{
    string GetName();

    string GetIcon();

    string GetInfoText();

    string GetIconInfo();
}
