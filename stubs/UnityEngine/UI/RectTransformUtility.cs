// Stand-in for Unity's RectTransformUtility: hit test of a screen point against a RectTransform's rect.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector2 size = rect.sizeDelta;
            if (size.x == 0f && size.y == 0f)
            {
                return screenPoint.x >= 0f && screenPoint.y >= 0f && screenPoint.x <= Screen.width && screenPoint.y <= Screen.height;
            }
            Vector3 centre = rect.position;
            return Mathf.Abs(screenPoint.x - centre.x) <= size.x / 2f && Mathf.Abs(screenPoint.y - centre.y) <= size.y / 2f;
        }
    }
}
