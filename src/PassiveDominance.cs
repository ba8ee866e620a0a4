/// <summary>
/// Raises hits passed to OnAllyActionDamageHit by DamageBonus per debuff on the target: four
/// debuffs at 0.02 give 108%.
/// </summary>
public class PassiveDominance : PassiveSkill
{
    public float DamageBonus = 0.02f;

    public override void OnAllyActionDamageHit(ActionDamage action, Monster target, ref float damage, bool isCritical)
    {
        damage = damage * (1f + target.BuffManager.GetTotalDebuffCount() * DamageBonus);
    }
}
