/*
 * Shows the render texture shared by Map_Refresh on this object's RawImage each time the object is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;


public class FG_Map_Texture : MonoBehaviour
{

    private RawImage image;


    private void Awake()
    {
        image = GetComponent<RawImage>();
    }

    void OnEnable()
    {
        if (Map_Refresh.FGRenderTexture != null)
        {
            image.texture = Map_Refresh.FGRenderTexture;
        }
    }
}
