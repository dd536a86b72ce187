using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// A delegate of functions that can receive notification that a turn
    /// based match has changed or received a new turn.  The match associated
    /// with the notificaiton will be passed in.  
    /// </summary>
    /// <param name='match'>The turn based match instigating the delegate.</param>
    /// <param name='shouldAutoLaunch'>If set to <c>true</c> should auto launch.</param>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
