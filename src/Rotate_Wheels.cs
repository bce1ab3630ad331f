using UnityEngine;
using UnityEngine.SceneManagement;

public class Rotate_Wheels : MonoBehaviour {

    public Animator animator;
    [SerializeField]
    private float offset;
    public float multiplier = 1;
    
	void Start () {
        // The serialized offset is reset so the wheels always start at zero angle.
        offset = 0;
	}
	
	// Update is called once per frame
	void Update () {
        //Like Scrolling tracks just rotate wheels based on animator magnitude
        offset = offset - Time.deltaTime * animator.GetFloat("Magnitude")  * multiplier;
        // Offset grows without bound; Euler wraps the angle, but float precision drops over long
        // sessions.
        transform.localRotation = Quaternion.Euler(offset, 0, 0);
	}
}
