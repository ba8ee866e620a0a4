/*
 * This places one buff icon in a two-column grid and shows its sprite and stack count.
 */
using UnityEngine;

public class SpecialBuffView : MonoBehaviour
{
    public tk2dSprite Icon;
    public tk2dTextMesh Stacks;

    public SpecialBuff SpecialBuff { get; set; }
    public int VisibleStacks { get; set; }
    public void UpdateVisuals(int index, int totalBuffs)
    {
        Vector3 localPosition;
        // Even indices sit left and odd ones right, in rows 11 apart, and an unpaired last buff is
        // centred: with 3 buffs, index 2 sits at (0,11).
        if (totalBuffs % 2 == 1 && index == totalBuffs - 1)
        {
            localPosition.x = 0;
        }
        else
        {
            localPosition.x = ((index % 2 == 0) ? -11 : 11);
        }
        localPosition.y = (index / 2) * 11;
        localPosition.z = -0.1f;
        transform.localPosition = localPosition;

        Icon.SetSprite(SpecialBuff.Icon);
        // The count label shows only above one stack.
        Stacks.gameObject.SetActive(SpecialBuff.Stacks > 1);
        Stacks.text = SpecialBuff.Stacks.ToString();

        VisibleStacks = SpecialBuff.Stacks;
    }
}
