/// <summary>
/// A user on one social network. Two instances are equal when network and user id match, so it
/// can key per-friend dictionaries.
/// </summary>
public class SocialUserInformation
{
    public enum SocialNetworkIdentifier
    {
        Facebook,
        GooglePlay,
    }

    public SocialNetworkIdentifier Network { get; private set; }
    public string UserId { get; private set; }

    public SocialUserInformation(SocialNetworkIdentifier network, string userId)
    {
        Network = network;
        UserId = userId;
    }

    public override bool Equals(object obj)
    {
        SocialUserInformation other = obj as SocialUserInformation;
        return other != null && other.Network == Network && other.UserId == UserId;
    }

    public override int GetHashCode()
    {
        return ((int)Network * 397) ^ (UserId == null ? 0 : UserId.GetHashCode());
    }
}
