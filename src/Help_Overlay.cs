/*
 * Destroys this overlay at start unless the network manager's current level is 20.
 */
using UnityEngine;

public class Help_Overlay : MonoBehaviour {


	// Use this for initialization
	void Start () {


        if(PhotonNetworkManager.photonNetworkManager.currentLevel != 20)
        {
            Destroy(gameObject);
        }

	}
}
