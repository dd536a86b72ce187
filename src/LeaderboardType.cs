/// <summary>
/// Leaderboard kinds with implicit values 0 to 3, passed to ILeaderboardProvider.ReportScore.
/// </summary>
public enum LeaderboardType {
    BestDistanceLeaderboard,
    BestScoreLeaderboard,
    TotalDistanceLeaderboard,
    TotalScoreLeaderboard
}
