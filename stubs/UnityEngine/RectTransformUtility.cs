// Stand-in for Unity's UnityEngine.RectTransformUtility: screen/world/local conversions with plain
// arithmetic on stored positions (no rotation); without a camera, screen pixels are world units.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam != null ? cam.WorldToScreenPoint(worldPoint) : worldPoint;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
            Vector3 offset = world - rect.position, scale = rect.lossyScale;
            localPoint = new Vector2(scale.x != 0f ? offset.x / scale.x : 0f, scale.y != 0f ? offset.y / scale.y : 0f);
            return true;
        }
    }
}
