/*
 * Shows or hides each child MeshRenderer by the flat XZ distance from its bounds center to the
 * section point, using cullingOffset plus 5.5 as the radius. Centers are cached in Start, so
 * renderers that move later are judged by their original positions. Refresh checks every renderer
 * at once, while Update checks a window of up to 50 per frame. The static hideIfAlpha exposes the
 * most recently awakened instance so Refresh can be called from elsewhere.
 */
using UnityEngine;

public class Hide_If_Alpha : MonoBehaviour
{

    [SerializeField] private float dist;

    Vector3[] centers;
    [SerializeField] private MeshRenderer[] renderers;

    public static Hide_If_Alpha hideIfAlpha;

    void Awake()
    {
        hideIfAlpha = this;
    }
    void Start()
    {
        // Replaces any Inspector list with the active child MeshRenderers, and centers is built to
        // match its length index for index.
        renderers = GetComponentsInChildren<MeshRenderer>();

        centers = new Vector3[renderers.Length];

        for (int w = 0; w < renderers.Length; w++)
        {
            centers[w] = renderers[w].bounds.center;
        }
    }

    public float refreshInterval = 0.5f;

    public void Refresh()
    {
        // Renderers show within this flat distance of the section point.
        float viewRadius = CustomShaders.cullingOffset + 5.5f;

        for (int i = 0; i < renderers.Length; i++)
        {
            // Skips slots whose renderer has been destroyed since Start.
            if (renderers[i] != null)
            {
                dist = (new Vector2(CustomShaders.sectionPoint.x, CustomShaders.sectionPoint.z) - new Vector2(centers[i].x, centers[i].z)).magnitude;

                if (dist > viewRadius)
                {
                    renderers[i].enabled = false;
                }
                else
                {
                    renderers[i].enabled = true;
                }
            }

        }
    }


    // Update is called once per frame

    int count;
    int currentTarget;

    int interval = 50;

    void Update()
    {

        float viewRadius = CustomShaders.cullingOffset + 5.5f;

        // With 120 renderers, successive frames check 1–50, 51–100 and 101–119, then wrap to 0–49.
        count++;

        if (count >= renderers.Length)
        {
            count = 0;
        }


        currentTarget = count + interval;


        for (int i = count; i < currentTarget; i++)
        {
            if (i >= renderers.Length)
            {
                // Leaves count at the last valid index, so the next increment reaches the length
                // and wraps to 0.
                return;
            }


            if (renderers[i] != null)
            {
                dist = (new Vector2(CustomShaders.sectionPoint.x, CustomShaders.sectionPoint.z) - new Vector2(centers[i].x, centers[i].z)).magnitude;

                if (dist > viewRadius)
                {
                    renderers[i].enabled = false;
                }
                else
                {
                    renderers[i].enabled = true;
                }
            }

            // Records the last index checked, so next frame's increment starts just past it.
            count = i;
        }
    }
}
