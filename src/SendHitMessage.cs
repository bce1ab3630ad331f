/*
 * Forwards a hit, scaled by hitMultiplier, to the Health component on the assigned rigidbody, so
 * 10 with multiplier 2 sends 20; with no rigidbody the hit is dropped.
 */
using UnityEngine;

public class SendHitMessage : MonoBehaviour
{

    [SerializeField] private Rigidbody rigidBody;
    [SerializeField] private float hitMultiplier = 1f;

    public void Hit(float hitAmount)
    {
        if (rigidBody != null)
        {
            rigidBody.GetComponent<Health>().Hit(hitAmount * hitMultiplier);
        }
        
        
    }
}
