namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// This is used to specify the collection when querying Scores objects.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Values start at 1, so the default value 0 is not a defined member.
        /// </summary>
        Public = 1,
        Social = 2
    }
}
