using UnityEngine;

public class SelectRegion : MonoBehaviour {

    // This button changes the region, disconnects the client and waits until the client connects
    public CloudRegionCode regionCode;
   
    /// <summary>
    /// Disconnects first so the next connect uses the overridden region.
    /// </summary>
    public void ChangeRegion()
    {
        if (PhotonNetwork.connected)
            PhotonNetwork.Disconnect();

        PhotonNetwork.OverrideBestCloudServer(regionCode);
        // Reopening the multiplayer menu starts the reconnect.
        PhotonNetworkManager.photonNetworkManager.MultiMenu();

    }


}
