/// <summary>
/// A range of floats, both ends included.
/// </summary>
[System.Serializable]
public struct FloatRange
{
    public float Min;
    public float Max;

    public FloatRange(float min, float max)
    {
        Min = min;
        Max = max;
    }

    public float Random()
    {
        return UnityEngine.Random.Range(Min, Max);
    }
}
