// Stand-in for the 2D toolkit's sprite collection: a list of named sprite definitions (no textures).
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

    // Index of the first definition with that name, -1 if none.
    public int GetSpriteIdByName(string name)
    {
        for (int i = 0; i < spriteDefinitions.Length; i++)
        {
            if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
            {
                return i;
            }
        }
        return -1;
    }
}

[Serializable]
public class tk2dSpriteDefinition
{
    public enum ColliderType
    {
        None,
        Box,
        Custom
    }

    public string name;
    public ColliderType colliderType;
}
