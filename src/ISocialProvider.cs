/*
 * Contract for one social network backend: initialize, log in and out, fetch friends, look up
 * entries by user information, and notify listeners when authentication is done.
 */
using System.Collections.Generic;

/// <summary>
/// Handlers receive the provider that raised the event, so one handler can serve several providers.
/// </summary>
public delegate void UserAuthenticationDone( ISocialProvider provider );

public interface ISocialProvider {
    event UserAuthenticationDone UserAuthenticationListeners;

    void Initialize();

    void DoLogin();
    void DoLogout();
    bool IsLoggedIn();

    void DoBindOverride();

    bool AreFriendsFetched();
    void FetchFriends();

    ISocialEntry GetEntry( SocialUserInformation uId );
    ISocialEntry GetMe();

    IEnumerable<ISocialEntry> GetAllEntries();

    bool DoesEntryExist( SocialUserInformation uId );

    bool IsSupported();

    SocialUserInformation.SocialNetworkIdentifier GetSocialNetworkIdentifier();
}
