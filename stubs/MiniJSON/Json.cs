// Stand-in for MiniJSON (GeminiMiniJSON, Facebook.MiniJSON): the game imports both namespaces and calls nothing in them.
namespace GeminiMiniJSON
{
    public static class Json
    {
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
    }
}
