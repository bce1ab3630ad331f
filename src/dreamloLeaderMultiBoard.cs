using UnityEngine;

/// <summary>
/// The multiplayer board on the online leaderboard service.
/// </summary>
public class dreamloLeaderMultiBoard : MonoBehaviour
{
    [SerializeField] private string boardName = "leaderboardMultiplayer";

    public static dreamloLeaderMultiBoard GetSceneDreamloLeaderboard()
    {
        return Object.FindObjectOfType<dreamloLeaderMultiBoard>();
    }

    public void AddScore(string playerName, int score)
    {
        DreamloService.AddScore(boardName, playerName, score);
    }

    /// <summary>
    /// Writes the board into scoreBoardMultiPlayer, then shows it on the score table.
    /// </summary>
    public void LoadScores()
    {
        dreamloLeaderBoard.WriteRows(boardName, PhotonNetworkManager.photonNetworkManager.scoreBoardMultiPlayer);
        PhotonNetworkManager.photonNetworkManager.MENU_SCORE.GetComponent<Score_Table>().UpdateScores();
    }
}
