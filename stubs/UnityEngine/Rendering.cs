// Stand-in for the Unity engine's rendering parts and assets as plain state: renderers, Sprite, Mesh, Camera, Animator, Gizmos, TextAsset, CanvasGroup.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public int[] triangles { get; set; } = new int[0];

        public Color32[] colors32 { get; set; } = new Color32[0];

        public void RecalculateNormals()
        {
        }

        public void MarkDynamic()
        {
        }
    }

    public sealed class Camera : Behaviour
    {
        static Camera s_Main;

        // The first enabled camera tagged MainCamera on an active object, else the first camera created.
        public static Camera main
        {
            get
            {
                if (s_Main != null && s_Main.enabled && s_Main.gameObject.activeInHierarchy && s_Main.CompareTag("MainCamera"))
                {
                    return s_Main;
                }
                Camera[] cameras = Host.Objects.SelectMany(go => go.m_Components.OfType<Camera>()).ToArray();
                // Falling back to any camera, even a disabled or untagged one, differs from Unity,
                // whose Camera.main gives null when no enabled camera tagged MainCamera exists.
                s_Main = cameras.FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"))
                    ?? cameras.FirstOrDefault();
                return s_Main;
            }
        }

        internal static void ResetMain()
        {
            s_Main = null;
        }

        public float orthographicSize { get; set; } = 5f;

        /// <summary>
        /// Read-only here and always the screen's ratio, whereas Unity's Camera.aspect can also be
        /// set.
        /// </summary>
        public float aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

    }

    public sealed class Animator : Behaviour
    {
        // The state last asked for through Play.
        public string CurrentState { get; private set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            CurrentState = stateName;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }

        public override string ToString()
        {
            return text;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }
}
