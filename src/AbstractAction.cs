/*
 * Extends the skill base with a mana amount and a duration.
 */
using UnityEngine;

public class AbstractAction : BaseSkill
{
    public int Mana;
    public float Duration;
}
