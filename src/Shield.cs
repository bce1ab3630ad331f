using UnityEngine;

/// <summary>
/// Flashes the shield mesh and plays a sound briefly on each hit.
/// </summary>
public class Shield : MonoBehaviour {

    [SerializeField] private GameObject shieldRenderer;
    private AudioSource audioSource;

    [SerializeField] private float visibleTime = 0.2f;

    void Awake () {
        if (shieldRenderer != null)
            shieldRenderer.SetActive(false);
    
        if (gameObject.GetComponent<AudioSource>() != null)
            audioSource = gameObject.GetComponent<AudioSource>();


    }

    /// <summary>
    /// Showing the shield on enable, with nothing to hide it, keeps it visible until the first hit.
    /// </summary>
    void OnEnable()
    {
        EnableShield();
    }

    void EnableShield()
    {
        if (shieldRenderer != null)
            shieldRenderer.SetActive(true);
    }

    void DisableShield()
    {
        if (shieldRenderer != null)
            shieldRenderer.SetActive(false);
    }
    public void Hit(float hitAmount)
    {
        EnableShield();

        if (audioSource != null)
            audioSource.Play();

        // Each hit queues another hide, so the earliest pending hide ends overlapping flashes.
        Invoke("DisableShield", visibleTime);

    }


}
