/*
 * Starts or stops the first child particle system based on its flat XZ distance from the section
 * point, checking every refreshInterval seconds. It adds a 0.5-unit margin to cullingOffset.
 */
using UnityEngine;

public class Hide_Distance_Particle_System : MonoBehaviour
{

    [SerializeField] private float dist;
    [SerializeField] private float refreshInterval = 0.5f;

    ParticleSystem particleSystem;

    void Start()
    {
        particleSystem = GetComponentInChildren<ParticleSystem>();

        InvokeRepeating("Refresh", refreshInterval, refreshInterval);
    }

    void Refresh()
    {
        dist = Vector2.Distance(new Vector2(CustomShaders.sectionPoint.x, CustomShaders.sectionPoint.z), new Vector2(transform.position.x, transform.position.z));

        if (dist > CustomShaders.cullingOffset + 0.5f)
        {
            particleSystem.Stop();
        }
        else
        {
            particleSystem.Play();
        }
    }

    void Update()
    {

        // InvokeRepeating follows scaled time, so refreshes would come slowly at low time scales.
        // Below 0.25, Update refreshes every frame instead.
        if (Time.timeScale < 0.25f)
        {
            Refresh();
        }


    }

}
