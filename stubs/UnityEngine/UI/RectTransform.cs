// Stand-in for UnityEngine.RectTransform and RectTransformUtility (Unity engine, not available here): a UI transform and a plain screen-to-local mapping.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public RectTransform() { }
    }

    public static class RectTransformUtility
    {
        // Local point = screen point minus the rect's world position (x, y); the camera is not used. False without a rect.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            if (rect == null) { localPoint = screenPoint; return false; }
            Vector3 p = rect.position;
            localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
            return true;
        }
    }
}
