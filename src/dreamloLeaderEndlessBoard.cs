using UnityEngine;

/// <summary>
/// The endless board on the online leaderboard service.
/// </summary>
public class dreamloLeaderEndlessBoard : MonoBehaviour
{
    [SerializeField] private string boardName = "LeaderboardEndless";

    public static dreamloLeaderEndlessBoard GetSceneDreamloLeaderboard()
    {
        return Object.FindObjectOfType<dreamloLeaderEndlessBoard>();
    }

    public void AddScore(string playerName, int score)
    {
        DreamloService.AddScore(boardName, playerName, score);
    }

    /// <summary>
    /// Writes the board into scoreBoardEndlessPlayer.
    /// </summary>
    public void LoadScores()
    {
        dreamloLeaderBoard.WriteRows(boardName, PhotonNetworkManager.photonNetworkManager.scoreBoardEndlessPlayer);
    }
}
