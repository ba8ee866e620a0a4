using UnityEngine;

/// <summary>
/// Marks a field as shown but not editable in the editor; it has no effect at run time.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
