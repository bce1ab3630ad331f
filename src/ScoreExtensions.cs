using ExitGames.Client.Photon;

/// <summary>
/// Match scores, kept in each player's custom properties under one key.
/// </summary>
public static class ScoreExtensions
{
    const string PlayerScoreProp = "score";

    public static int GetScore(this PhotonPlayer player)
    {
        if (player.CustomProperties.ContainsKey(PlayerScoreProp))
        {
            return (int)player.CustomProperties[PlayerScoreProp];
        }
        return 0;
    }

    public static void AddScore(this PhotonPlayer player, int scoreToAdd)
    {
        SetScore(player, player.GetScore() + scoreToAdd);
    }

    /// <summary>
    /// Every player in the room but ignorePlayer gets the score.
    /// </summary>
    public static void AddScoreOthers(PhotonPlayer ignorePlayer, int scoreToAdd)
    {
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            if (player.ID != ignorePlayer.ID)
            {
                player.AddScore(scoreToAdd);
            }
        }
    }

    /// <summary>
    /// The player with the highest score; on a tie the first in the player list.
    /// </summary>
    public static PhotonPlayer GetLeader()
    {
        PhotonPlayer leader = null;
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            if (leader == null || player.GetScore() > leader.GetScore())
            {
                leader = player;
            }
        }
        return leader;
    }

    public static void ResetScores()
    {
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            SetScore(player, 0);
        }
    }

    static void SetScore(PhotonPlayer player, int newScore)
    {
        Hashtable score = new Hashtable();
        score.Add(PlayerScoreProp, newScore);
        player.SetCustomProperties(score);
    }
}
