/*
 * Each LateUpdate moves this object onto a target's position, using the main camera when no target
 * is assigned at enable time.
 */
using UnityEngine;

public class Match_Position : MonoBehaviour
{
    public Transform targetPosition;

    void OnEnable(){
        if(targetPosition == null){
            targetPosition = Camera.main.transform;
        }
    }

    void LateUpdate(){
        transform.position = targetPosition.position;
    }
}
