/*
 * Casts a sphere forward from this object each frame and drains health from the Player- or
 * Enemy-tagged collider it hits first.
 */
using UnityEngine;

public class FireTest : MonoBehaviour
{

    [SerializeField] private float sphereCastSize = 1;
    [SerializeField] private float hitAmount = 1;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hitInfo;

        // Reach is fixed at 10 units, and the cast reports only the first collider hit.
        if (Physics.SphereCast(transform.position, sphereCastSize, transform.forward, out hitInfo, 10))
        {
            if (hitInfo.collider.tag == "Player" || hitInfo.collider.tag == "Enemy")
            {
                Debug.Log("Hit " + hitInfo.collider.gameObject.name);
                // Scaled by frame time, so hitAmount is damage per second of contact.
                hitInfo.collider.gameObject.GetComponent<Player_SyncHealth>().TakeHit( hitAmount * Time.deltaTime);
            }
        }

    }
}
