/*
 * Drives the global sphere-clip shader settings every frame from a section point and inspector
 * values, and moves this object by the Horizontal and Vertical input axes. It also writes
 * CustomShaders.sectionPoint and cullingOffset, which RayCast_Pointer reads. OnDisable keeps
 * sphere clipping but widens the radius to 1000, so the clip has almost no visible effect.
 */
using UnityEngine;

public class Shader_Tester : MonoBehaviour {

    [SerializeField] Transform sectionPoint;
    [SerializeField] Color normalColor;
    [SerializeField] float radius = 2.0f;
    [SerializeField] float rimThickness = 1.0f;
    [SerializeField] float rimFade = 0.2f;
    [SerializeField] float cullingOffset = 1.0f;

    void Start () {
        // Restores normal time speed, which the deltaTime-scaled movement below depends on.
        Time.timeScale = 1f;
	}

    void Update()
    {
        CustomShaders.sectionPoint = sectionPoint.position;
        Shader.SetGlobalColor("_ColorFade", normalColor);
        Shader.DisableKeyword("CLIP_PLANE");
        Shader.EnableKeyword("CLIP_SPHERE");
        Shader.SetGlobalVector("_SectionPoint", CustomShaders.sectionPoint);
        Shader.SetGlobalFloat("_Radius", radius);
        // The rim spans from radius to radius plus rimThickness, so 2 to 3 with the defaults.
        Shader.SetGlobalFloat("_MaxRadius", radius + rimThickness);

        // With defaults 2, 1 and 1 the culling offset is 4.
        CustomShaders.cullingOffset = radius + rimThickness + cullingOffset;


        transform.position = transform.position + new Vector3(Input.GetAxis("Horizontal"),0, Input.GetAxis("Vertical")) * Time.deltaTime * 1f;
    }

    void OnDisable()
    {
        CustomShaders.sectionPoint = sectionPoint.position;
        Shader.DisableKeyword("CLIP_PLANE");
        Shader.EnableKeyword("CLIP_SPHERE");
        Shader.SetGlobalVector("_SectionPoint", CustomShaders.sectionPoint);
        Shader.SetGlobalFloat("_Radius", 1000.0f);
        Shader.SetGlobalFloat("_MaxRadius", 1001.0f);

        CustomShaders.cullingOffset = radius + rimThickness + cullingOffset;
    }
}
