/*
 * Builds the map textures from two cameras that stay disabled, so they only render when Render is
 * called. On Start, the background layers are drawn once into a 512x512 texture and the objective
 * camera into another 512x512 texture. The own camera is then switched to the foreground layers
 * and redrawn into a 128x128 texture every 0.1 seconds by a coroutine. The three textures are
 * static fields. TakeObjectiveTexture moves the objective camera onto the objective and re-renders
 * it with widened shader values. It then puts the live values back and hands the texture to the
 * map UI image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Map_Refresh : MonoBehaviour
{
    public static Map_Refresh mapRefresh;
    public static RenderTexture BGRenderTexture, FGRenderTexture, ObjectiveRenderTexture;
    [SerializeField] LayerMask BGLayerMask, FGLayerMask;
    Camera myCamera;
    [SerializeField] Camera ObjectiveCamera;
    [SerializeField] Texture levelBG;
    float updateFrequency = 0.1f;
    WaitForSeconds waitForSeconds;
    public GameObject objective;
    Vector3 objectiveCameraOffset;
    // Start is called before the first frame update
    void Awake()
    {
        objectiveCameraOffset = ObjectiveCamera.transform.position;
        waitForSeconds = new WaitForSeconds (updateFrequency);
        myCamera = GetComponent<Camera>();
        // Disabled so Unity does not render it on its own; it draws only through the explicit
        // Render calls below.
        myCamera.enabled = false;
        mapRefresh = this;
        // Created in Awake so the textures exist before Start renders into them.
        BGRenderTexture = new RenderTexture (512, 512, 16);
        ObjectiveRenderTexture = new RenderTexture (512, 512, 16);
        FGRenderTexture = new RenderTexture (128, 128, 16);
    }

    void Start()
    {
        myCamera.enabled = false;
        ObjectiveCamera.enabled = false;
        TakeBGTexture();
        ObjectiveCamera.Render();
    }


    /// <summary>
    /// Shader radii and the culling offset are raised only for this one render, then restored: the
    /// radii from Sphere_Section's current values and the offset from the saved copy. This leaves
    /// the regular view with its own settings. Hide_If_Alpha is refreshed after each of the two
    /// changes.
    /// </summary>
    public void TakeObjectiveTexture(){
        ObjectiveCamera.transform.position = objective.transform.position;
        Shader.SetGlobalFloat ("_Radius", 1000f);
        Shader.SetGlobalFloat ("_MaxRadius", 1001f);
        float offset = CustomShaders.cullingOffset;
        CustomShaders.cullingOffset = 1000f;
        if(Hide_If_Alpha.hideIfAlpha != null){
            Hide_If_Alpha.hideIfAlpha.Refresh();
        }
        ObjectiveCamera.Render();
        Shader.SetGlobalFloat ("_Radius", Sphere_Section.sphere_Section.currentRadius);
        Shader.SetGlobalFloat ("_MaxRadius", Sphere_Section.sphere_Section.currentMaxRadius);
        CustomShaders.cullingOffset = offset;
        if(Hide_If_Alpha.hideIfAlpha != null){
            Hide_If_Alpha.hideIfAlpha.Refresh();
        }
        if(Objective_Map_Texture.objectiveMapTexture != null){
            Objective_Map_Texture.objectiveMapTexture.gameObject.SetActive(false);
            // The UI gets whatever the static field holds at this moment, and OnDisable sets that
            // field to null while this component is disabled.
            Objective_Map_Texture.objectiveMapTexture.image.texture = ObjectiveRenderTexture;
            Objective_Map_Texture.objectiveMapTexture.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The order matters: both snapshot renders happen with the radii at 1000/1001, and only then
    /// are the radii dropped to 0. The own camera is left aimed at the foreground mask and FG
    /// texture, which Refresh keeps re-rendering. OnEnable treats FGRenderTexture as the target to
    /// mean this setup has already run.
    /// </summary>
    void TakeBGTexture(){
        Shader.SetGlobalFloat ("_Radius", 1000f);
        Shader.SetGlobalFloat ("_MaxRadius", 1001f);
        myCamera.cullingMask = BGLayerMask;
        BGRenderTexture.useMipMap = true;
        myCamera.targetTexture = BGRenderTexture;
        myCamera.Render();

        ObjectiveRenderTexture.useMipMap = true;
        ObjectiveCamera.targetTexture = ObjectiveRenderTexture;
        ObjectiveCamera.Render();

        Shader.SetGlobalFloat ("_Radius", 0);
        Shader.SetGlobalFloat ("_MaxRadius", 0f);
        myCamera.cullingMask = FGLayerMask;
        myCamera.targetTexture = FGRenderTexture;
        FGRenderTexture.useMipMap = true;
        StartCoroutine (Refresh());
    }

    /// <summary>
    /// The cached WaitForSeconds gives a render every 0.1 s; the loop ends when the component is
    /// disabled, and OnDisable also stops it directly.
    /// </summary>
    IEnumerator Refresh(){
        while(enabled){
            myCamera.Render();
            yield return waitForSeconds;
        }
    }

    /// <summary>
    /// Re-enabled after the first start, the map shares its objective texture and takes up its
    /// foreground refresh again.
    /// </summary>
    void OnEnable(){
        // Awake has run before the first OnEnable, so myCamera is set. Start has not run yet, so
        // the target is still unset and nothing starts on that first enable.
        if (myCamera.targetTexture == FGRenderTexture){
            ObjectiveRenderTexture = ObjectiveCamera.targetTexture;
            StartCoroutine (Refresh());
        }
    }

    void OnDisable(){
        StopAllCoroutines();
        // Only the static reference is cleared; the texture stays assigned to
        // ObjectiveCamera.targetTexture, which OnEnable reads back from.
        ObjectiveRenderTexture = null;
    }
}
