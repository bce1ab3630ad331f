/*
 * Grows a pooled dome from zero scale toward ScaleSize while fading its _TintColor. It then
 * despawns and/or deactivates the dome, and calls OnEnable to restart from zero scale and the
 * stored colour. Growth and fade are both frame-rate-scaled Lerps run every Update.
 */
using UnityEngine;

public class Energy_Dome: MonoBehaviour
{
    public float FadeOutTime;
    public float ScaleTime;
    public Vector3 ScaleSize;
    public bool DespawnAfterAnimate;
    public bool DisableAfterAnimate;

    Transform myTransform;
    MeshRenderer meshRenderer;
    Color defaultColor;
    Color color;
    int tintColorRef;

    void Awake()
    {
        myTransform = GetComponent<Transform>();
        meshRenderer = GetComponent<MeshRenderer>();
        tintColorRef = Shader.PropertyToID("_TintColor");
        defaultColor = meshRenderer.material.GetColor(tintColorRef);
    }

    void OnEnable()
    {
        myTransform.localScale = new Vector3(0, 0, 0);
        meshRenderer.material.SetColor(tintColorRef, defaultColor);
        color = defaultColor;
    }

    void LerpSizeAlpha()
    {
        // Aiming the fade at alpha -0.1 lets alpha actually reach the 0.1 cut-off instead of only
        // approaching it, and rgb fades to black. With FadeOutTime 1 at 60 fps, each frame covers
        // a sixtieth of the remaining gap.
        color = Color.Lerp(color, new Color(0, 0, 0, -0.1f), Time.deltaTime * FadeOutTime);
        myTransform.localScale = Vector3.Lerp(myTransform.localScale, ScaleSize, Time.deltaTime*ScaleTime);
        meshRenderer.material.SetColor(tintColorRef, color);

        if (color.a <= 0.1f)
        {
            if (DespawnAfterAnimate)
            {
                Lean.LeanPool.Despawn(gameObject, 0);
            }

            if (DisableAfterAnimate)
            {
                gameObject.SetActive(false);
            }
            // With neither flag set, the dome loops: OnEnable resets scale and colour and it grows
            // again.
            OnEnable();


        }
    }

    void Update()
    {
        LerpSizeAlpha();
    }
}
