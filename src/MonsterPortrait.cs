/// <summary>
/// Shows a monster in a clipped portrait with a border. SetMonster copies the sprite, animation
/// library, facing and crop from the monster. SetSelected brightens the portrait when selected and
/// dims it otherwise, playing the idle animation only while selected.
/// </summary>
public class MonsterPortrait : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    private tk2dClippedSprite sprite;
    [UnityEngine.SerializeField]
    private tk2dSpriteAnimator animator;
    [UnityEngine.SerializeField]
    private tk2dSlicedSprite border;
    private bool isSelected;
    private Monster monster;

    public MonsterPortrait()
    {
    }

    private void Start()
    {
    }

    public void SetMonster(Monster monster)
    {
        this.monster = monster;
        // A null monster clears the reference but leaves the old picture shown. SetSelected then
        // skips the animation step.
        if (monster == null)
        {
            return;
        }
        sprite.SetSprite(monster.Sprite.spriteId);
        animator.Library = monster.Animator.Library;
        UpdateAnimation(false);
        // A negative direction mirrors the portrait.
        sprite.FlipX = monster.Direction < 0;
        Utils.SetPortraitRect(sprite, monster.PortraitOffset, monster.Direction);
    }

    public void SetSelected(bool isSelected)
    {
        this.isSelected = isSelected;
        if (isSelected)
        {
            sprite.color = UnityEngine.Color.gray;
            border.color = new UnityEngine.Color(0.38f, 0.38f, 0.38f);
        }
        else
        {
            sprite.color = new UnityEngine.Color(0.125f, 0.125f, 0.125f);
            border.color = new UnityEngine.Color(0.125f, 0.125f, 0.125f);
        }
        if (monster != null)
        {
            UpdateAnimation(false);
        }
    }

    public void UpdateAnimation(bool forcePause = false)
    {
        // This reads the monster, so a monster must be set whenever the portrait is selected. If
        // the monster is already idling, the portrait starts at the monster's clip time so both
        // stay in step; otherwise idle starts from its beginning.
        if (isSelected && !forcePause)
        {
            if (monster.Animator.IsPlaying("idle"))
            {
                animator.PlayFrom("idle", monster.Animator.ClipTimeSeconds);
            }
            else
            {
                animator.Play("idle");
            }
        }
        else
        {
            // An unselected portrait, or a forced pause, stops the animation.
            animator.Stop();
        }
    }

    private void Update()
    {
    }
}
