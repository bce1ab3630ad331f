/*
 * Tracks hit points for players and enemies, shows a timed health bar and floating hit numbers,
 * and handles death effects and despawning. Hit routes damage to a Shield, Player_SyncHealth or
 * SendHitMessage when one is present, and otherwise to the local TakeHit plus any enemy scripts on
 * the object. Update checks health each frame, toggles the collider and the alive flag, and calls
 * Destroyed once health reaches zero. Destroyed spawns the drop, explosion and wreck through
 * LeanPool, sends Kill, and schedules DestroyMe, which notifies the spawner and returns the object
 * to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class Health : MonoBehaviour
{
    [SerializeField] private bool despawnOnDead = true;
    public float health = 1000;
    public float maxHealth = 1000;
    private float healthShowTime = 1;
    public bool alive;
    [SerializeField] private GameObject UI;
    [SerializeField] private Image healthDisplayImage;
    [SerializeField] private GameObject explosion;

    Collider myCollider;

    [SerializeField] private GameObject MapIndicator;

    EnemyTank enemyTank;
    EnemyInfantry enemyInfantry;
    EnemyWalker enemyWalker;
    SendHitMessage sendHitMessage;
    Player_SyncHealth playerSyncHealth;
    Shield playerShield;

    [SerializeField] private GameObject aliveModel;
    [SerializeField] private GameObject deadModel;
    [SerializeField] private GameObject shadowModel;

    [SerializeField] private GameObject dropBonus;

    public Enemy_Spawner parent;

    [SerializeField] private FaceCameraHit faceCameraHit;
    [SerializeField] private Vector3 HitIndicatorOffset;

    void Awake()
    {
        

        if (GetComponent<EnemyTank>() != null)
        {
            enemyTank = GetComponent<EnemyTank>();
        }

        if (GetComponent<EnemyInfantry>() != null)
        {
            enemyInfantry = GetComponent<EnemyInfantry>();
        }

        if (GetComponent<EnemyWalker>() != null)
        {
            enemyWalker = GetComponent<EnemyWalker>();
        }

        if (GetComponent<Player_SyncHealth>() != null)
        {
            playerSyncHealth = GetComponent<Player_SyncHealth>();
            // Player, shield and relay objects switch this component off. Update then no longer
            // runs, and the one-hit-per-frame limit in Hit stops applying.
            enabled = false;
        }

        if (GetComponent<Shield>() != null)
        {
            playerShield = GetComponent<Shield>();
            enabled = false;
        }

        if (GetComponent<SendHitMessage>() != null)
        {
            sendHitMessage = GetComponent<SendHitMessage>();
            enabled = false;
        }
    }



    // Use this for initialization
    void Start()
    {
        if (gameObject.GetComponent<Collider>() != null)
        {
            myCollider = gameObject.GetComponent<Collider>();
        }
    }
    void OnEnable()
    {
        // Pooled objects come back with full health and a hidden bar each time they are enabled.
        ResetHealth();
        HideHealth();
    }

    // Update is called once per frame
    bool hitThisFrame;
    void Update()
    {
        // Cleared at the start of each Update, so while enabled Hit accepts at most one hit
        // between consecutive Updates and ignores the rest.
        hitThisFrame = false;

        if (health <= 0)
        {
            // Destroyed checks alive, which still holds last frame's value. The death effects
            // therefore run only in the first frame that health is at or below 0, and alive is set
            // false just below.
            Destroyed();
        }

        if (health > 0)
        {
            if (myCollider != null)
            {
                if (!myCollider.enabled)
                {
                    myCollider.enabled = true;
                }
            }
            alive = true;
        }
        else
        {
            if (myCollider != null)
            {
                if (myCollider.enabled)
                {
                    myCollider.enabled = false;
                }
            }
            alive = false;
        }



    }

    void Kill()
    {

    }

    public void Hit(float hitAmount)
    {
        if (enabled && hitThisFrame)
        {
            return;
        }

        hitThisFrame = true;



        if (playerShield != null)
        {
            playerShield.Hit(hitAmount);
        }
        else if (playerSyncHealth != null)
        {
            playerSyncHealth.TakeHit(hitAmount);
        }
        else if (sendHitMessage != null)
        {
            sendHitMessage.Hit(hitAmount);
        }
        else
        {
            TakeHit(hitAmount);

            if (enemyTank != null)
            {
                enemyTank.Hit(hitAmount);
            }

            if (enemyInfantry != null)
            {
                enemyInfantry.Hit(hitAmount);
            }

            if (enemyWalker != null)
            {
                enemyWalker.Hit(hitAmount);
            }
        }


    }

    public void TakeHit(float hitAmount)
    {

        // No clamp is applied here, so health can go below zero.
        health -= hitAmount;

        if (UI != null)
        {
            // The bar and hit number appear only while alive, as last set by Update, so hits
            // landing after death show nothing.
            if (alive)
            {
                UI.SetActive(true);
                // Each hit queues another HideHealth after healthShowTime of 1 s, and earlier
                // queued calls stay pending.
                Invoke(StaticStrings.Strings.HideHealth, healthShowTime);
                // The fill is the health fraction, so 250 of 1000 gives 0.25.
                healthDisplayImage.fillAmount = health / maxHealth;
            }
        }


        if (alive)
        {

            // The hit number is pooled at the offset position plus up to 0.1 units of random
            // jitter, so repeated numbers don't stack exactly.
            FaceCameraHit FCH = Lean.LeanPool.Spawn(faceCameraHit.gameObject, transform.position + HitIndicatorOffset + Random.insideUnitSphere * 0.1f, Quaternion.identity).GetComponent<FaceCameraHit>();
            // Uses the float's ToString, so 12.5 prints as 12.5 and 100 prints as 100.
            FCH.HitAmount(hitAmount.ToString());

        }
    }

    public void ResetHealth()
    {
        health = maxHealth;
    }

    void HideHealth()
    {
        if (UI != null)
        {
            UI.SetActive(false);
        }
    }

    void Destroyed()
    {
        // Guarded by alive so the death sequence runs once per life.
        if (alive)
        {

            if (myCollider != null)
            {
                myCollider.enabled = false;
            }

            // Half of deaths on average drop the bonus, and every death does once the stage's
            // respawn count exceeds 4.
            bool spawnObject = Random.value > 0.5f;

            if (Stage_Clear.stageClear.respawns > 4)
            {
                spawnObject = true;
            }

            if (dropBonus != null)
            {
                if (spawnObject)
                {
                    Lean.LeanPool.Spawn(dropBonus, transform.position + new Vector3(0, 0.1f, 0), Quaternion.identity);
                }

            }

            if (explosion != null)
            {
                Lean.LeanPool.Spawn(explosion, aliveModel.transform.position + new Vector3(0, 0.1f, 0), Quaternion.identity);
            }

            if (deadModel != null)
            {

                Lean.LeanPool.Spawn(deadModel, aliveModel.transform.position, aliveModel.transform.rotation);
            }


            // This class's own empty Kill guarantees a receiver, so SendMessage's default
            // RequireReceiver option finds one.
            SendMessage(StaticStrings.Strings.Kill);
            // DestroyMe runs 0.1 s later, after the death effects have spawned.
            Invoke(StaticStrings.Strings.DestroyMe, 0.1f);
        }

    }

    void DestroyMe()
    {
        // Tells the spawner first, then returns this object to the pool if despawnOnDead is set;
        // the bar is hidden in both cases.
        if (parent != null)
        {
            parent.EnemyDestroyed();
        }

        if (despawnOnDead)
        {
            Lean.LeanPool.Despawn(this);
        }

        HideHealth();
    }
}
