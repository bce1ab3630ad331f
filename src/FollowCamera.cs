using UnityEngine;

public class FollowCamera : MonoBehaviour
{
    [SerializeField] private Vector3 OffSet;
    private Transform cameraDirection;
	// Use this for initialization
	void Start ()
    {
        // Finds the object named CAMERA once, so it must exist when Start runs.
        cameraDirection = GameObject.Find("CAMERA").transform;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Follows position only, not rotation.
        transform.position = cameraDirection.position + OffSet;
	}
}
