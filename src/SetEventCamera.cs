/*
 * Points this canvas at the main camera each time it is enabled.
 */
using UnityEngine;

public class SetEventCamera : MonoBehaviour {

    void OnEnable () {
        GetComponent<Canvas>().worldCamera = Camera.main;
	}

}
