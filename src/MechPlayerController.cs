using UnityEngine;
using Photon;
using CnControls;
using Lean;

/// <summary>
/// The player's mech: the owner drives it by the left stick relative to the camera rig, fires
/// pooled projectiles from rotating barrels while Fire is held, and cloaks.
/// </summary>
public class MechPlayerController : PunBehaviour
{
    NavMeshAgent navMeshAgent;
    [SerializeField] private float rotationSpeed = 10f;
    [SerializeField] Player_SyncHealth playerSyncHealth;
    CapsuleCollider capsuleCollider;
    [SerializeField] Projectile projectilePrefab;
    public float ammo;
    bool reloading;
    bool shooting;
    public int currentBarrel;
    public bool cloaked;
    bool cloakHeld;
    private Vector3 previousPosition;

    public float velocity;
    public MechCharacterStats mechCharacterStats;

    void Awake(){
        navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        playerSyncHealth = gameObject.GetComponent<Player_SyncHealth>();
        mechCharacterStats = gameObject.GetComponent<MechCharacterStats>();
        capsuleCollider = GetComponent<CapsuleCollider>();
        previousPosition = transform.position;
    }

    void Start(){
        // Only the local mech is followed by the camera rig.
        if(photonView.isMine){
            GameCameraRigTrack.instance.target = transform;
            GameCameraRigTrack.instance.player = this;
        }
    }

    public void enablePlayer(){
        // Sent to all clients, including this one, as MechEnemyController does.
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
        enabled = true;
        // Enemy_Spawner and RespawnPlayer wait on these; nothing else sets them back.
        if(photonView.isMine){
            PhotonNetworkManager.photonNetworkManager.localPlayerAlive = true;
            PhotonNetworkManager.photonNetworkManager.respawning = false;
        }
    }

    [PunRPC] void disableClientPlayer(){
        capsuleCollider.enabled = false;
        navMeshAgent.enabled = false;
        mechCharacterStats.characterSpec.animator.SetBool("Alive", false);
        velocity = 0f;
        NoShoot();
        enabled = false;
        if(photonView.isMine){
            PhotonNetworkManager.photonNetworkManager.localPlayerAlive = false;
        }
    }

    public void UnCloak(){
        cloaked = false;
        gameObject.tag = StaticStrings.Strings.Player;
    }

    void Cloak(){
        cloaked = true;
        gameObject.tag = StaticStrings.Strings.Cloaked;
    }

    void Update(){
        if(!photonView.isMine){
            return;
        }

        // Left stick, relative to the camera rig's flattened heading.
        Vector2 moveInput = new Vector2(CnInputManager.GetAxis("Horizontal"), CnInputManager.GetAxis("Vertical"));
        Vector3 forward = GameCameraRigTrack.instance.transform.forward;
        forward.y = 0;
        forward = forward.normalized;
        Vector3 right = new Vector3(forward.z, 0, -forward.x);
        Vector3 moveDirection = forward * moveInput.y + right * moveInput.x;
        if(moveDirection.magnitude > 1f){
            moveDirection = moveDirection.normalized;
        }
        if(moveDirection.magnitude > 0.1f){
            // Speeds are multiplied by scale x, as for the enemy mechs.
            transform.position += moveDirection * mechCharacterStats.characterSpec.driveSpeed * transform.localScale.x * Time.deltaTime;
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(moveDirection), Time.deltaTime*rotationSpeed);
        }

        // Cloaks on the press only, so a held button doesn't re-cloak after a hit uncloaks.
        bool cloakButton = CnInputManager.GetButton("Cloak");
        if(cloakButton && !cloakHeld){
            Cloak();
        }
        cloakHeld = cloakButton;

        bool shoot = CnInputManager.GetButton("Fire");
        // shooting is set here as well as in Shoot, so the repeat is never started twice.
        if(!shooting && shoot){
            shooting = true;
            InvokeRepeating("Shoot", 0f, mechCharacterStats.characterSpec.fireRate);
        }
        if(shooting && !shoot){
            NoShoot();
        }
    }

    void Shoot(){
        shooting = true;
        // While reloading, the repeat keeps ticking but does nothing until Reload clears the flag.
        if(reloading){
            return;
        }
        ammo = ammo-1;
        if(ammo <= 0){
            reloading = true;
            Invoke("Reload", mechCharacterStats.characterSpec.weaponReload);
        }
        // Rotates through the barrels and fires from the one whose muzzle is shown.
        currentBarrel++;
        if(currentBarrel >= mechCharacterStats.characterSpec.barrelPosition.Length){
            currentBarrel = 0;
        }
        Transform barrel = mechCharacterStats.characterSpec.barrelPosition[currentBarrel];
        barrel.gameObject.SetActive(true);
        LeanPool.Spawn(projectilePrefab.gameObject, barrel.position, barrel.rotation);
    }

    void Reload(){
        reloading = false;
        ammo = mechCharacterStats.characterSpec.weaponAmount;
    }

    /// <summary>
    /// May run from MechCharacterStats.Awake before this Awake, so it fetches what it needs itself.
    /// </summary>
    public void NoShoot(){
        if(mechCharacterStats == null){
            mechCharacterStats = gameObject.GetComponent<MechCharacterStats>();
        }
        shooting = false;
        currentBarrel = 0;
        CancelInvoke("Shoot");
        for(int i=0; i<mechCharacterStats.characterSpec.barrelPosition.Length; i++){
            mechCharacterStats.characterSpec.barrelPosition[i].gameObject.SetActive(false);
        }
    }

    void FixedUpdate(){
        // Normalised speed for the tracks: 1 means moving at full driveSpeed for this scale. No
        // change while time stands.
        if(Time.deltaTime > 0f){
            velocity = ((transform.position - previousPosition)/Time.deltaTime).magnitude;
            velocity = velocity/(mechCharacterStats.characterSpec.driveSpeed*transform.localScale.x);
        }
        previousPosition = transform.position;
    }
}
