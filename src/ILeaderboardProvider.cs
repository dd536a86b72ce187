/// <summary>
/// Submits a long score to a leaderboard chosen by type and identifies its social network.
/// </summary>
public interface ILeaderboardProvider {
    void ReportScore(LeaderboardType leaderboardId, long score);

    SocialUserInformation.SocialNetworkIdentifier GetSocialNetworkIdentifier();
}
