/*
 * Each frame this writes the section-sphere shader globals at this object's position: the radius
 * is maxRadius scaled by lerp, a rim of rimThickness lies around it, and sphere clipping replaces
 * plane clipping. The instance that woke last sets itself as the static sphere_Section.
 */
using UnityEngine;

/// <summary>
/// Rides the camera rig and drives the sphere clipping shader globals; FadeIn grows the sphere from
/// nothing to maxRadius.
/// </summary>
public class Sphere_Section : MonoBehaviour
{
    public static Sphere_Section sphere_Section;

    public float maxRadius = 3f;
    public float cullingOffset = 1f;
    public float currentRadius;
    public float currentMaxRadius;
    public float lerp = 1f;
    [SerializeField] private float rimThickness = 1f;

    private float fadeTime = 1f;

    void Awake()
    {
        sphere_Section = this;
    }

    /// <summary>
    /// Only the duration is stored here; the growth itself runs in Update while lerp is below 1.
    /// </summary>
    public void FadeIn(float seconds)
    {
        fadeTime = seconds;
    }

    void Update()
    {
        if (lerp < 1f)
        {
            if (fadeTime > 0f)
            {
                lerp += Time.deltaTime / fadeTime;
            }
            else
            {
                // A zero or negative duration would divide by zero, so the sphere jumps straight
                // to full size instead.
                lerp = 1f;
            }

            if (lerp > 1f)
            {
                lerp = 1f;
            }
        }

        // For example, maxRadius 3, lerp 0.5 and rim 1 give radius 1.5 and outer radius 2.5; with
        // cullingOffset 1, the culling offset becomes 3.5.
        currentRadius = maxRadius * lerp;
        currentMaxRadius = currentRadius + rimThickness;

        CustomShaders.sectionPoint = transform.position;
        CustomShaders.cullingOffset = currentMaxRadius + cullingOffset;

        Shader.DisableKeyword("CLIP_PLANE");
        Shader.EnableKeyword("CLIP_SPHERE");
        Shader.SetGlobalVector("_SectionPoint", CustomShaders.sectionPoint);
        Shader.SetGlobalFloat("_Radius", currentRadius);
        Shader.SetGlobalFloat("_MaxRadius", currentMaxRadius);
    }
}
