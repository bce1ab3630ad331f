/*
 * Restores the saved quality level on enable and lets UI buttons change it, storing each choice in
 * PlayerPrefs under "Quality".
 */
using UnityEngine;
using UnityEngine.UI;

public class RenderQualitySwitch : MonoBehaviour {

    [SerializeField] private Button highestButton;
    [SerializeField] private Button highButton;
    [SerializeField] private Button medButton;
    [SerializeField] private Button lowButton;
    [SerializeField] private int quality;

    void OnEnable () {
        quality = PlayerPrefs.GetInt("Quality");
        // GetInt returns 0 for a missing key, so a first run and a stored 0 both fall back to
        // level 3.
        if (quality == 0)
        {
            quality = 3;
        }
        ChangeQuality(quality);
	}

    /// <summary>
    /// Applies and saves the level (1 low to 4 highest); the chosen level's button is left
    /// non-interactable.
    /// </summary>
    public void ChangeQuality(int requestedQuality)
    {
        quality = requestedQuality;
        // The level is used directly as the QualitySettings index.
        QualitySettings.SetQualityLevel(quality);
        PlayerPrefs.SetInt("Quality", quality);
        lowButton.interactable = quality != 1;
        medButton.interactable = quality != 2;
        highButton.interactable = quality != 3;
        highestButton.interactable = quality != 4;
    }
}
