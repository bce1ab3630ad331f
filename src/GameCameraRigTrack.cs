/*
 * Moves a camera rig after its target and turns it, either by easing toward a requested direction
 * or by right-stick yaw. All motion uses unscaled time, so it keeps working when the time scale is
 * slowed or paused. MatchRotation and MatchVector start an auto-target turn that eases in for half
 * a second and then snaps to the direction; any right-stick input cancels it. The static instance
 * points at the most recently awakened rig.
 */
using UnityEngine;
using CnControls;

public class GameCameraRigTrack : MonoBehaviour
{

    [SerializeField] private Vector3 offset;
    public Transform target;
    public MechPlayerController player;
    Vector3 currentDirectionTarget;
    public bool autotarget;
    float timeAutoTarget;
    public static GameCameraRigTrack instance;

    [SerializeField] private Vector2 rightInput;
    public float cameraMoveSpeed = 10;
    [SerializeField] private float cameraRotateSpeed = 60;
    float cameraY;
    [SerializeField] private float autoRotateSpeed = 0.1f;
    [SerializeField] private float turnTrigger = 30;

    Transform myTransform;

    public bool disableMe;

    void Awake()
    {
        instance = this;
        myTransform = transform;
    }

    

    public void MatchRotation(Transform transformTarget)
    {
        autotarget = true;
        timeAutoTarget = Time.unscaledTime;
        currentDirectionTarget = transformTarget.forward;
    }

    public void MatchVector(Vector3 directionVector)
    {
        autotarget = true;
        timeAutoTarget = Time.unscaledTime;
        currentDirectionTarget = directionVector;
    }

    public void ResetCamera()
    {
        myTransform.rotation = Quaternion.identity;
    }

    // Update is called once per frame
    void Update()
    {

        if (target != null)
        {
            // The lerp factor is unscaled delta times cameraMoveSpeed. At 60 fps with a speed of
            // 10, the rig closes about a sixth of the remaining gap each frame.
            myTransform.position = Vector3.Lerp(myTransform.position, target.position + offset, (Time.unscaledDeltaTime * cameraMoveSpeed));
        }

        // Position still follows the target above; only rotation stops here.
        if (disableMe)
        {
            return;
        }

        if (autotarget)
        {
            myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.LookRotation(currentDirectionTarget), (Time.unscaledDeltaTime * autoRotateSpeed));

            // After 0.5 s the rotation snaps to the target direction. While the GearVR remote is
            // connected, autotarget stays on, so the rig keeps locking to that direction every
            // frame.
            if (Time.unscaledTime > timeAutoTarget + 0.5f)
            {
                myTransform.rotation = Quaternion.LookRotation(currentDirectionTarget);
                if (!Device_Checker.instance.gearVrRemoteConnected)
                {
                    autotarget = false;
                }

            }

        }


        // The Vector3 is stored into a Vector2, which drops z. rightInput.y therefore ends up 0
        // and only the horizontal axis is kept.
        rightInput = new Vector3(CnControls.CnInputManager.GetAxis(StaticStrings.Strings.HorizontalR), 0, CnControls.CnInputManager.GetAxis(StaticStrings.Strings.VerticalR));


        // A dead zone of 0.1 on stick magnitude applies, and any stick use beyond it cancels
        // auto-targeting.
        if (rightInput.magnitude > 0.1f)
        {
            autotarget = false;

            myTransform.Rotate(0, cameraRotateSpeed * rightInput.x * Time.unscaledDeltaTime, 0);

        }

    }
}
