/*
 * Nineteen seconds after the object is enabled, this marks the first campaign entry as completed
 * and saves the score. It then sets the tutorial flag in PlayerPrefs and calls the network
 * manager's SingleMenu. Disabling the object before then cancels the pending call.
 */
using UnityEngine;

public class Map_Enable_Level1 : MonoBehaviour
{
    float delay = 19f;
    void OnEnable()
    {
        Invoke("Action", delay);
    }

    void Action()
    {
        SinglePlayer_Score.singlePlayer_Score.CampaignScore_Completed[0] = true;
        SinglePlayer_Score.singlePlayer_Score.Save();
        PlayerPrefsX.SetBool("TutorialCompleted", true);
        PhotonNetworkManager.photonNetworkManager.SingleMenu();
    }

    void OnDisable()
    {
        CancelInvoke("Action");
    }
}
