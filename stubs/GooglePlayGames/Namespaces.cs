// Stand-in: namespaces of the Google Play Games plugin that src files import but use nothing from.
namespace GooglePlayGames.Native
{
    static class Anchor
    {
    }
}

namespace GooglePlayGames.OurUtils
{
    static class Anchor
    {
    }
}

namespace GooglePlayGames.BasicApi.Quests
{
    static class Anchor
    {
    }
}

namespace GooglePlayGames.BasicApi.Video
{
    static class Anchor
    {
    }
}
