namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The timespans for a leaderboard.  Also used for scores retrieval.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Numbering starts at 1, so zero, the default, names no time span.
        /// </summary>
        Daily = 1,

        Weekly = 2,

        AllTime = 3,
    }
}
