/*
 * Each frame, activates the listed GameObjects while this object is within
 * CustomShaders.cullingOffset of the section point in 3D, and deactivates them otherwise.
 */
using UnityEngine;

public class Hide_Distance_GameObject : MonoBehaviour {

    [SerializeField] private float dist;
    [SerializeField] private GameObject[] gameObjects;

	void Awake()
    {
    }

	// Update is called once per frame
	void Update ()
    {

        // dist is serialized, so the latest distance can be read in the Inspector.
        dist = Vector3.Distance(CustomShaders.sectionPoint, transform.position);

        if (dist > CustomShaders.cullingOffset)
        {
            for(int i = 0; i < gameObjects.Length; i++)
            {
                gameObjects[i].SetActive(false);
            }

        }
        else
        {
            for (int i = 0; i < gameObjects.Length; i++)
            {
                gameObjects[i].SetActive(true);
            }
        }
	


    }
}
