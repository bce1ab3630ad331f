/*
 * Bobs this object up and down on a sine wave, but only while its renderer is visible.
 */
using UnityEngine;

public class Flyer_Animation : MonoBehaviour {

    [SerializeField] private float speed = 1;

    [SerializeField] private float value1;
    [SerializeField] private float value2;

    Renderer myRenderer;
    Transform myTransform;


    void Awake()
    {
        myRenderer = GetComponent<Renderer>();
        myTransform = GetComponent<Transform>();
    }

	// Update is called once per frame
	void Update () {
        if (myRenderer.isVisible)
        {
            // Local y swings between value2 - value1 and value2 + value1, and speed sets the rate
            // in radians per second.
            myTransform.localPosition = new Vector3(myTransform.localPosition.x, Mathf.Sin(Time.time * speed) * value1 + value2, myTransform.localPosition.z);
        }
	}
}
