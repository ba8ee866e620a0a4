/*
 * Component carrying an ID, -1 until set, by which WorldData finds it.
 */
using UnityEngine;

public class Referenceable : MonoBehaviour
{
    [ReadOnly]
    public int ID = -1;
}
