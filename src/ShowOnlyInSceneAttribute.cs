using UnityEngine;

/// <summary>
/// Marks a field that is shown in the scene view only; it holds no data.
/// </summary>
public class ShowOnlyInSceneAttribute : PropertyAttribute
{
}
