/*
 * Exposes this object's TextMesh through the static instance, which is set in Awake.
 */
using UnityEngine;

public class GearVRRemoteDebug : MonoBehaviour
{
    public TextMesh textMesh;
    public static GearVRRemoteDebug instance;

    void Awake()
    {
        instance = this;
        textMesh = GetComponent<TextMesh>();
    }
}
