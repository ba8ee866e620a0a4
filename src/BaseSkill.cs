/*
 * Base for entries shown in menu lists. It supplies a name, an icon and empty info, icon-info and
 * tooltip texts, all virtual so subclasses such as BaseAction can change what they display.
 */
using UnityEngine;

public class BaseSkill : Referenceable, IMenuListDisplayable
{
    public string Name;
    public string Icon;

    public virtual string GetName()
    {
        return Name;
    }

    public virtual string GetIcon()
    {
        return Icon;
    }

    public virtual string GetInfoText()
    {
        return string.Empty;
    }

    public virtual string GetIconInfo()
    {
        return string.Empty;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual string GetTooltip(Monster monster)
    {
        return string.Empty;
    }
}
