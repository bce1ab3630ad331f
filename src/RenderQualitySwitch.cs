using UnityEngine;
using UnityEngine.UI;

public class RenderQualitySwitch : MonoBehaviour {

    [SerializeField] private Button highestButton;
    [SerializeField] private Button highButton;
    [SerializeField] private Button medButton;
    [SerializeField] private Button lowButton;
    [SerializeField] private int quality;

    /// <summary>
    /// An unset pref reads as 0 and falls back to quality 3.
    /// </summary>
    void OnEnable () {
        quality = PlayerPrefs.GetInt("Quality");
        if (quality == 0)
        {
            quality = 3;
        }
        ChangeQuality(quality);
	}

    /// <summary>
    /// Empty body, so the chosen level changes nothing yet.
    /// </summary>
    public void ChangeQuality(int requestedQuality)
    {
    }
}
