/*
 * Every five seconds, starting at once, rebuilds a UI Text listing up to four players' short names
 * and scores plus the current ping. Start caches the Text and schedules the repeat through the
 * method name held in StaticStrings.Strings.UpdateList. UpdateList blanks the name and score
 * arrays on PhotonNetworkManager, refills them from PhotonNetwork.playerList in list order, then
 * joins slots 0 to 3 and the ping into one string.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Player_List : MonoBehaviour {

    const float updateInterval = 0.5f;
    private Text text;
    private string playerInfo;
    [SerializeField]
    private GameObject BG;


    string returnCode = "\n";
    /// <summary>
    /// Spaces that indent the ping line.
    /// </summary>
    string longReturnCode = "         ";

    // Use this for initialization
    void Start () {
        text = GetComponent<Text>();
        InvokeRepeating(StaticStrings.Strings.UpdateList, 0f, 5f);
	}

    void UpdateList()
    {

        // Blanking every slot first means a player who has left shows as an empty line instead of
        // a stale name.
        for (int i = 0; i < PhotonNetworkManager.photonNetworkManager.multiplayers.Length; i++)
        {
            PhotonNetworkManager.photonNetworkManager.multiplayers[i] = string.Empty;
            PhotonNetworkManager.photonNetworkManager.multiplayerScores[i] = string.Empty;
        }

        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            PhotonNetworkManager.photonNetworkManager.multiplayers[i] = PhotonNetwork.playerList[i].NickName.ShortUserName();
            PhotonNetworkManager.photonNetworkManager.multiplayerScores[i] = " Score: " + PhotonNetwork.playerList[i].GetScore().ToString();
        }

         // "D3" pads the ping to three digits, so 45 ms shows as "045".
         text.text = PhotonNetworkManager.photonNetworkManager.multiplayers[0] + returnCode + PhotonNetworkManager.photonNetworkManager.multiplayerScores[0]
                         + returnCode + PhotonNetworkManager.photonNetworkManager.multiplayers[1] + returnCode + PhotonNetworkManager.photonNetworkManager.multiplayerScores[1]
                         + returnCode + PhotonNetworkManager.photonNetworkManager.multiplayers[2] + returnCode + PhotonNetworkManager.photonNetworkManager.multiplayerScores[2]
                         + returnCode + PhotonNetworkManager.photonNetworkManager.multiplayers[3] + returnCode + PhotonNetworkManager.photonNetworkManager.multiplayerScores[3]
                         + returnCode + returnCode + longReturnCode + PhotonNetwork.GetPing().ToString("D3");
    }
}
