/*
 * Drives an enemy mech through a NavMeshAgent. On the master client, LateUpdate raycasts toward a
 * player seen in the trigger sphere. With a clear hit on that player and no reload in progress, it
 * chases, turns its look transform toward the player and sets shoot; otherwise it heads back to
 * its spawn point. Update turns shoot into a repeating Shoot call at the spec's fire rate, which
 * spends ammo, cycles barrel objects and schedules reloads. Enabling and disabling go through RPCs
 * to all clients, toggling the collider, agent, animator state and the component itself.
 */
using UnityEngine;
using Photon;

public class MechEnemyController : PunBehaviour
{
    NavMeshAgent navMeshAgent;
    [SerializeField] private Vector2 moveInput;
    private Vector3 moveDirection;
    private Vector3 moveDirectionScaled;
    private Vector2 lookInput;
    [SerializeField] private float rotationSpeed = 1f;
    private Vector3 lookDirection;
    public int playerID;
    [SerializeField] private AudioSource shootAudio;
    [SerializeField] private AudioSource moveAudio;
    [SerializeField] Player_SyncHealth playerSyncHealth;
    CapsuleCollider capsuleCollider;
    public Transform playerRotationPoint;
    public bool shoot;
    public float ammo;
    bool reloading;
    bool shooting;
    [SerializeField] LayerMask layerMask;
    public int currentBarrel;
    [SerializeField] private Transform lookDirectionTransform;
    private Vector3 clientPlayerRotation;
    private Vector3 clientTurretRotation;
    private Vector3 previousPosition;
    public Quaternion headRotation = Quaternion.identity;

    public float velocity;
    public MechCharacterStats mechCharacterStats;
    private float moveSpeed = 1f;
    Quaternion playerRotation;
    [SerializeField] GameObject currentTarget;
    float range;
    [SerializeField] Vector3 rayCastOffset;
    Vector3 startPosition, nextPosition;
    [SerializeField] GameObject shield;

    void Awake(){
        // This spawn position is the home point that ReturnToOrigin sends the agent back to.
        startPosition = transform.position;
        // The trigger radius scaled by x gives the sight range in world units; for example, radius
        // 5 at scale 2 gives 10, so the raycast reaches as far as the detection trigger.
        range = (gameObject.GetComponent<SphereCollider>().radius*transform.localScale.x);
        navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        playerSyncHealth = gameObject.GetComponent<Player_SyncHealth>();
        playerRotationPoint = transform.FindChild("PlayerRotation");
        mechCharacterStats = gameObject.GetComponent<MechCharacterStats>();
        capsuleCollider = GetComponent<CapsuleCollider>();
        // Reads characterSpec, which MechCharacterStats sets in its own Awake.
        moveSpeed = mechCharacterStats.characterSpec.driveSpeed;        
    }

    public void enablePlayer(){
        // Targeting All includes the sender, so the local and remote copies run the same reset.
        photonView.RPC("enableClientPlayer", PhotonTargets.All);
    }
    public void disablePlayer(){
        photonView.RPC("disableClientPlayer", PhotonTargets.All);
    }

    [PunRPC] void enableClientPlayer(){
        playerSyncHealth.ResetHealth();
        navMeshAgent.enabled = true;
        capsuleCollider.enabled = true;
        mechCharacterStats.characterSpec.animator.SetBool("Alive", true);
        // Turning the component on triggers OnEnable, which raises the shield for three seconds.
        enabled = true;
    }

    [PunRPC] void disableClientPlayer(){
        capsuleCollider.enabled = false;
        navMeshAgent.enabled = false;
        mechCharacterStats.characterSpec.animator.SetBool("Alive", false);
        mechCharacterStats.characterSpec.animator.SetFloat("Magnitude", 0f);
        // InvokeRepeating keeps firing on a disabled component, so Shoot is cancelled before the
        // component is turned off.
        NoShoot();
        enabled = false;
    }

    void DisableShield(){
        shield.SetActive(false);
    }

    void OnEnable(){
        // OnEnable also runs at spawn, so each spawn and each revival starts with three seconds of
        // shield.
        shield.SetActive(true);
        Invoke("DisableShield", 3f);
    }
    
    // Start is called before the first frame update
    void Start(){
        
    }

    void Update(){
        // The repeating Shoot starts when shoot rises while not shooting. Shoot then sets
        // shooting, so later frames skip this branch until NoShoot clears it.
        if(!shooting && shoot){
            moveSpeed = mechCharacterStats.characterSpec.walkSpeed;
            InvokeRepeating("Shoot", 0f, mechCharacterStats.characterSpec.fireRate);
        }
        if(shooting && !shoot){
            moveSpeed = mechCharacterStats.characterSpec.driveSpeed;
            NoShoot();
        }
    }

    void Shoot(){
        shooting = true;
        // During a reload, Shoot still runs at the fire rate but only keeps shooting true: no
        // ammo, sound or barrel change.
        if(reloading){
            return;
        }
        // With weaponAmount 3, the calls leave 2, 1 and 0. The third call still fires and also
        // starts the reload, so a magazine gives three shots.
        ammo = ammo-1;
        if(ammo <= 0){
            reloading = true;
            Invoke("Reload", mechCharacterStats.characterSpec.weaponReload);
        }
        // Spec speeds are scaled by localScale.x, so a mech at scale 2 moves twice as fast in
        // world units.
        navMeshAgent.speed = mechCharacterStats.characterSpec.walkSpeed * transform.localScale.x;
        shootAudio.Play();
        // The index advances before use, so after NoShoot resets it to 0, the first shot uses
        // barrel 1; with two barrels the order is 1, 0, 1. Activated barrels stay active until
        // NoShoot turns them all off.
        currentBarrel++;
        if(currentBarrel >= mechCharacterStats.characterSpec.barrelPosition.Length){
            currentBarrel = 0;
        }
        mechCharacterStats.characterSpec.barrelPosition[currentBarrel].gameObject.SetActive(true);
    }

