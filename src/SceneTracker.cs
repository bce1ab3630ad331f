/*
 * Keeps a static handle to itself and a list of root objects of the current level's scene, so
 * DestroySceneObjects can destroy them. The list is captured only when UpdateList runs, so it must
 * be called again after the level changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneTracker : MonoBehaviour {

    public static SceneTracker instance;
    public GameObject[] sceneObjects;

    Scene currentScene;

    void Start () {
        instance = this;
        UpdateList();
    }
	
	public void UpdateList()
    {
        // With currentLevel 3 the scene looked up is "level_3".
        currentScene = SceneManager.GetSceneByName("level_" + PhotonNetworkManager.photonNetworkManager.currentLevel);
        sceneObjects = currentScene.GetRootGameObjects();
    }

    public void DestroySceneObjects()
    {
        if (sceneObjects.Length == 0)
            return;

        for (int i = 0; i < sceneObjects.Length; i++)
        {
           Destroy(sceneObjects[i]);
        }

    }

}
