/*
 * Hides a character that is farther than cullingOffset from the section point in 3D by disabling
 * its renderers, listed behaviours, colliders and lights, and re-enables them all when it comes
 * back in range. Awake collects child renderers, leaving out objects named MAP_INDICATOR or
 * Muzzle, and starts a repeating Refresh every 0.25 seconds. Update also refreshes each frame
 * while timeScale is below 0.5, because the repeating invoke follows scaled time.
 */
using UnityEngine;

public class Hide_If_Alpha_Character : MonoBehaviour {

    [SerializeField] private float dist;

    [SerializeField] private Renderer[] renderers;

    [SerializeField] private MonoBehaviour[] extraObject;
    [SerializeField] private Collider[] colliders;
    [SerializeField] private Light[] lights;

    float updateFrequency = 0.25f;

    void Awake()
    {
        // Two passes run here: the first counts matching renderers to size the array and the
        // second fills it. Both must use the same name filter, or the fill overruns or leaves null
        // slots.
        int count = 0;

        foreach (Renderer childRenderer in GetComponentsInChildren<Renderer>())
        {
            // Renderers left out by name are never touched by Refresh, so they keep their own
            // enabled state.
            if(childRenderer.gameObject.name != "MAP_INDICATOR" && childRenderer.gameObject.name != "Muzzle")
            count++;
        }

        renderers = new Renderer[count];

        count = 0;

        foreach (Renderer childRenderer in GetComponentsInChildren<Renderer>())
        {
            if (childRenderer.gameObject.name != "MAP_INDICATOR" && childRenderer.gameObject.name != "Muzzle")
            {
                renderers[count] = childRenderer;
                count++;
            }
                
        }

        // The first call happens immediately, with zero delay.
        InvokeRepeating("Refresh", 0, updateFrequency);
    }
	
	void Refresh ()
    {

        dist = Vector3.Distance(CustomShaders.sectionPoint, transform.position);

        // extraObject, colliders and lights come from the Inspector, and an empty array simply
        // skips its loop.
        if (dist > CustomShaders.cullingOffset)
        {
            for(int i = 0; i < extraObject.Length; i++)
            {
                extraObject[i].enabled = false;
            }
            for(int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = false;
            }
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = false;
            }
            for (int i = 0; i < lights.Length; i++)
            {
                lights[i].enabled = false;
            }
        }
        else
        {

            for (int i = 0; i < extraObject.Length; i++)
            {
                extraObject[i].enabled = true;
            }
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = true;
            }
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = true;
            }
            for (int i = 0; i < lights.Length; i++)
            {
                lights[i].enabled = true;
            }
        }
	}

    void Update()
    {
        if(Time.timeScale < 0.5f)
        {
            Refresh();
        }
    }
}
