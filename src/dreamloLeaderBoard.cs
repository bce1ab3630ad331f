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
    /// Writes the board, best first, into scoreBoardSinglePlayer: name padded and cut to 12, newline, score;
    /// rows past the board's end are emptied.
    /// </summary>
    public void LoadScores()
    {
        (string name, int score)[] scores = DreamloService.GetScores(boardName);
        string[] rows = PhotonNetworkManager.photonNetworkManager.scoreBoardSinglePlayer;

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
