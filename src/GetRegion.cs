/*
 * Shows the Photon cloud region in this object's Text whenever it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetRegion : MonoBehaviour {


    void OnEnable()
    {
        GetComponent<Text>().text = PhotonNetwork.networkingPeer.CloudRegion.ToString();
    }
}
