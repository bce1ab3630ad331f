/*
 * Runs one pooled infantry enemy that chases and fires at the local player. Refresh runs every
 * updateFrequency seconds: it caches the horizontal distance to the player and renews the path.
 * Update uses that cached distance, or a hit within the last second, to take or drop the target
 * and to start or stop the repeating Shoot. Shoot spends ammo and, when the magazine is empty,
 * sends the unit back to fallbackPosition until Reload refills it. Kill leaves a tilted, bleeding
 * body that Update later returns to the pool, and OnEnable undoes Kill so a pooled instance can be
 * reused.
 */
using UnityEngine;

public class EnemyInfantry: MonoBehaviour 
{
    public UnityEngine.NavMeshAgent navMeshAgent;
    GameObject model;
    public bool shoot;
    public float ammo;
    bool reloading;
    bool shooting;

    [SerializeField] AudioSource moveAudio;
    [SerializeField] Particle_Fire_System projectilePrefab;
    Particle_Fire_System particleFireSystem;
    [SerializeField] Renderer muzzle;
    [SerializeField] LayerMask shadowLayerMask;
    [SerializeField] Health health;
    Animator animator;
    Quaternion groundRotation;
    Transform target;
    float lastHit;
    Vector3 fallbackPosition;
    int stringMagnitudeHash;
    int stringFireHash;
    int stringAliveHash;
    [SerializeField] GameObject blood;

    [SerializeField] float fireRate = 0.25f;
    [SerializeField] float weaponReload = 0.5f;
    [SerializeField] float weaponAmount = 100;
    [SerializeField] float weaponStrength = 20;
    [SerializeField] float muzzleDelay = 0.1f;
    [SerializeField] float turretSpeed = 3f;

    [SerializeField] float activationDistance = 2f;
    float updateFrequency = 0.25f;
    float distanceToPlayer;


    void Awake()
    {
        stringMagnitudeHash = Animator.StringToHash("magnitude");
        stringFireHash = Animator.StringToHash("fire");
        stringAliveHash = Animator.StringToHash("alive");
        navMeshAgent = GetComponent<UnityEngine.NavMeshAgent>();
        // The prefab needs a child named Model, since .gameObject is read straight off the lookup;
        // that child's Animator drives every animation parameter used below.
        model = transform.FindChild("Model").gameObject;
        animator = model.GetComponent<Animator>();
        animator.SetBool(stringFireHash, false);
        animator.SetBool(stringAliveHash, true);
        health = GetComponent<Health>();
        
        // One fire system is created per instance and kept through pooled reuse. SetParent with
        // false keeps its zero local position and identity rotation, so it sits exactly on the
        // muzzle.
        GameObject particleLaserObject = Instantiate(projectilePrefab.gameObject, new Vector3(0,0,0), Quaternion.identity) as GameObject;
        particleFireSystem = particleLaserObject.GetComponent<Particle_Fire_System>();
        particleFireSystem.transform.SetParent(muzzle.transform, false);
    }
    void OnEnable()
    {
        // A pooled object is re-enabled rather than recreated, so this resets what Kill changed.
        // fallbackPosition becomes the retreat point used while reloading.
        InvokeRepeating(StaticStrings.Strings.Refresh, 0, updateFrequency);
        target = null;
        fallbackPosition = transform.position;
        blood.SetActive(false);
        animator.enabled = true;
        animator.SetBool(stringAliveHash, true);
        navMeshAgent.enabled = true;
        gameObject.tag = StaticStrings.Strings.Enemy;
    }
    void OnDisable()
    {
        NoShoot();
        CancelInvoke(StaticStrings.Strings.Refresh);
    }

