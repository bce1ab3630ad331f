using UnityEngine;

/// <summary>
/// Per-level settings and counters; completes the campaign stage once its objective is destroyed,
/// and ends an endless run.
/// </summary>
public class Stage_Clear : MonoBehaviour
{
    public static Stage_Clear stageClear;
    public static int endLessBest;

    public GameObject[] spawnableEnemies;
    public float spawnDistance = 2f;
    public int killedEnemies;
    public int respawns;

    bool completed;

    void Awake()
    {
        stageClear = this;
    }

    void Update()
    {
        if (completed)
        {
            return;
        }

        if (PhotonNetworkManager.ConnectionMode == PhotonNetworkManager.Mode.SinglePlayer)
        {
            // A destroyed objective compares equal to null.
            if (Map_Refresh.mapRefresh != null && Map_Refresh.mapRefresh.objective == null)
            {
                completed = true;
                Completed();
            }
        }
    }

    public void Completed()
    {
        PhotonNetworkManager photonNetworkManager = PhotonNetworkManager.photonNetworkManager;

        if (PhotonNetworkManager.ConnectionMode == PhotonNetworkManager.Mode.Endless)
        {
            if (killedEnemies > endLessBest)
            {
                endLessBest = killedEnemies;
                PlayerPrefs.SetInt("EndlessBest", endLessBest);
            }

            photonNetworkManager.WriteLeaderBoard("LeaderboardEndless", endLessBest);
        }
        else
        {
            // Level n is entry n; the tutorial (level 20, past the last entry) is entry 0.
            bool[] completedStages = SinglePlayer_Score.singlePlayer_Score.CampaignScore_Completed;
            int stage = photonNetworkManager.currentLevel < completedStages.Length ? photonNetworkManager.currentLevel : 0;
            completedStages[stage] = true;
            SinglePlayer_Score.singlePlayer_Score.Save();

            photonNetworkManager.WriteLeaderBoard("leaderboard", photonNetworkManager.totalScore);
        }

        photonNetworkManager.LevelClear();
    }
}
