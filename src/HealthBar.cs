/*
 * Draws a monster's health, shield, damage-preview and trailing-damage bars as horizontal scales
 * over a total of max health plus shield. Init links the bar and the monster both ways and sets up
 * the BuffView. Update then rescales the bars every frame and follows the monster. Cleanup undoes
 * the link.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    [SerializeField]
    private tk2dSlicedSprite Health;
    [SerializeField]
    private tk2dSlicedSprite Shield;
    [SerializeField]
    private tk2dSlicedSprite Preview;
    [SerializeField]
    private tk2dSlicedSprite Damage;
    public BuffView BuffView;

    /// <summary>
    /// Fraction of the full bar per second that the trailing damage bar shrinks once the delay has
    /// passed; 10 empties a full bar in 0.1 s.
    /// </summary>
    [SerializeField]
    private float AdjustmentSpeed = 10f;
    [SerializeField]
    private float AdjustmentDelay = 0.2f;
    /// <summary>
    /// Added to the monster position; UpdatePosition also raises the bar by half the sprite height.
    /// </summary>
    [SerializeField]
    private Vector3 Offset = new Vector3(0f, 15f, -40f);

    private Monster monster;
    private float damageAdjustmentTime;

    private int previewDamage;

    public void Init(Monster monster)
    {
        this.monster = monster;
        monster.HealthBar = this;
        UpdatePosition();
        Health.scale = Vector3.one;
        Damage.scale = Vector3.one;

        BuffView.Init(monster);
    }

    /// <summary>
    /// Setting the damage bar to zero means it jumps straight to the current value the next time it
    /// is shown, rather than shrinking from an old value.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        damageAdjustmentTime = 0.0f;
        Damage.scale = new Vector2(0.0f, 1.0f);
    }

    public void Cleanup()
    {
        if (monster != null)
        {
            monster.HealthBar = null;
        }
        monster = null;
        gameObject.SetActive(false);
        BuffView.CleanUp();
    }

    public void ShowDamagePreview(int damage)
    {
        this.previewDamage = damage;
    }

    public void ClearPreview()
    {
        this.previewDamage = 0;
    }

    private void Update()
    {
        if (monster == null)
        {
            return;
        }
        // With MaxHealth 100, Shield 20 and CurrentHealth 60, max is 120, percent is 0.5, and
        // percentShield is 80 / 120, about 0.67.
        float max = monster.MaxHealth + monster.Shield;
        float percent = monster.CurrentHealth / max;
        float percentShield = Mathf.Max(0, (monster.CurrentHealth + monster.Shield) / max);

        Vector3 newScale = Health.scale;
        newScale.x = percent;
        // A value above zero but thinner than one pixel of the sliced sprite is raised to 1 /
        // width, so a sliver stays visible; at width 50 the floor is 0.02.
        if (percent > 0 && percent < (1 / Health.dimensions.x))
        {
            newScale.x = 1 / Health.dimensions.x;
        }

        // The preview bar keeps the health-plus-shield length from before the damage. The health
        // and shield bars shrink to the values after the damage, so the gap shows what would be
        // lost.
        if (previewDamage > 0)
        {
            var previewHealth = percentShield;
            if (previewHealth > 0 && previewHealth < (1 / Preview.dimensions.x))
            {
                previewHealth = 1 / Preview.dimensions.x;
            }
            Preview.scale = Utils.VectorChangeX(newScale, previewHealth);

            // Update the other bars to show the damage preview
            percentShield = Mathf.Max(0, (monster.CurrentHealth + monster.Shield - previewDamage) / max);
            // Only the damage beyond the shield reaches health. In the example, 30 preview damage
            // against shield 20 costs 10 health, so health shows 50 / 120 and the shield bar shows
            // 50 / 120.
            float actualDamage = Mathf.Max(0, previewDamage - monster.Shield);
            float percentHealth = (monster.CurrentHealth - actualDamage) / max;
            if (percentHealth > 0 && percentHealth < (1 / Health.dimensions.x))
            {
                percentHealth = 1 / Health.dimensions.x;
            }
            percentHealth = Mathf.Max(percentHealth, 0);
            Health.scale = new Vector3(percentHealth, 1, 1);
            Shield.scale = Utils.VectorChangeX(Shield.scale, percentShield);
        }
        else
        {
            Health.scale = newScale;
            Preview.scale = Vector3.zero;

            Shield.scale = Utils.VectorChangeX(Shield.scale, percentShield);
        }

        // The trailing bar jumps up at once to meet a higher value. When it is above the target it
        // waits AdjustmentDelay seconds, then shrinks toward the target without going under it.
        float newAdjustment = Damage.scale.x;
        if (newAdjustment <= percentShield)
        {
            newAdjustment = percentShield;
            damageAdjustmentTime = 0.0f;
        }
        else
        {
            damageAdjustmentTime += Time.deltaTime;
            if (damageAdjustmentTime > AdjustmentDelay)
            {
                newAdjustment = Mathf.Max(percentShield, newAdjustment - AdjustmentSpeed * Time.deltaTime);
            }
        }
        newScale.x = newAdjustment;
        if (newAdjustment > 0 && newAdjustment < (1 / Damage.dimensions.x))
        {
            newScale.x = 1 / Damage.dimensions.x;
        }
        Damage.scale = newScale;

        UpdatePosition();
    }

    private void UpdatePosition()
    {
        Vector3 newPosition = monster.transform.position;
        newPosition += Offset;
        // Half the sprite height is cut to a whole number before it is added, so the bar moves in
        // whole units.
        newPosition.y += (int)(monster.Sprite.GetBounds().size.y / 2);
        transform.position = newPosition;
    }

}
