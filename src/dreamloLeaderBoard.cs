using UnityEngine;

/// <summary>
/// The campaign board on the online leaderboard service.
/// </summary>
public class dreamloLeaderBoard : MonoBehaviour
{
    [SerializeField] private string boardName = "leaderboard";

    public static dreamloLeaderBoard GetSceneDreamloLeaderboard()
    {
        return Object.FindObjectOfType<dreamloLeaderBoard>();
    }

    public void AddScore(string playerName, int score)
    {
        DreamloService.AddScore(boardName, playerName, score);
    }

    /// <summary>
    /// Writes the board into scoreBoardSinglePlayer.
    /// </summary>
    public void LoadScores()
    {
        WriteRows(boardName, PhotonNetworkManager.photonNetworkManager.scoreBoardSinglePlayer);
    }

    /// <summary>
    /// Writes a board, best first, into rows as the platform callbacks do: name padded and cut to 12,
    /// newline, score; rows past the board's end are emptied.
    /// </summary>
    public static void WriteRows(string boardName, string[] rows)
    {
        (string name, int score)[] scores = DreamloService.GetScores(boardName);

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
    }
}
