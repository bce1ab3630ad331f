using UnityEngine;
using Lean;

/// <summary>
/// Moves forward by raycast stepping and despawns to the pool once past distance.
/// </summary>
public class Projectile : MonoBehaviour
{

    public GameObject impactPrefab;
    public GameObject projectilePrefab;

    [SerializeField] private LayerMask layerMask;
    [SerializeField] private float raycastAdvance = 1f;

    [SerializeField] private float speed = 0.1f;
    [SerializeField] private float power = 10f;

    Vector3 origin;
    [SerializeField] private float distance = 2f;
    void OnEnable()
    {
        // Origin is reset on each pool reuse, so the range counts from the new spawn point.
        origin = transform.position;
        projectilePrefab.SetActive(true);
        impactPrefab.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // After a hit the round only shows its impact until it goes back to the pool.
        if (impactPrefab.activeSelf)
            return;

        // Past its range the round goes back to the pool and does nothing more this frame.
        if (Vector3.Distance(origin, transform.position) > distance)
        {
            LeanPool.Despawn(gameObject,0f);
            return;
        }


        // Speed is in units per second, so 0.1 moves 0.1 units each second.
        Vector3 moveVel = transform.forward * Time.deltaTime * speed;
        RaycastHit hit;
        // Do a simple raycast to check for intersection
        if (Physics.Raycast(transform.position, transform.forward, out hit, moveVel.magnitude * raycastAdvance, layerMask))
        {

            // Untagged hits neither damage nor stop the shot, which moves on through them.
            if (hit.collider.tag == StaticStrings.Strings.Untagged)
            {
                transform.position += moveVel;
                return;
            }

            if (hit.collider.tag == StaticStrings.Strings.Enemy || hit.collider.tag == StaticStrings.Strings.Player 
                                                                  || hit.collider.tag == StaticStrings.Strings.Cloaked 
                                                                  || hit.collider.tag == StaticStrings.Strings.Shield)
            {
                    hit.collider.SendMessage(StaticStrings.Strings.Hit, power);
            }
                
             // Any other tagged hit stops the projectile, shows the impact and returns it to the
             // pool, whether or not damage was sent.
             ProjectileDestroy();
            
        }
        else
        {
            transform.position += moveVel;
        }
    }

    private void ProjectileDestroy()
    {
        projectilePrefab.SetActive(false);
        impactPrefab.SetActive(true);
        LeanPool.Despawn(gameObject, 0.5f);
    }
}
