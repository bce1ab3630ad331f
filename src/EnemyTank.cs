/*
 * Runs one tank enemy whose hull tilts to the ground and whose turret tracks the local player.
 * Refresh runs once per second: it caches the horizontal distance, samples the slope while moving
 * and renews the path. Update takes or drops the target from that distance or from a hit in the
 * last second, then starts or stops the repeating Shoot. Shoot cycles through the muzzle renderers
 * and, when out of ammo, retreats to fallbackPosition to reload. LateUpdate eases the model toward
 * groundRotation and sets engine pitch from speed.
 */
using UnityEngine;

public class EnemyTank: MonoBehaviour 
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
    [SerializeField] LayerMask shadowLayerMask;
    [SerializeField] Health health;
    Quaternion groundRotation;
    int barrel;
    Transform target;
    Vector3 fallbackPosition;
    float lastHit;

    [SerializeField] float fireRate = 0.25f;
    [SerializeField] float weaponReload = 0.5f;
    [SerializeField] float weaponAmount = 100;
    [SerializeField] float weaponStrength = 20;
    [SerializeField] float muzzleDelay = 0.1f;
    [SerializeField] float turretSpeed = 3f;

    [SerializeField] float activationDistance = 2f;
    float distanceToPlayer;

	void Awake ()
    {
        barrel = 0;
        navMeshAgent = GetComponent<UnityEngine.NavMeshAgent>();
        model = transform.FindChild("Model").gameObject;
        health = GetComponent<Health>();

        // A single fire system serves every barrel. It starts on the first muzzle, and Shoot moves
        // it to whichever barrel fires.
        GameObject particleLaserObject = Instantiate(projectilePrefab.gameObject, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        particleFireSystem = particleLaserObject.GetComponent<Particle_Fire_System>();
        particleFireSystem.transform.SetParent(muzzle[0].transform, false);

        RaycastHit hit;
        // This ray starts 0.2 above the pivot and reaches 2 units. It tilts the model at once, so
        // the first frames do not wait for LateUpdate's easing.
        if (Physics.Raycast(transform.position + new Vector3(0, 0.2f, 0), -transform.up, out hit, 2, shadowLayerMask))
        {
            groundRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
            model.transform.rotation = groundRotation * transform.rotation;
        }
    }
    void OnEnable()
    {
        // Refresh runs at once and then once per second, so distance, ground tilt and the chase
        // path update only at that rate.
        InvokeRepeating(StaticStrings.Strings.Refresh, 0, 1f);
        
        target = null;
        RaycastHit hit;
        // This ray is only 1 unit long. On a miss, groundRotation keeps whatever it last held.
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
        // Same rule as the infantry: alive and (within activationDistance or hit within the last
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
            // The agent is stopped on every frame the rule fails, not only when it is moving.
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
        if (target == null)
        {
            target = PhotonNetworkManager.photonNetworkManager.localPlayer.transform;
            navMeshAgent.SetDestination(PhotonNetworkManager.photonNetworkManager.localPlayer.transform.position);
            navMeshAgent.Resume();
            shoot = true;
        }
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
            // The shared fire system is reparented to the current barrel before it fires. With two
            // muzzles, barrel runs 0, 1, 0, 1, so shots alternate.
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
    void LateUpdate()
    {
        // Using Time.deltaTime as the fraction moves about a sixtieth of the remaining tilt per
        // frame at 60 fps, so the hull settles gradually rather than snapping.
        model.transform.rotation = Quaternion.Lerp(model.transform.rotation, groundRotation * transform.rotation, Time.deltaTime);
        // Pitch equals speed in units per second: a standing tank has pitch 0, and speed 1 gives
        // normal pitch.
        moveAudio.pitch = navMeshAgent.velocity.magnitude;
    }




    void Refresh()
    {
        RaycastHit hit;
        // The slope is sampled only while the agent is moving.
        if (navMeshAgent.velocity.magnitude > 0 && Physics.Raycast(transform.position + new Vector3(0, 0.2f, 0), -transform.up, out hit, 1, shadowLayerMask))
        { groundRotation = Quaternion.FromToRotation(Vector3.up, hit.normal); }

        if (PhotonNetworkManager.photonNetworkManager.localPlayer != null)
        {
            distanceToPlayer = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(PhotonNetworkManager.photonNetworkManager.localPlayer.transform.position.x, PhotonNetworkManager.photonNetworkManager.localPlayer.transform.position.z));
        }

        // The path is renewed only beyond 80 percent of activationDistance; with 2, the tank keeps
        // its last destination inside 1.6 units. There is no reloading test here, so beyond that
        // range this replaces the fallback destination set by Shoot.
        if (target != null && distanceToPlayer > activationDistance*0.8f)
        {
            navMeshAgent.SetDestination(target.position);
            navMeshAgent.Resume();
        }


    }
}
