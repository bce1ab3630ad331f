/*
 * Each LateUpdate casts the aim ray and publishes the result through a static instance: whether
 * something was hit, its collider, and a HitPoint transform placed at the hit or rayDistance
 * ahead. The ray normally starts ahead of the pointer, and a hit that lies too far sideways from
 * CustomShaders.sectionPoint is replaced by a second cast from the pointer with another mask.
 */
using UnityEngine;

public class RayCast_Pointer : MonoBehaviour {

    public static RayCast_Pointer raycastPointer;

    [SerializeField] private LayerMask aimLayerMask;
    [SerializeField] private LayerMask aimLayerMaskNoGameObjects;
    public Transform hitPointTransform;
    public bool hit;
    public Collider hitObject;
    [SerializeField] private Transform TouchRightHand;
    [SerializeField] private Vector3 originalOffset;

    private Transform parent;
    public bool laserEnabled;
    [SerializeField] private float rayDistance = 4f;
    [SerializeField] private float rayIgnoreDistance = 1f;
    [SerializeField] private float rayExtraOffset = 0.2f;

    void Awake()
    {
        raycastPointer = this;
        // A scene object named "HitPoint" must exist, or this lookup fails in Awake.
        hitPointTransform = GameObject.Find("HitPoint").transform;
        parent = transform.parent;
    }

    void LateUpdate()
    {
        float distToShield = Vector3.Distance(transform.position, CustomShaders.sectionPoint);
        // With the pointer 5 from the section point, cullingOffset 3 and extra 0.2, the ray starts
        // 2.2 ahead; a negative result moves the start behind the pointer.
        float raycastAdvance = distToShield - CustomShaders.cullingOffset + rayExtraOffset;
        Vector3 startPoint = transform.position + transform.forward.normalized * (raycastAdvance);

        // While paused the ray starts at the pointer itself.
        if (PhotonNetworkManager.photonNetworkManager.paused)
            startPoint = transform.position;

        RaycastHit hit;
        if (Physics.Raycast(startPoint, transform.forward, out hit, this.rayDistance, this.aimLayerMask))
        {

            // Flat distance of the hit from the section point.
            float dist = (new Vector2(CustomShaders.sectionPoint.x, CustomShaders.sectionPoint.z) - new Vector2(hit.point.x, hit.point.z)).magnitude;

            // Hits more than cullingOffset plus rayIgnoreDistance from the section point in the
            // horizontal plane are re-cast from the pointer with aimLayerMaskNoGameObjects, and
            // that second result is used.
            if (dist > CustomShaders.cullingOffset + rayIgnoreDistance)
            {
                if (Physics.Raycast(transform.position, transform.forward, out hit, this.rayDistance, this.aimLayerMaskNoGameObjects))
                {
                    this.hit = true;
                    this.hitObject = hit.collider;
                    this.hitPointTransform.position = hit.point;
                    this.hitPointTransform.rotation = transform.rotation;
                }
                else
                {
                    this.hit = false;
                    this.hitObject = null;
                    // A miss parks the hit point rayDistance along its parent's local z axis.
                    this.hitPointTransform.localPosition = new Vector3(0f, 0f, this.rayDistance);
                }
            }
            else
            {
                this.hit = true;
                this.hitObject = hit.collider;
                this.hitPointTransform.position = hit.point;
                this.hitPointTransform.rotation = transform.rotation;
            }


        }
        else
        {
            this.hit = false;
            this.hitObject = null;

            this.hitPointTransform.localPosition = new Vector3(0f, 0f, this.rayDistance);
        }
    }
}
