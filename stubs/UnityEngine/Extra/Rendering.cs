// Stand-in for UnityEngine's renderers (Renderer, SpriteRenderer, MeshRenderer, SkinnedMeshRenderer,
// LineRenderer, TrailRenderer), MeshFilter, TextMesh, GUIText and Light: they hold what the game
// writes and draw nothing. TextMesh.text keeps its text (the host prints it for `screen`).
namespace UnityEngine
{
    public abstract class Renderer : Component
    {
        bool _enabled = true;
        Material _material;

        /// <summary>Renderer has its own enabled flag (it is a Component, not a Behaviour).</summary>
        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        public Material sharedMaterial;

        /// <summary>As in Unity, reading material gives this renderer its own copy of the shared one.</summary>
        public Material material
        {
            get
            {
                if (_material == null || !ReferenceEquals(_material, sharedMaterial))
                {
                    _material = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    sharedMaterial = _material;
                }
                return _material;
            }
            set { _material = value; sharedMaterial = value; }
        }

        public int sortingOrder;
        public string sortingLayerName = "Default";

        /// <summary>Nothing is drawn; an enabled renderer on an active object counts as seen by a camera.</summary>
        public bool isVisible { get { return _enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = new Vector2(1f, 1f);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public float startWidth = 1f;
        public float endWidth = 1f;

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0) throw new System.ArgumentOutOfRangeException("index");
            if (index >= positions.Length) System.Array.Resize(ref positions, index + 1);
            positions[index] = position;
        }
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public float time = 5f;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
        public int fontSize;
        public float lineSpacing = 1f;
    }

    /// <summary>Legacy GUIText: keeps its text.</summary>
    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public class Light : Behaviour
    {
    }
}
