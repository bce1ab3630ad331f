/*
 * Renders only the background layers into BGRenderTexture when RefreshImage is ticked, and also
 * does so in the editor because of ExecuteInEditMode. The attached camera's culling mask and
 * target texture are swapped for that single render and then put back. The flag then clears
 * itself, so each tick gives exactly one render. The static mapBG holds the last instance to run
 * Awake.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MapBG : MonoBehaviour
{

    public RenderTexture BGRenderTexture;
    public static MapBG mapBG;
    [SerializeField] bool RefreshImage;
    [SerializeField] LayerMask BGLayerMask;

    void Awake()
    {
        mapBG = this;
    }

    // Update is called once per frame
    void Update()
    {
        if(RefreshImage){
            // Both global shader radii are set to 1000 before the render and are left at that
            // value afterwards.
            Shader.SetGlobalFloat ("_Radius", 1000f);
            Shader.SetGlobalFloat ("_MaxRadius", 1000f);
            Camera c = GetComponent<Camera>();
            RenderTexture prevTexture = c.targetTexture;
            LayerMask prevLayerMask = c.cullingMask;
            c.cullingMask = BGLayerMask;
            c.targetTexture = BGRenderTexture;
            c.Render();
            c.cullingMask = prevLayerMask;
            c.targetTexture = prevTexture;
            RefreshImage = false;
        }
    }
}
