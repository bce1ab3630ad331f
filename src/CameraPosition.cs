using UnityEngine;

/// <summary>
/// Publishes the main camera's position for the camera-facing scripts.
/// </summary>
public class CameraPosition : MonoBehaviour
{
    public static Vector3 cameraPosition;

    void Update()
    {
        cameraPosition = transform.position;
    }
}
