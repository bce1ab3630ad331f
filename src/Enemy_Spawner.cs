/*
 * Keeps at most one pooled enemy per spawner, of a type chosen at random once in Start from
 * Stage_Clear's list. IntervalUpdate runs once per second. It clears the enemy while the network
 * manager reports respawning, and moves the spawner onto its live enemy so distance is measured
 * from there. It spawns when the local player is within spawnDistance and the lastSpawnTime
 * countdown is below zero, and despawns when the player leaves that range. EnemyDestroyed starts
 * the cool-down and counts the kill.
 */
using UnityEngine;

public class Enemy_Spawner: MonoBehaviour
{
    GameObject spawnedObject;
    [SerializeField] float distanceToPlayer;
    [SerializeField] float respawnTime = 15f;
    [SerializeField] float coolDown = 10f;
    int randomEnemy;
    Vector3 startPosition;
    float lastSpawnTime;
    float interval = 1f;

    void Start()
    {
        startPosition = transform.position;
        // The enemy type stays fixed for this spawner's life.
        randomEnemy = Random.Range(0, Stage_Clear.stageClear.spawnableEnemies.Length);
    }
    void OnEnable()
    {
        InvokeRepeating(StaticStrings.Strings.IntervalUpdate, 0.1f, interval);
    }
    void OnDisable()
    {
        CancelInvoke(StaticStrings.Strings.IntervalUpdate);
    }
    void IntervalUpdate()
    {
        if (PhotonNetworkManager.photonNetworkManager == null)
        { return; }

        if (PhotonNetworkManager.photonNetworkManager.respawning)
        {
            if (spawnedObject != null)
            { Lean.LeanPool.Despawn(spawnedObject, 0); }
            spawnedObject = null;
        }

        if (spawnedObject != null)
        {
            // The spawner follows its enemy; only EnemyDestroyed moves it back to startPosition.
            transform.position = spawnedObject.transform.position;
        }
        
        if (PhotonNetworkManager.photonNetworkManager.localPlayer != null)
        {
            distanceToPlayer = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(PhotonNetworkManager.photonNetworkManager.localPlayer.transform.position.x, PhotonNetworkManager.photonNetworkManager.localPlayer.transform.position.z));

            if(distanceToPlayer < Stage_Clear.stageClear.spawnDistance)
            {
                // Stops code spawning new enemys on respawn
                if (!PhotonNetworkManager.photonNetworkManager.localPlayerAlive)
                { lastSpawnTime = 0.1f; }
                else if (spawnedObject == null && lastSpawnTime < 0 && !PhotonNetworkManager.photonNetworkManager.respawning)
                {
                    spawnedObject = Lean.LeanPool.Spawn(Stage_Clear.stageClear.spawnableEnemies[randomEnemy], transform.position, Quaternion.identity);
                    // The spawned enemy's Health is linked back to this spawner.
                    spawnedObject.GetComponent<Health>().parent = this;
                }
            }
            else
            {
                // lastSpawnTime counts down by interval only while the player is out of range, and
                // stops once it is at or below -0.1. After EnemyDestroyed sets 10, eleven
                // out-of-range ticks take it 10, 9, ..., 0, -1 before a spawn is allowed. The
                // starting value of 0, or the 0.1 set while the player is dead, needs one tick.
                if(lastSpawnTime > -0.1f)
                { lastSpawnTime -= interval; }
                if (spawnedObject != null)
                {
                    Lean.LeanPool.Despawn(spawnedObject, 0);
                    spawnedObject = null;
                }
            }
        }
    }
    public void EnemyDestroyed()
    {
        spawnedObject = null;
        lastSpawnTime = coolDown;
        transform.position = startPosition;
        Stage_Clear.stageClear.killedEnemies++;
    }
}
