using UnityEngine;

/// <summary>
/// Marks a field shown in the inspector but not editable there; a marker like ReadOnlyAttribute.
/// </summary>
public class ShowOnlyAttribute : PropertyAttribute { }
