namespace GooglePlayGames.BasicApi.Multiplayer
{
    using GooglePlayGames.Native.PInvoke;

    /// <summary>
    /// Representation of a player on this device.
    /// </summary>
    public class Player : PlayGamesUserProfile
    {
        /// <summary>
        /// Internal, so only this assembly creates players; all three values pass straight to the
        /// base profile.
        /// </summary>
        internal Player(string displayName, string playerId, string avatarUrl)
            : base(displayName, playerId, avatarUrl)
        {
        }

    }
}
