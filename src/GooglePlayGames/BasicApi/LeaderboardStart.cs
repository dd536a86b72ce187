namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Used to select the set of results to be displayed in our requests for 
    /// Scores from the Leaderboard API.
    /// </summary>
    /// <description>
    /// Used to select the set of results to be displayed in our requests for 
    /// Scores from the Leaderboard API.
    /// </description>
    public enum LeaderboardStart
    {
        /// To retrieve Scores starting from the top score for this leaderbord.
        TopScores = 1,

        /// To retrieve Scores placing the player in the center of the 
        /// window, returning an equal number of records ranked below and above 
        /// the player's score.
        PlayerCentered = 2
    }
}
