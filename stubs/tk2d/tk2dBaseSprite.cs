// Stand-in for the 2D toolkit's sprites (tk2dBaseSprite and its kinds): keep sprite id, colour, scale and size; draw nothing.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor
    {
        MiddleCenter,
        MiddleLeft,
        MiddleRight
    }

    // Untrimmed size of a sprite in world units when no dimensions apply (one 16-unit tile).
    public static readonly Vector2 DefaultSize = new Vector2(16f, 16f);

    public tk2dSpriteCollectionData Collection;
    public int spriteId;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    public bool FlipX
    {
        get { return scale.x < 0f; }
        set { scale.x = Mathf.Abs(scale.x) * (value ? -1f : 1f); }
    }

    public bool FlipY
    {
        get { return scale.y < 0f; }
        set { scale.y = Mathf.Abs(scale.y) * (value ? -1f : 1f); }
    }

    // The toolkit's sprites come with a mesh renderer; callers switch it off through GetComponent<Renderer>().
    protected void Awake()
    {
        if (GetComponent<Renderer>() == null)
        {
            gameObject.AddComponent<Renderer>();
        }
    }

    public void SetSprite(int newSpriteId)
    {
        spriteId = newSpriteId;
    }

    public void SetSprite(string spriteName)
    {
        if (Collection == null)
        {
            return;
        }
        int id = Collection.GetSpriteIdByName(spriteName);
        if (id >= 0)
        {
            spriteId = id;
        }
    }

    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        Collection = newCollection;
        spriteId = newSpriteId;
    }

    /// <summary>
    /// Every plain tk2dSprite measures a fixed 16 by 16 here, unlike the toolkit, where a sprite's
    /// size comes from its definition in the sprite collection.
    /// </summary>
    protected virtual Vector2 Size
    {
        get { return DefaultSize; }
    }

    protected virtual Vector3 CenterOffset(Vector3 size)
    {
        return Vector3.zero;
    }

    public Bounds GetBounds()
    {
        Vector2 s = Size;
        Vector3 size = new Vector3(Mathf.Abs(s.x * scale.x), Mathf.Abs(s.y * scale.y), 0f);
        return new Bounds(transform.position + CenterOffset(size), size);
    }

    /// <summary>
    /// Trimmed and untrimmed bounds are the same here; in the toolkit GetBounds covers only the
    /// trimmed mesh of a trimmed sprite.
    /// </summary>
    public Bounds GetUntrimmedBounds()
    {
        return GetBounds();
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(16f, 16f);

    protected override Vector2 Size
    {
        get { return dimensions; }
    }
}

public class tk2dTiledSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(16f, 16f);
    public Anchor anchor = Anchor.MiddleCenter;

    protected override Vector2 Size
    {
        get { return dimensions; }
    }

    protected override Vector3 CenterOffset(Vector3 size)
    {
        if (anchor == Anchor.MiddleLeft)
        {
            return new Vector3(size.x / 2f, 0f, 0f);
        }
        if (anchor == Anchor.MiddleRight)
        {
            return new Vector3(-size.x / 2f, 0f, 0f);
        }
        return Vector3.zero;
    }
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    public Rect ClipRect = new Rect(0f, 0f, 1f, 1f);
    public Vector2 clipTopRight = Vector2.one;
}
