/*
 * Each Fire call emits one particle for show and casts a ray of range units along the object's
 * forward axis against layerMask. Only the first collider hit counts, and only when it carries one
 * of four tags; its object then gets a Hit message carrying the strength. Reload only plays this
 * object's AudioSource.
 */
using UnityEngine;

/// <summary>
/// The enemies' gun: each shot emits a particle and hits what the forward ray reaches first.
/// </summary>
public class Particle_Fire_System : MonoBehaviour
{
    [SerializeField] private float range = 2f;
    [SerializeField] private LayerMask layerMask;

    private ParticleSystem particle;
    private AudioSource reloadAudio;

    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
        reloadAudio = GetComponent<AudioSource>();
    }

    public void Fire(float strength)
    {
        if (particle != null)
        {
            particle.Emit(1);
        }

        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.forward, out hit, range, layerMask))
        {
            // Same targets as Projectile.
            if (hit.collider.tag == StaticStrings.Strings.Enemy || hit.collider.tag == StaticStrings.Strings.Player
                                                                  || hit.collider.tag == StaticStrings.Strings.Cloaked
                                                                  || hit.collider.tag == StaticStrings.Strings.Shield)
            {
                // In Unity, SendMessage calls Hit on every component of the hit object that has
                // it, and logs an error when none does.
                hit.collider.SendMessage(StaticStrings.Strings.Hit, strength);
            }
        }
    }

    public void Reload()
    {
        if (reloadAudio != null)
        {
            reloadAudio.Play();
        }
    }
}
