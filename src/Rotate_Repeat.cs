using UnityEngine;

public class Rotate_Repeat : MonoBehaviour
{
    public Vector3 rotationAxis;

    // Update is called once per frame
    void Update ()
	{
        // rotationAxis is in degrees per second on each axis.
        transform.Rotate(rotationAxis * Time.deltaTime);
    }
}
