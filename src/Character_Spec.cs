using UnityEngine;

/// <summary>
/// Weapon, speed and rig data of one character model, read through MechCharacterStats.
/// </summary>
public class Character_Spec : MonoBehaviour
{
    public float weaponAmount = 100f;
    public float weaponReload = 2f;
    public float fireRate = 0.2f;
    public float driveSpeed = 1f;
    public float walkSpeed = 0.5f;
    public GameObject[] barrelMesh;
    public Transform[] barrelPosition;
    public Animator animator;
    public Transform turretRotation;
}
