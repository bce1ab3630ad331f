/*
 * Each LateUpdate, after movement has run, this object takes the rotation of the object named
 * "CAMERA" so it always faces the same way as that camera. It can also hide its sprite while the
 * network manager reports the game as paused.
 */
using UnityEngine;

public class LockRotationCamera : MonoBehaviour
{

    public Transform cameraTransform;
    [SerializeField] bool hideWhenPaused;
    [SerializeField] SpriteRenderer spriteRenderer;


    void Start()
    {
        // Runs once and replaces any camera assigned in the inspector with the object found by
        // that name.
        cameraTransform = GameObject.Find("CAMERA").transform;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if(cameraTransform != null){
            transform.rotation = cameraTransform.rotation;
        }
        // The sprite renderer is only touched when hideWhenPaused is set; otherwise it keeps
        // whatever enabled state it already has.
        if(hideWhenPaused){
            if(PhotonNetworkManager.photonNetworkManager.paused){
                spriteRenderer.enabled = false;
            }else{
                spriteRenderer.enabled = true;
            }
        }
    }
}
