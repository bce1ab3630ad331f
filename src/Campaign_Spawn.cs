using UnityEngine;

/// <summary>
/// The level's spawn point; matchSpawns holds one spawn per multiplayer slot.
/// </summary>
public class Campaign_Spawn : MonoBehaviour
{
    public static Campaign_Spawn instance;

    public Transform[] matchSpawns;

    void Awake()
    {
        instance = this;
    }
}
