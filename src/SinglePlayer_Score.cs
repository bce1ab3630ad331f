using UnityEngine;

/// <summary>
/// Which campaign stages are completed, kept in PlayerPrefsX under "CampaignScoreCompleted".
/// </summary>
public class SinglePlayer_Score : MonoBehaviour
{
    public static SinglePlayer_Score singlePlayer_Score;

    public int stages = 20;
    public bool[] CampaignScore_Completed;

    void Awake()
    {
        singlePlayer_Score = this;

        // Entries missing from the saved array stay false.
        bool[] saved = PlayerPrefsX.GetBoolArray("CampaignScoreCompleted");
        CampaignScore_Completed = new bool[stages];
        for (int i = 0; i < stages && i < saved.Length; i++)
        {
            CampaignScore_Completed[i] = saved[i];
        }
    }

    public void Save()
    {
        PlayerPrefsX.SetBoolArray("CampaignScoreCompleted", CampaignScore_Completed);
    }
}
