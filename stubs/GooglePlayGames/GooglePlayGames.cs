// Stand-in for the Google Play Games plugin types that the game's src/GooglePlayGames and src/Com fragments name.
// They are only named in declarations there (nothing signs in, so nothing is ever returned through them).
namespace GooglePlayGames
{
    public interface TokenClient
    {
    }

    public class PlayGamesUserProfile : UnityEngine.SocialPlatforms.IUserProfile
    {
        protected PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
        {
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
        Success = 0,
        SignInRequired = 4
    }

    public enum ResponseStatus
    {
        Success = 1,
        NotAuthorized = -3
    }

    public class PlayerStats
    {
    }

    public struct PlayGamesClientConfiguration
    {
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }

    public class TurnBasedMatch
    {
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class GoogleApiClient
    {
    }

    public class PendingResult<R>
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats
    {
    }

    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
