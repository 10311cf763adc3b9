// Stand-in for the game's scores server (AWS in the game): keeps each user's score per map key
// ("JUMPER" for endless) and answers the scores of the user ids it is asked for.
using System;
using System.Collections.Generic;

public static class ScoresServer
{
    static readonly Dictionary<string, Dictionary<string, int>> scores = new Dictionary<string, Dictionary<string, int>>();

    public static void SetScore(string userId, string mapKey, int score)
    {
        if (!scores.ContainsKey(userId)) scores[userId] = new Dictionary<string, int>();
        scores[userId][mapKey] = score;
    }

    /// <summary>Answers, for each asked user that has scores, a copy of them by map key.</summary>
    public static void GetScores(IEnumerable<string> userIds, Action<Dictionary<string, Dictionary<string, int>>> onResult)
    {
        var answer = new Dictionary<string, Dictionary<string, int>>();
        foreach (string id in userIds)
            if (scores.TryGetValue(id, out var s)) answer[id] = new Dictionary<string, int>(s);
        onResult(answer);
    }
}
