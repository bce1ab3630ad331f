/*
 * Each spawn-point object registers itself in the first empty slot of a shared ten-slot static
 * array, then copies that array into its own field and deactivates itself on its first Update.
 */
using UnityEngine;

public class Player_Spawn : MonoBehaviour
{

    public static GameObject[] spawnPoints;
    public GameObject[] spawnLocations;

    void Awake()
    {
        spawnPoints = new GameObject[10];
    }


    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            if (spawnPoints[i] == null)
            {
                spawnPoints[i] = gameObject;
                break;
            }
        }
    }

    void Update()
    {
        spawnLocations = spawnPoints;
        gameObject.SetActive(false);
    }

}
