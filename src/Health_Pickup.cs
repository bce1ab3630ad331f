/*
 * Health pickup that settles onto the ground when enabled. It heals a Player- or Cloaked-tagged
 * collider that touches it, plays a sound and returns itself to the pool two seconds later. In
 * online games, an Enemy touching it removes it at once. When a player leaves the trigger, the
 * collider is switched off and then re-enabled five seconds later along with the renderer.
 */
using UnityEngine;

public class Health_Pickup : MonoBehaviour
{

    AudioSource audioSource;
    Renderer thisRenderer;
    [SerializeField] private float healthPickup = 1000;
    [SerializeField] private LayerMask groundLayerMask;
    Collider collider;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        thisRenderer = GetComponent<Renderer>();
        collider = GetComponent<Collider>();
    }

    void OnEnable()
    {

        thisRenderer.enabled = true;

        RaycastHit hitInfo;

        // The ray starts 0.2 units above and reaches 1 unit down along the object's own down axis,
        // so ground must lie within 0.8 units below the pickup.
        if (Physics.Raycast(transform.position + new Vector3(0, 0.2f, 0), -transform.up, out hitInfo, 1, groundLayerMask))
        {
            transform.position = hitInfo.point;
            // Tilts the pickup so its up axis matches the ground normal.
            transform.rotation = Quaternion.FromToRotation(Vector3.up, hitInfo.normal);
        }

        // Detached from any parent so it stays in place if that parent moves.
        transform.parent = null;

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" || other.tag == "Cloaked")
        {
            other.GetComponent<Player_SyncHealth>().Heal(healthPickup);
            audioSource.Play();
            thisRenderer.enabled = false;
            Lean.LeanPool.Despawn(gameObject, 2.0f);

        }

        if (other.tag == "Enemy")
        {
            if (!PhotonNetwork.offlineMode)
            {
                Lean.LeanPool.Despawn(gameObject, 0f);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {

        if (other.tag == "Player" || other.tag == "Cloaked")
        {
            Invoke("EnableMe", 5);
            collider.enabled = false;
        }
    }

    void EnableMe()
    {
        thisRenderer.enabled = true;
        collider.enabled = true;
    }

}
