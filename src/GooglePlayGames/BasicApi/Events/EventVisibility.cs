namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// This enum represents the visibility state of an event- it is either 
    /// visible or hidden.  The constants here map directly to the constants used
    /// in Google Play Games.  Do NOT change the values.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// A value to represent that the event is hidden- i.e. not visible to the player.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// A value to represent that the event is revealed- i.e. visible to the player.
        /// </summary>
        Revealed = 2,
    }
}
