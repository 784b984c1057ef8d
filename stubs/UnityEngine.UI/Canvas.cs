// Stand-in for Unity's UnityEngine.Canvas: the root of a UI tree. Nothing is laid out or drawn, so
// ForceUpdateCanvases has nothing to bring up to date.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }
}
