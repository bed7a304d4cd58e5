// Platform leaderboard and achievement service stand-in (what Game Center, GameCircle or Steam are
// on a device): keeps each board's best score per player and the player's achievement progress in
// memory, computes ranks from the scores and answers LeaderboardManager as the platform would.
// Reports, retrievals and views are logged with their values; nothing is shown. Built into the Game
// assembly, as it implements the game's interfaces.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlatformServices : Leaderboards, Achievements
{
    /// <summary>Board id → player id → best score. Tests may add other players' scores.</summary>
    public static readonly Dictionary<string, Dictionary<string, long>> Boards = new Dictionary<string, Dictionary<string, long>>();
    /// <summary>Achievement id → percentage reported.</summary>
    public static readonly Dictionary<string, float> Progress = new Dictionary<string, float>();
    /// <summary>The local player: nobody is signed in, which LeaderboardManager knows as the empty id.</summary>
    const string Player = "";

    readonly LeaderboardManager manager;

    public PlatformServices(LeaderboardManager manager) { this.manager = manager; }

    public bool Available() { return true; }
    public void OnEnable() { }
    public void OnDisable() { }
    /// <summary>Reports reach the service at once, so none are left waiting.</summary>
    public void SaveScoreReports() { }

    public void ReportScore(long score, string gameLeaderboardId)
    {
        Debug.Log("PlatformServices: report score " + gameLeaderboardId + " " + score);
        Dictionary<string, long> board;
        if (!Boards.TryGetValue(gameLeaderboardId, out board)) Boards[gameLeaderboardId] = board = new Dictionary<string, long>();
        long best;
        if (!board.TryGetValue(Player, out best) || score > best) board[Player] = score;
    }

    public void RetrieveOnlineScores(string gameLeaderboardID)
    {
        Dictionary<string, long> board;
        if (!Boards.TryGetValue(gameLeaderboardID, out board)) board = new Dictionary<string, long>();
        Loaded(board.Keys.Select(player => Score(gameLeaderboardID, player)).ToList());
    }

    public void RetrieveOnlineScoresForPlayer()
    {
        Loaded(Boards.Where(b => b.Value.ContainsKey(Player)).Select(b => Score(b.Key, Player)).ToList());
    }

    /// <summary>Logs the scores retrieved, each with its board, player, value and rank, and hands them to the manager.</summary>
    void Loaded(List<LeaderboardScore> scores)
    {
        Debug.Log("PlatformServices: scores " + string.Join(", ", scores.Select(s => s.leaderboardId + " " + (s.playerId == Player ? "local player" : s.playerId) + " " + s.value + " rank " + s.rank)));
        manager.OnScoresForPlayerLoaded(scores);
    }

    static LeaderboardScore Score(string board, string player)
    {
        long value = Boards[board][player];
        return new LeaderboardScore { leaderboardId = board, playerId = player, value = (int)value, formattedValue = value.ToString(), rank = 1 + Boards[board].Values.Count(v => v > value) };
    }

    public void ViewLeaderboards() { Debug.Log("PlatformServices: view leaderboards"); }
    public void ViewLeaderboard(string gameLeaderboardID) { Debug.Log("PlatformServices: view leaderboard " + gameLeaderboardID); }

    public void ReportAchievement(string achievementID, float percentage, bool notification)
    {
        Debug.Log("PlatformServices: report achievement " + achievementID + " " + percentage + "%");
        float reported;
        if (!Progress.TryGetValue(achievementID, out reported) || percentage > reported) Progress[achievementID] = percentage;
    }

    public void ViewAchievements() { Debug.Log("PlatformServices: view achievements"); }

    public void RetrieveOnlineAchievementsForPlayer()
    {
        Debug.Log("PlatformServices: achievements " + string.Join(", ", Progress.Select(p => p.Key + " " + p.Value + "%")));
    }

    public void ResetAll() { Progress.Clear(); }
}
