/*
 * Holds an empty constructor and Awake, so attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.VR;

public class Shadow_Projector_Refresh : MonoBehaviour {

    public Shadow_Projector_Refresh()
    {

    }

    void Awake()
    {
	}
}