	void Update ()
    {
        // && binds tighter than ||, so this reads: alive and (in range or hit within the last
        // second). With activationDistance 2, a unit 5 units away engages only if Hit ran less
        // than a second ago. The distance is the value cached by Refresh, so it can lag by up to
        // updateFrequency.
        if(distanceToPlayer < activationDistance && health.alive ||lastHit > Time.time - 1 && health.alive)
        {
            if(target == null)
            {
                shoot = true;
                // The destination is set when a target is first taken; Refresh renews it.
                navMeshAgent.SetDestination(PhotonNetworkManager.photonNetworkManager.localPlayer.transform.position);
                navMeshAgent.Resume();
                target = PhotonNetworkManager.photonNetworkManager.localPlayer.transform;
            }
        }
        else
        {
            shoot = false;
            NoShoot();
            // Stop is called only while the agent still wants to move faster than about 0.32 units
            // per second, which is a squared speed of 0.1.
            if (navMeshAgent.desiredVelocity.sqrMagnitude > 0.1f)
            { navMeshAgent.Stop(); }
            target = null;
        }

        if(!health.alive)
        {
            // A dead unit compares its squared horizontal distance from CustomShaders.sectionPoint
            // with maxRadius*2 + cullingOffset. With maxRadius 10 and cullingOffset 5 the limit is
            // 25, which a squared distance first passes beyond 5 units. The return below keeps
            // dead units from turning or firing.
            float sqrMagnitude = (new Vector2(CustomShaders.sectionPoint.x, CustomShaders.sectionPoint.z) - new Vector2(transform.position.x, transform.position.z)).sqrMagnitude;
            if (sqrMagnitude > Sphere_Section.sphere_Section.maxRadius*2 + Sphere_Section.sphere_Section.cullingOffset)
            { Lean.LeanPool.Despawn(gameObject, 0); }
            return;
        }

        if (target == null)
        { return; }

        // A cloaked target is kept but neither chased nor fired at, so the unit resumes both as
        // soon as the tag changes back.
        if (target.tag == StaticStrings.Strings.Cloaked)
        {
            shoot = false;
            NoShoot();
            navMeshAgent.Stop();
        }
        else
        { 
            navMeshAgent.Resume();
            shoot = true;
        }

        // The shooting flag keeps InvokeRepeating from being stacked. NoShoot clears the flag, so
        // the next eligible frame restarts fire at once.
        if(!shooting && shoot && health.alive)
        {
            shooting = true;
            InvokeRepeating(StaticStrings.Strings.Shoot, 0, fireRate);
        }

        // Each frame the Lerp covers Time.deltaTime*turretSpeed of the remaining turn; at 60 fps
        // with turretSpeed 3 that is 5 percent per frame.
        if (target != null && shooting && health.alive)
        { model.transform.rotation = Quaternion.Lerp(model.transform.rotation, Quaternion.LookRotation(target.position - transform.position), Time.deltaTime*turretSpeed); }


        // Within 0.2 units of the player, the unit hits its own Health for 300.
        if (distanceToPlayer < 0.2f)
        { GetComponent<Health>().Hit(300); }
    }
    public void Kill()
    {
        shoot = false;
        NoShoot();

        groundRotation = Quaternion.identity;
        RaycastHit hit;
        // The ray starts 1 unit above the pivot and reaches 2 units down, so it finds ground up to
        // a unit below the pivot. If nothing is hit, the body keeps the identity tilt.
        if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), -transform.up, out hit, 2, shadowLayerMask))
        { groundRotation = Quaternion.FromToRotation(Vector3.up, hit.normal); }

        // The tilt multiplies on the left, so it is applied in world space on top of the heading.
        model.transform.rotation = groundRotation * model.transform.rotation;

        blood.transform.position = hit.point;
        blood.SetActive(true);

        // The body is frozen by stopping the agent, clearing alive and disabling the agent.
        // Untagged replaces the Enemy tag that OnEnable restores.
        navMeshAgent.Stop();
        animator.SetBool(stringAliveHash, false);
        navMeshAgent.enabled = false;
        gameObject.tag = StaticStrings.Strings.Untagged;
    }
    void LateUpdate()
    {
        // magnitude follows the agent's actual speed and fire mirrors the shooting flag, after
        // Update has settled both for this frame.
        animator.SetFloat(stringMagnitudeHash, navMeshAgent.velocity.magnitude);

        if (shooting)
        { animator.SetBool(stringFireHash, true); }
        else
        { animator.SetBool(stringFireHash, false); }

    }
    public void Hit(float hitAmount)
    {
        // lastHit opens Update's one-second engagement window, so a unit hit from beyond
        // activationDistance still takes the player as target.
        lastHit = Time.time;

        if (target == null)
        {
            target = PhotonNetworkManager.photonNetworkManager.localPlayer.transform;
            navMeshAgent.SetDestination(PhotonNetworkManager.photonNetworkManager.localPlayer.transform.position);
        }
    }
    void Shoot()
    {
        if (reloading)
        { return; }
        // Shoot keeps ticking while reloading and simply returns. ammo drops before the test, so
        // with weaponAmount 100 a full load fires 99 rounds and the 100th call starts the reload.
        ammo--;
        if (ammo <= 0)
        {
            reloading = true;
            particleFireSystem.Reload();
            // Refresh leaves this retreat destination alone until Reload clears reloading.
            navMeshAgent.SetDestination(fallbackPosition);
            navMeshAgent.Resume();
            Invoke(StaticStrings.Strings.Reload, weaponReload);
        }
        else
        {
            muzzle.enabled = true;
            Invoke(StaticStrings.Strings.HideMuzzle, muzzleDelay);
            particleFireSystem.Fire(weaponStrength);
        }
    }
    void Reload()
    {
        reloading = false;
        ammo = weaponAmount;
    }
    public void NoShoot()
    {
        // Clearing shooting lets Update restart fire later, and the flash is hidden at once.
        shooting = false;
        CancelInvoke(StaticStrings.Strings.Shoot);
        muzzle.enabled = false;
    }
    void HideMuzzle()
    { muzzle.enabled = false; }

    void Refresh()
    {
        // Height is ignored. If there is no local player, the previous distance is kept.
        if (PhotonNetworkManager.photonNetworkManager.localPlayer != null)
        { distanceToPlayer = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(PhotonNetworkManager.photonNetworkManager.localPlayer.transform.position.x, PhotonNetworkManager.photonNetworkManager.localPlayer.transform.position.z)); }

        // The chase path is renewed to the target, except during the reload's fallback.
        if (target != null && !reloading && health.alive)
        { navMeshAgent.SetDestination(target.position); }
    }
}
