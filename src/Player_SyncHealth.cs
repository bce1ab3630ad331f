/*
 * Tracks a mech's health, drives its health bar and damage effects, and keeps the value in step
 * across Photon clients. Damage is subtracted only on the master client in TakeHit, which then
 * pushes the new value to the others by RPC. Heal and ResetHealth apply and push from the owning
 * client instead. Update eases the bar, toggles smoke around 50, calls Destroyed at zero or below,
 * and refills health on the owner after 10 seconds without a hit. Destroyed plays its death
 * effects once, guarded by alive, and disables the component until ResetHealth enables it again.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean;
using System;

public class Player_SyncHealth : Photon.PunBehaviour
{

    public float health = 1000;
    public float maxHealth = 1000;

    public bool alive;
    public Image healthDisplayImage;
    [SerializeField] private float uiMinSize;
    [SerializeField] private float uiMaxSize = 1f;

    [SerializeField] private GameObject explosion;
    [SerializeField] private GameObject smokeTrail;
    private Collider myCollider;

    [SerializeField] private GameObject MapIndicator;

    [SerializeField] private FaceCameraHit faceCameraHit;
    [SerializeField] private GameObject RepairCrate;
    [SerializeField] private GameObject AmmoCrate;

    [SerializeField] private MechPlayerController mechPlayerController;
    private float lastHitTime = 0f;

    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip rechargeSound;

    void Start ()
    {
        // A zero hit at start stamps lastHitTime and, on the master, sends the current health to
        // other clients; it also uncloaks the mech and flashes the projection cylinder for the
        // local player.
        TakeHit(0);
        myCollider = gameObject.GetComponent<Collider>();
    }

    void Update ()
    {
        // The bar eases toward the health fraction mapped between uiMinSize and uiMaxSize; with
        // 500 of 1000 health, min 0 and max 1 the target is 0.5, closed by about 10 times
        // deltaTime of the gap each frame.
        healthDisplayImage.fillAmount = Mathf.Lerp(healthDisplayImage.fillAmount,Mathf.Lerp(uiMinSize,uiMaxSize,health / maxHealth), Time.deltaTime * 10f);

        // At exactly 50 health neither test passes, so the smoke keeps its current state.
        if (health < 50 && !smokeTrail.activeSelf)
        {
            smokeTrail.SetActive(true);
        }

        if (health > 50 && smokeTrail.activeSelf)
        {
            smokeTrail.SetActive(false);
        }

        if (health <= 0)
        {
            Destroyed();
        }
        
        if(health > 0)
        {
            myCollider.enabled = true;
            alive = true;
            // Only the owner refills, and only after 10 seconds since the last hit, sync or
            // enable; ResetHealth restamps lastHitTime and sets full health, so the sound plays
            // once per refill.
            if(Time.time > lastHitTime + 10f && health < maxHealth && photonView.isMine)
            {              
                audioSource.clip = rechargeSound;
                audioSource.Play();
                this.ResetHealth();
            }
        }
        else
        {
            myCollider.enabled = false;
        }

	}

    void OnEnable()
    {
        // Restarting the timer on enable makes regeneration wait a full 10 seconds after respawn.
        lastHitTime = Time.time;
    }

    public void TakeHit(float hitAmount)
    {
        lastHitTime = Time.time;

        if (mechPlayerController.cloaked)
        {
            mechPlayerController.UnCloak();
        }

        if (PhotonNetwork.isMasterClient)
        {
            // A negative hitAmount heals; the clamp below catches overflow, so 990 health hit by
            // -20 becomes 1010 and then 1000.
            health -= hitAmount;
            HitIndicator(hitAmount);
            if(health > maxHealth)
            {
                health = maxHealth;
            }
            photonView.RPC(StaticStrings.Strings.SyncHealth, PhotonTargets.Others, health);
        }
        if (mechPlayerController == PhotonNetworkManager.photonNetworkManager.localPlayer && Projection_Cylinder_Color.projectionCylinder != null)
            Projection_Cylinder_Color.projectionCylinder.Hit();

    }

    /// <summary>
    /// Unlike TakeHit, healing is applied by the owning client, not the master, and then pushed to
    /// the others.
    /// </summary>
    public void Heal(float hitAmount)
    {
        if (photonView.isMine)
        {
            health += hitAmount;
            if (health > maxHealth)
            {
                health = maxHealth;
            }
            photonView.RPC(StaticStrings.Strings.SyncHealth, PhotonTargets.Others, health);
        }

        if (mechPlayerController == PhotonNetworkManager.photonNetworkManager.localPlayer && Projection_Cylinder_Color.projectionCylinder != null)
            Projection_Cylinder_Color.projectionCylinder.Heal();
    }

    /// <summary>
    /// Restores full health, re-enables this component (which Destroyed turns off) and shows the
    /// map indicator; only the owner broadcasts the new value.
    /// </summary>
    public void ResetHealth()
    {
        lastHitTime = Time.time;
        health = maxHealth;
        enabled = true;
        if(MapIndicator != null)
        MapIndicator.SetActive(true);

        if (photonView.isMine)
        {

            
            photonView.RPC(StaticStrings.Strings.SyncHealth, PhotonTargets.Others, health);
        }

    }

    void Destroyed()
    {
        if (MapIndicator != null)
            MapIndicator.SetActive(false);

        // KillPlayer runs only for the local player's mech and only on the first frame of death,
        // because alive is cleared just below.
        if (mechPlayerController == PhotonNetworkManager.photonNetworkManager.localPlayer && alive)
        {
            PhotonNetworkManager.photonNetworkManager.KillPlayer();
        }

        if (alive)
        {
            //This is on all
            alive = false;
            LeanPool.Spawn(explosion, transform.position + new Vector3(0, 0.1f, 0), Quaternion.identity);

            // In offline mode no crate drops; otherwise an ammo or a repair crate is chosen with
            // even odds.
            if (!PhotonNetwork.offlineMode)
            {
                bool ammo = UnityEngine.Random.value > 0.5f;
                if (ammo)
                {
                    LeanPool.Spawn(AmmoCrate, transform.position + new Vector3(0, 0.1f, 0), transform.rotation);
                }
                else
                {
                    LeanPool.Spawn(RepairCrate, transform.position + new Vector3(0, 0.1f, 0), transform.rotation);
                }

            }

        }

        // Disabling stops Update, so Destroyed is not called again until ResetHealth re-enables
        // the component.
        this.enabled = false;

    }

    void HitIndicator(float hitValue)
    {
        if (alive)
        {
            FaceCameraHit hit = LeanPool.Spawn(faceCameraHit.gameObject, transform.position + UnityEngine.Random.insideUnitSphere *.1f, Quaternion.identity).GetComponent<FaceCameraHit>();
            hit.HitAmount(hitValue.ToString());

        }

    }

    /// <summary>
    /// The indicator shows the local-minus-master difference, so local 800 against master 750 shows
    /// 50; the timestamp also delays regeneration on receiving clients.
    /// </summary>
    [PunRPC]
    void SyncHealth(float masterHealth)
    {
        lastHitTime = Time.time;
        HitIndicator(health - masterHealth);
        health = masterHealth;
    }
}