    void Reload(){
        reloading = false;
        navMeshAgent.speed = mechCharacterStats.characterSpec.driveSpeed * transform.localScale.x;
        ammo = mechCharacterStats.characterSpec.weaponAmount;
    }

    public void NoShoot(){
        navMeshAgent.speed = mechCharacterStats.characterSpec.driveSpeed * transform.localScale.x;
        shooting = false;
        currentBarrel = 0;
        CancelInvoke("Shoot");
        for(int i=0; i<mechCharacterStats.characterSpec.barrelPosition.Length; i++){
            mechCharacterStats.characterSpec.barrelPosition[i].gameObject.SetActive(false);
        }
    }

    void FixedUpdate(){
        // This is distance per second divided by the current scaled move speed. For example, 3
        // units/s with moveSpeed 2 at scale 1.5 gives 3/3 = 1, i.e. full speed. moveSpeed switches
        // between the drive and walk speeds in Update.
        velocity = ((transform.position - previousPosition)/Time.deltaTime).magnitude;
        velocity = velocity/(moveSpeed*transform.localScale.x);
        previousPosition = transform.position;
    }

    // Update is called once per frame
    void LateUpdate(){
        if(mechCharacterStats.characterSpec.animator != null){
            // The animator's Magnitude eases toward velocity by deltaTime*10 each frame, which
            // smooths out jumps between physics steps.
            mechCharacterStats.characterSpec.animator.SetFloat("Magnitude", Mathf.Lerp(mechCharacterStats.characterSpec.animator.GetFloat("Magnitude"), velocity, Time.deltaTime*10));
            mechCharacterStats.characterSpec.animator.SetBool("Shooting", shooting);    
            mechCharacterStats.characterSpec.animator.SetBool("Alive", playerSyncHealth.alive);    
        }

        // Only the master client runs targeting and navigation; shoot and reloading reach other
        // clients through OnPhotonSerializeView.
        if(PhotonNetwork.isMasterClient){
            if(currentTarget != null && playerSyncHealth.alive){
                Vector3 direction = currentTarget.transform.position - (transform.position + rayCastOffset);
                RaycastHit hit;
                // The ray must hit a collider tagged Player first. If a wall or other layerMask
                // object is in between, the mech goes home and stops shooting but keeps the
                // target.
                if(Physics.Raycast(transform.position + rayCastOffset, direction, out hit, range, layerMask)){
                    if(hit.collider.tag == "Player" && !reloading){
                        ChasePlayer();
                        shoot = true;
                    }else{
                        ReturnToOrigin();
                        shoot = false;
                    }
                }else{
                    // If nothing is hit within range, the target is dropped and the check below
                    // sends the mech home.
                    shoot = false;
                    currentTarget = null;
                }
            }else{//No target
                shoot = false;
                currentTarget = null;
            }
            if(currentTarget == null){
                ReturnToOrigin();
            }
            // The agent is paused while dead and resumed once alive, without clearing its
            // destination.
            if(playerSyncHealth.alive){
                navMeshAgent.Resume();
            }else{
                navMeshAgent.Stop();
            }
        }
        // This runs on every client, so the turret always follows the look transform whether or
        // not this client does the targeting.
        mechCharacterStats.characterSpec.turretRotation.rotation = lookDirectionTransform.rotation;  
    }

    void ChasePlayer()
    {
        Vector3 direction = (currentTarget.transform.position - transform.position).normalized;
        // The turn fraction is deltaTime*rotationSpeed; with rotationSpeed 1 at 60 fps, each frame
        // covers about 1/60 of the remaining angle.
        lookDirectionTransform.rotation = Quaternion.Lerp(lookDirectionTransform.rotation, Quaternion.LookRotation(direction), Time.deltaTime*rotationSpeed);
        // Chasing stops one unit short of the player, while ReturnToOrigin uses zero to reach the
        // exact spawn point.
        navMeshAgent.stoppingDistance = 1;
        navMeshAgent.SetDestination(currentTarget.transform.position);
    }

    void ReturnToOrigin()
    {
        navMeshAgent.stoppingDistance = 0;
        navMeshAgent.SetDestination(startPosition);
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        //if we send
        if(stream.isWriting)
        {
            //In this case we are sending data
            stream.SendNext(reloading);
            // Send and receive order must match: reloading first, then shoot.
            stream.SendNext(shoot);
        }
        //else if we receive
        else
        {
            //In this case we are receiving data
            reloading = (bool)stream.ReceiveNext();
            shoot = (bool)stream.ReceiveNext();
        }
    }

    /// <summary>
    /// This runs every physics step while a player is inside, so with several players the last one
    /// reported wins. Any player leaving clears the target until the next OnTriggerStay.
    /// </summary>
    void OnTriggerStay(Collider other){
        if(other.tag == "Player"){
            currentTarget = other.gameObject;
        }
    }
    void OnTriggerExit(Collider other){
        if(other.tag == "Player"){
            currentTarget = null;
        }
    }
}
