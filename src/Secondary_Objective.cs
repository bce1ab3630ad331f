/*
 * Caches its Image on Awake; enabling it does nothing further.
 */
using UnityEngine;
using UnityEngine.UI;

public class Secondary_Objective : MonoBehaviour {

    private Image image;

    void Awake()
    {
        image = GetComponent<Image>();
    }

	void OnEnable () {
		
	}
}
