/// <summary>
/// Draws an outline around a monster using four copies of its current sprite frame, offset slightly
/// around it and tinted one color. Init creates the copies as children on its first call and only
/// reactivates them on later calls. It then copies frames, sets offsets and applies the color,
/// while Shutdown hides the copies. Update copies the monster's frame every frame so the outline
/// follows the animation. The sprite list exists only after the first Init.
/// </summary>
public class MonsterOutline : UnityEngine.MonoBehaviour
{
    private const int SpritesCount = 4;
    private System.Collections.Generic.List<tk2dSprite> sprites;
    private Monster monster;

    public MonsterOutline()
    {
    }

    /// <summary>
    /// zOffset is applied to each copy's local z. diagonal places the copies at the corners instead
    /// of left, up, right and down.
    /// </summary>
    public void Init(UnityEngine.Color color, float thickness, float zOffset = 0.1f, bool diagonal = false)
    {
        // Reusing the copies on later calls stops repeated Init calls from piling up child
        // objects.
        if (sprites == null)
        {
            monster = GetComponent<Monster>();
            sprites = new System.Collections.Generic.List<tk2dSprite>(SpritesCount);
            for (int i = 0; i < SpritesCount; i++)
            {
                UnityEngine.GameObject outlineObject = new UnityEngine.GameObject("outline" + i);
                tk2dSprite outlineSprite = outlineObject.AddComponent<tk2dSprite>();
                outlineObject.AddComponent<tk2dSpriteAnimator>();
                sprites.Add(outlineSprite);
                // Passing false keeps the copy's local transform, so the offsets are relative to
                // the monster and move with it.
                outlineSprite.transform.SetParent(transform, false);
            }
        }
        else
        {
            foreach (tk2dSprite outlineSprite in sprites)
            {
                outlineSprite.gameObject.SetActive(true);
            }
        }
        UpdateSprites();
        UpdateSpriteOffsets(thickness, zOffset, diagonal);
        UpdateColor(color);
    }

    private void UpdateSprites()
    {
        monster = GetComponent<Monster>();
        foreach (tk2dSprite outlineSprite in sprites)
        {
            // Collection and id are copied together, so a monster whose sprite changes is still
            // mirrored correctly.
            outlineSprite.SetSprite(monster.Sprite.Collection, monster.Sprite.spriteId);
            tk2dSpriteAnimator outlineAnimator = outlineSprite.gameObject.GetComponent<tk2dSpriteAnimator>();
            outlineAnimator.Library = monster.Animator.Library;
            // Each copy is frozen on the monster's current clip frame instead of animating on its
            // own. Update repeats this every frame to stay in step.
            outlineAnimator.PlayFromFrame(monster.Animator.CurrentClip, monster.Animator.CurrentFrame);
            outlineAnimator.Pause();
        }
    }

    public void Shutdown()
    {
        foreach (tk2dSprite outlineSprite in sprites)
        {
            outlineSprite.gameObject.SetActive(false);
        }
    }

    public void UpdateColor(UnityEngine.Color color)
    {
        for (int i = 0; i < SpritesCount; i++)
        {
            sprites[i].color = color;
        }
    }

    public void UpdateSpriteOffsets(float thickness, float zOffset = 0.1f, bool diagonal = false)
    {
        for (int i = 0; i < SpritesCount; i++)
        {
            UnityEngine.Vector3 offset = UnityEngine.Vector3.zero;
            if (diagonal)
            {
                switch (i)
                {
                    case 0:
                        offset = new UnityEngine.Vector3(-thickness, -thickness, zOffset);
                        break;
                    case 1:
                        offset = new UnityEngine.Vector3(-thickness, thickness, zOffset);
                        break;
                    case 2:
                        offset = new UnityEngine.Vector3(thickness, -thickness, zOffset);
                        break;
                    case 3:
                        offset = new UnityEngine.Vector3(thickness, thickness, zOffset);
                        break;
                }
            }
            else
            {
                switch (i)
                {
                    case 0:
                        offset = new UnityEngine.Vector3(-thickness, 0f, zOffset);
                        break;
                    case 1:
                        offset = new UnityEngine.Vector3(0f, thickness, zOffset);
                        break;
                    case 2:
                        offset = new UnityEngine.Vector3(thickness, 0f, zOffset);
                        break;
                    case 3:
                        offset = new UnityEngine.Vector3(0f, -thickness, zOffset);
                        break;
                }
            }
            sprites[i].transform.localPosition = offset;
        }
    }

    private void Update()
    {
        // Re-syncing each frame keeps the outline matching the monster's sprite and animation
        // frame.
        UpdateSprites();
    }
}
