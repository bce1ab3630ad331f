using UnityEngine;

/// <summary>
/// The aim option read by Image_HideTouch; Change is a button's target.
/// </summary>
public class AimOptionEnableDisable : MonoBehaviour
{
    public static bool aimOption;

    public void Change()
    {
        aimOption = !aimOption;
    }
}
