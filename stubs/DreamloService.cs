// Stand-in for the online dreamlo leaderboard service: an in-process store per board,
// the best score per name, read back high to low.
using System.Collections.Generic;
using System.Linq;

public static class DreamloService
{
    static readonly Dictionary<string, Dictionary<string, int>> boards = new Dictionary<string, Dictionary<string, int>>();

    public static void AddScore(string board, string name, int score)
    {
        Dictionary<string, int> scores;
        if (!boards.TryGetValue(board, out scores)) boards[board] = scores = new Dictionary<string, int>();
        int best;
        if (!scores.TryGetValue(name, out best) || score > best) scores[name] = score;
    }

    /// <summary>High to low (equal scores by name); an unknown board is empty.</summary>
    public static (string name, int score)[] GetScores(string board)
    {
        Dictionary<string, int> scores;
        if (!boards.TryGetValue(board, out scores)) return new (string, int)[0];
        return scores.OrderByDescending(e => e.Value).ThenBy(e => e.Key, System.StringComparer.Ordinal)
            .Select(e => (e.Key, e.Value)).ToArray();
    }

    public static void Reset()
    {
        boards.Clear();
    }
}
