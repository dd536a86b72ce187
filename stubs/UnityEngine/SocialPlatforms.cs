// Stand-in for UnityEngine.SocialPlatforms: the profile interface the Google Play Games profile implements.
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
    }
}
