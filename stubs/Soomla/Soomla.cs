// Stand-in for the Soomla store plugin: src imports Soomla.Store but uses nothing from it (billing is the Unity IAP stand-in).
namespace Soomla.Store
{
    static class Anchor
    {
    }
}
