/*
 * Runs one walker enemy with a turret, animated legs and a trigger collider. Refresh runs at
 * Hide_If_Alpha's interval: it caches the horizontal distance, samples the slope while moving and
 * renews the path except while reloading. Update takes or drops the target from that distance or a
 * recent hit, then starts or stops the repeating Shoot. Shoot alternates muzzles and retreats to
 * fallbackPosition to reload. OnTriggerEnter can also assign a target on contact. Kill removes the
 * turret, hands movement to animation root motion and disables this component.
 */
using UnityEngine;

public class EnemyWalker : MonoBehaviour 
{
    public UnityEngine.NavMeshAgent navMeshAgent;
    GameObject model;
    public bool shoot;
    public float ammo;
    bool reloading;
    bool shooting;

    [SerializeField] Transform turret;
    [SerializeField] AudioSource moveAudio;
    [SerializeField] Particle_Fire_System projectilePrefab;
    Particle_Fire_System particleFireSystem;
    [SerializeField] Renderer[] muzzle;
    Particle_Fire_System[] fireSystem;
    [SerializeField] LayerMask shadowLayerMask;
    [SerializeField] Health health;
    [SerializeField] Animator animator;
    Quaternion groundRotation;
    int barrel;
    Transform target;
    Vector3 fallbackPosition;
    float lastHit;
    int stringMagnitudeHash;

    [SerializeField] float fireRate = 0.25f;
    [SerializeField] float weaponReload = 0.5f;
    [SerializeField] float weaponAmount = 100;
    [SerializeField] float weaponStrength = 20;
    [SerializeField] float muzzleDelay = 0.1f;
    [SerializeField] float turretSpeed = 3f;

    [SerializeField] float activationDistance = 2.5f;
    float distanceToPlayer;


