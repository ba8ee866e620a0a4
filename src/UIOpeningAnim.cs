using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes a screen: a closed root is shrunk to zero scale (or switched off), sub elements
/// pop in one list index after another.
/// </summary>
public class UIOpeningAnim : MonoBehaviour
{
    [Serializable]
    public class SubElement
    {
        public GameObject Element;
        public int Index;
    }

    public const float ElementDuration = 0.1f;
    public const float IndexDelay = 0.05f;

    public GameObject RootElement;
    // The resting place of the root; MenuList.SetPosition keeps it current. The animation only
    // scales, so the root is never moved away from it.
    public Vector3 OriginalRootPos;
    public float StartDelay;
    public List<SubElement> SubElements = new List<SubElement>();

    public bool IsOpen { get; protected set; }

    public void Open()
    {
        IsOpen = true;
        gameObject.SetActive(true);
        GameObject root = GetRoot();
        root.SetActive(true);
        root.transform.localScale = Vector3.one;
        foreach (SubElement subElement in SubElements)
        {
            AnimateElement(subElement.Element, subElement.Index);
        }
    }

    // Without disableGameObject the root stays active (its scripts keep running) but is shrunk to
    // nothing, so it is no longer on screen.
    public void Close(bool disableGameObject)
    {
        IsOpen = false;
        GameObject root = GetRoot();
        if (disableGameObject)
        {
            root.SetActive(false);
            gameObject.SetActive(false);
        }
        else
        {
            root.transform.localScale = Vector3.zero;
        }
    }

    public void Clear()
    {
        SubElements.Clear();
    }

    public void Add(GameObject element, int index)
    {
        SubElement subElement = new SubElement();
        subElement.Element = element;
        subElement.Index = index;
        SubElements.Add(subElement);
    }

    // Elements with a higher index start later, so the lists of a menu open one after another.
    // Hidden elements are left alone.
    public void AnimateElement(GameObject element, int index)
    {
        if (element.activeInHierarchy)
        {
            ScaleTween.StartTween(element, new Vector2(1f, 0f), Vector2.one, ElementDuration, ScaleTween.Type.Linear, StartDelay + index * IndexDelay);
        }
    }

    protected GameObject GetRoot()
    {
        return RootElement != null ? RootElement : gameObject;
    }
}
