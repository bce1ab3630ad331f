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
    /// The shield flashes on enable as on a hit.
    /// </summary>
    void OnEnable()
    {
        EnableShield();
        Invoke("DisableShield", visibleTime);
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

        // Each hit restarts the hide, so overlapping flashes last visibleTime from the last hit.
        CancelInvoke("DisableShield");
        Invoke("DisableShield", visibleTime);

    }


}
