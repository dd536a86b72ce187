using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// A delegate of functions that can receive notifications of an invitation to play.
    /// </summary>
    /// <param name='invitation'>
    /// Invitation.
    /// </param>
    public delegate void InvitationReceivedDelegate(Invitation invitation,
                                                    bool shouldAutoAccept);
}
