using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the objective render texture on this RawImage.
/// </summary>
public class Objective_Map_Texture : MonoBehaviour
{
    public static Objective_Map_Texture objectiveMapTexture;

    public RawImage image;

    void Awake()
    {
        objectiveMapTexture = this;
        image = GetComponent<RawImage>();
    }

    void OnEnable()
    {
        if (Map_Refresh.ObjectiveRenderTexture != null)
        {
            image.texture = Map_Refresh.ObjectiveRenderTexture;
        }
    }
}
