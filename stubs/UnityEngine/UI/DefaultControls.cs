// Stand-in for UnityEngine.UI.DefaultControls: builds the control's GameObject; the resources (art) are not used.
namespace UnityEngine.UI
{
    public static class DefaultControls
    {
        public struct Resources
        {
        }

        public static GameObject CreateImage(Resources resources)
        {
            return new GameObject("Image", typeof(Image));
        }
    }
}
