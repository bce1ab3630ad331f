/*
 * Floating hit-number label spawned from the LeanPool. It shows the given text, turns to face the
 * camera each late update and drifts by floatSpeed per second. Once displayTime seconds have
 * passed since it was enabled, it returns itself to the pool.
 */
using UnityEngine;
using TMPro;

public class FaceCameraHit : MonoBehaviour {

    private TextMeshPro textMesh;

    [SerializeField] private float displayTime = 2f;
    [SerializeField] private Vector3 floatSpeed = new Vector3(0, 0.1f, 0);
    private float startTime;

    void Awake()
    {
        textMesh = GetComponent<TextMeshPro>();
    }

    void OnEnable()
    {
        // Reset on every enable because pooled instances are reused.
        startTime = Time.time;
    }

    public void HitAmount(string hitValue)
    {
        textMesh.text = hitValue;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (Time.time > startTime+ displayTime)
        {
            DisableMe();
        }

        transform.rotation = Quaternion.LookRotation(transform.position - CameraPosition.cameraPosition);
        transform.position = transform.position + (floatSpeed * Time.deltaTime);
    }

    private void DisableMe()
    {
        Lean.LeanPool.Despawn(gameObject);
    }
}
