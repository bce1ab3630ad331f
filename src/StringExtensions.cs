/// <summary>
/// Name helpers for the player list.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// The name cut to 12 characters, as the leaderboard rows cut it.
    /// </summary>
    public static string ShortUserName(this string userName)
    {
        if (userName.Length > 12)
        {
            return userName.Substring(0, 12);
        }
        return userName;
    }
}
