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
    /// Writes the board, best first, into scoreBoardMultiPlayer: name padded and cut to 12, newline, score;
    /// rows past the board's end are emptied.
    /// </summary>
    public void LoadScores()
    {
        (string name, int score)[] scores = DreamloService.GetScores(boardName);
        string[] rows = PhotonNetworkManager.photonNetworkManager.scoreBoardMultiPlayer;

        for (int i = 0; i < rows.Length; i++)
        {
            if (i < scores.Length)
            {
                rows[i] = scores[i].name.PadRight(12).Substring(0, 12) + "\n" + scores[i].score.ToString();
            }
            else
            {
                rows[i] = string.Empty;
            }
        }

        PhotonNetworkManager.photonNetworkManager.MENU_SCORE.GetComponent<Score_Table>().UpdateScores();
    }
}
