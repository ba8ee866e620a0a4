/*
 * When a hit of the matching Element lands on this monster, scales its damage by Modifier, so 0.5
 * halves it and 2 doubles it.
 */
using UnityEngine;

public class PassiveElementModifier : PassiveSkill
{
    public EElement Element;
    public float Modifier = 1f;
    
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void OnBeingHit(ActionDamage action, Monster attacker, ref float damage)
    {
        if (Element == action.Element)
        {
            damage = damage*Modifier;
        }
    }
}
