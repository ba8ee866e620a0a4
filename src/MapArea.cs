/*
 * Inspector-set area data: minimap offset and colour, name, depth, music.
 */
using UnityEngine;

public class MapArea : MonoBehaviour
{
    public Vector2 MinimapOffset;
    public string Name;
    public Color MinimapColor;
    public float ZOffset;
    public AudioClip BGM;
}
