/*
 * When enabled, the object jumps half a unit back along its local forward axis, then eases back
 * toward the position it had at enable. Disabling it snaps it straight home.
 */
using UnityEngine;

public class Map_Move : MonoBehaviour
{
    Vector3 startPosition;
    float startOffset = -0.5f;
    float speed = 1f;
    void OnEnable()
    {
        startPosition = transform.position;
        transform.Translate(Vector3.forward*startOffset, Space.Self);
    }

    // Update is called once per frame
    void Update()
    {
        // Lerping from the current position by deltaTime*speed gives an ease-out: at 60 fps and
        // speed 1, each frame closes about 1/60 of the remaining gap.
        transform.position = Vector3.Lerp(transform.position, startPosition, Time.deltaTime * speed);
    }

    void OnDisable()
    {
        transform.position = startPosition;
    }
}
