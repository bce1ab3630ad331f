/*
 * Turns this object in each late update so its forward axis points from the camera position toward
 * the object.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour
{
	void LateUpdate ()
    {
        transform.rotation = Quaternion.LookRotation(transform.position - CameraPosition.cameraPosition);
	}
}
