using UnityEngine;

/// <summary>
/// Device state: whether the Gear VR remote is connected, and the local voice object.
/// </summary>
public class Device_Checker : MonoBehaviour
{
    public static Device_Checker instance;

    public bool gearVrRemoteConnected;
    public GameObject localVoicePrefab;

    void Awake()
    {
        instance = this;
    }
}