    void Awake()
    {
        // Only magnitude is hashed here; Kill and LateUpdate pass alive, h and v as strings.
        stringMagnitudeHash = Animator.StringToHash("magnitude");
        barrel = 0;
        navMeshAgent = GetComponent<UnityEngine.NavMeshAgent>();
        model = transform.FindChild("Model").gameObject;
        // Health is fetched here and overrides any serialized value. The Animator is not fetched,
        // so it comes only from the Inspector.
        health = GetComponent<Health>();

        GameObject particleLaserObject = Instantiate(projectilePrefab.gameObject, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        particleFireSystem = particleLaserObject.GetComponent<Particle_Fire_System>();
        // One fire system is shared by every barrel. It starts on the first muzzle, and Shoot
        // moves it to the firing barrel.
        particleFireSystem.transform.SetParent(muzzle[0].transform, false);

        RaycastHit hit;
        // This 2-unit ray tilts the model at once, so the first frames do not wait for
        // LateUpdate's easing.
        if (Physics.Raycast(transform.position + new Vector3(0, 0.2f, 0), -transform.up, out hit, 2, shadowLayerMask))
        {
            groundRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
            model.transform.rotation = groundRotation * transform.rotation;
        }
    }
    void OnEnable()
    {
        // The refresh interval comes from the Hide_If_Alpha.hideIfAlpha singleton, which must
        // exist before this enables. The first Refresh runs before the first Update.
        InvokeRepeating(StaticStrings.Strings.Refresh, 0, Hide_If_Alpha.hideIfAlpha.refreshInterval);
        target = null;
        RaycastHit hit;
        // This ray is only 1 unit long. On a miss, groundRotation keeps its previous value.
        if (Physics.Raycast(transform.position + new Vector3(0, 0.2f, 0), -transform.up, out hit, 1, shadowLayerMask))
        { groundRotation = Quaternion.FromToRotation(Vector3.up, hit.normal); }
        fallbackPosition = transform.position;
    }
    void OnDisable()
    {
        NoShoot();
        CancelInvoke(StaticStrings.Strings.Refresh);
    }

	void Update ()
    {
        // The rule is alive and (within activationDistance, 2.5 by default, or hit within the last
        // second), using the distance cached by Refresh.
        if (distanceToPlayer < activationDistance && health.alive || lastHit > Time.time - 1 && health.alive)
        {
            if (target == null)
            {
                shoot = true;

                navMeshAgent.SetDestination(PhotonNetworkManager.photonNetworkManager.localPlayer.transform.position);
                navMeshAgent.Resume();
                target = PhotonNetworkManager.photonNetworkManager.localPlayer.transform;
            }
        }
        else
        {
            shoot = false;
            NoShoot();
            // The agent is stopped on every frame the rule fails.
            navMeshAgent.Stop();
            target = null;
        }

        if (target == null)
        { return; }

        // A cloaked target is not fired at but is still chased.
        if (target.tag == StaticStrings.Strings.Cloaked)
        {
            shoot = false;
            NoShoot();
        }
        else
        { shoot = true; }

        // The else branch stops fire that is still running after shoot has gone false.
        if (!shooting && shoot && health.alive)
        {
            shooting = true;
            InvokeRepeating(StaticStrings.Strings.Shoot, 0, fireRate);
        }
        else if (shooting && !shoot)
        {
            NoShoot();
        }
        

        // The aim point is 0.12 units below the turret pivot. Each frame the Lerp covers
        // Time.deltaTime*turretSpeed of the remaining turn.
        if (target != null && shooting && health.alive)
        { turret.transform.rotation = Quaternion.Lerp(turret.transform.rotation, Quaternion.LookRotation(target.position - (turret.transform.position + new Vector3(0, -0.12f, 0))), Time.deltaTime*turretSpeed); }


        if(!health.alive)
        {
            navMeshAgent.Stop();
            shoot = false;
        }
    }
    public void Hit(float hitAmount)
    {
        lastHit = Time.time;
        // This also resumes the agent and sets shoot, so Update starts fire on its next frame.
        if(target == null)
        {
            target = PhotonNetworkManager.photonNetworkManager.localPlayer.transform;
            navMeshAgent.SetDestination(PhotonNetworkManager.photonNetworkManager.localPlayer.transform.position);
            navMeshAgent.Resume();
            shoot = true;
        }
    }

    public void Kill()
    {
        // The turret object is destroyed outright rather than returned to a pool.
        Destroy(turret.gameObject);
        moveAudio.Stop();
        navMeshAgent.Stop();
        // The agent is about to be disabled, so root motion lets the death animation move the
        // body.
        animator.applyRootMotion = true;
        animator.SetBool("alive", false);
        // The rotation read before the agent is disabled is written back right after it.
        Quaternion rotation = transform.rotation;
        navMeshAgent.enabled = false;
        transform.rotation = rotation;
        // Disabling the component stops Update and LateUpdate and runs OnDisable, which cancels
        // Shoot and Refresh. It also makes the enabled test in OnTriggerEnter fail from now on.
        enabled = false;
    }

    void Shoot()
    {
        if (reloading)
        { return; }

        // ammo drops before the test, so weaponAmount 100 gives 99 shots per load.
        ammo--;

        if (ammo <= 0)
        {
            reloading = true;
            particleFireSystem.Reload();

            navMeshAgent.SetDestination(fallbackPosition);
            navMeshAgent.Resume();
            Invoke(StaticStrings.Strings.Reload, weaponReload);
        }
        else
        {
            // The shared fire system is reparented to the current barrel before it fires. With
            // three muzzles, barrel runs 0, 1, 2, 0.
            particleFireSystem.transform.SetParent(muzzle[barrel].transform, false);
            particleFireSystem.Fire(weaponStrength);
            muzzle[barrel].enabled = true;
            Invoke(StaticStrings.Strings.HideMuzzle, muzzleDelay);
            barrel++;
            if(barrel >= muzzle.Length)
            { barrel = 0; }
        }
    }
    void HideMuzzle()
    {
        // Every flash is hidden, which covers any barrel lit since the last call.
        foreach (Renderer flash in muzzle)
        { flash.enabled = false; }
    }
    void Reload()
    {
        reloading = false;
        ammo = weaponAmount;
    }
    public void NoShoot()
    {
        // No flash is hidden here; a pending HideMuzzle does that.
        shooting = false;
        CancelInvoke(StaticStrings.Strings.Shoot);
    }
    void OnTriggerEnter(Collider other)
    {
        // This takes a target on contact regardless of activationDistance, only while this
        // component is enabled.
        if ((other.tag == StaticStrings.Strings.Player || other.tag == StaticStrings.Strings.Cloaked) && enabled)
        {
            // Update clears this target on its next frame unless the walker is also within
            // activationDistance or was hit in the last second.
            navMeshAgent.SetDestination(other.transform.position);
            target = other.transform;
            navMeshAgent.Resume();
        }
    }
    void LateUpdate()
    {
        model.transform.rotation = Quaternion.Lerp(model.transform.rotation, groundRotation*transform.rotation, Time.deltaTime);
        // Pitch is speed relative to the agent's maximum: moving at 1.5 with speed 3 gives pitch
        // 0.5.
        moveAudio.pitch = navMeshAgent.velocity.magnitude/navMeshAgent.speed;
        animator.SetFloat(stringMagnitudeHash, navMeshAgent.velocity.magnitude);
        // h takes the world-space z of the desired velocity and v takes the x, so neither value is
        // relative to the walker's heading.
        float h = navMeshAgent.desiredVelocity.z;
        float v = navMeshAgent.desiredVelocity.x;

        animator.SetFloat("h", h);
        animator.SetFloat("v", v);
    }


    void Refresh()
    {
        RaycastHit hit;
        // The slope is sampled only while the agent is moving.
        if (navMeshAgent.velocity.magnitude > 0 && Physics.Raycast(transform.position + new Vector3(0, 0.2f, 0), -transform.up, out hit, 1, shadowLayerMask))
        { groundRotation = Quaternion.FromToRotation(Vector3.up, hit.normal); }

        if (PhotonNetworkManager.photonNetworkManager.localPlayer != null)
        {
            // Height is ignored. If there is no local player, the previous distance is kept.
            distanceToPlayer = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(PhotonNetworkManager.photonNetworkManager.localPlayer.transform.position.x, PhotonNetworkManager.photonNetworkManager.localPlayer.transform.position.z));
        }

        // The chase path is renewed to the target, except during the reload's fallback.
        if (target != null && !reloading)
        { navMeshAgent.SetDestination(target.position); }
    }  
}
