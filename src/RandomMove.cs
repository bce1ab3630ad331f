/*
 * Wanders the object around its local position at enable time, picking a new random target within
 * range every interval seconds and easing toward it each frame.
 */
using UnityEngine;

public class RandomMove : MonoBehaviour {

    Vector3 target;
    private Vector3 startPosition;

    [SerializeField] private float range = 1f;
    [SerializeField] private float interval = 4f;
    [SerializeField] private float speed = 0.25f;


    void OnEnable () {
        startPosition = transform.localPosition;
        // The first target is picked at once; OnDisable cancels the repeat, so re-enabling does
        // not stack a second one.
        InvokeRepeating("SetPosition", 0f, this.interval);
    }

    private void SetPosition()
    {
        target = startPosition + Random.insideUnitSphere * range;
    }
	

	void Update () {
        // Each frame covers speed times deltaTime of the remaining gap, about 0.4 percent at 0.25
        // and 60 fps.
        transform.localPosition = Vector3.Lerp(transform.localPosition, target,Time.deltaTime * speed);
	}

    private void OnDisable()
    {
        CancelInvoke("SetPosition");
    }
}
