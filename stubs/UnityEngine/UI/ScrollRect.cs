// Stand-in for Unity UI's ScrollRect and CanvasScaler: scroll position and reference resolution as plain state.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; } = 1f;
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(1080, 1920);
    }
}
