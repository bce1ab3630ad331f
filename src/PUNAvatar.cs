using UnityEngine;

/// <summary>
/// A player's lobby avatar; its number picks the player's match spawn.
/// </summary>
public class PUNAvatar : Photon.PunBehaviour
{
    /// <summary>
    /// The owner's index in PhotonNetwork.playerList (sorted by ID), 0 if not found.
    /// </summary>
    public int localPlayerNumber
    {
        get
        {
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                if (PhotonNetwork.playerList[i].ID == photonView.owner.ID)
                {
                    return i;
                }
            }
            return 0;
        }
    }
}
