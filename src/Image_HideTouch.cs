/*
 * Shows or hides a UI Image depending on whether the named CnControls button is held, with the
 * meaning flipped by AimOptionEnableDisable.aimOption.
 */
using UnityEngine;
using UnityEngine.UI;
using CnControls;

public class Image_HideTouch : MonoBehaviour
{
    [SerializeField] private string controlName;

    Image image;

    void Awake()
    {
        image = GetComponent<Image>();
    }

    void Update()
    {
        // With aimOption on, the image hides while the button is held; with it off, the image
        // shows only while the button is held.
        if (AimOptionEnableDisable.aimOption)
        {
            if (CnControls.CnInputManager.GetButton(controlName))
            {
                image.enabled = false;
            }
            else
            {
                image.enabled = true;
            }
        }
        else
        {
            if (CnControls.CnInputManager.GetButton(controlName))
            {
                image.enabled = true;
            }
            else
            {
                image.enabled = false;
            }
        }
    }
}
