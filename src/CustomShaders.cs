using UnityEngine;

/// <summary>
/// Sphere-section values shared with the scripts that cull around the clip sphere.
/// </summary>
public static class CustomShaders
{
    public static Vector3 sectionPoint;
    public static float cullingOffset;
}
