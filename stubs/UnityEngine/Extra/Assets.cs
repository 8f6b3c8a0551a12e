// Stand-in for UnityEngine's asset types Sprite, Texture, Texture2D, Material, Shader, Mesh, Font and
// AudioClip: they hold the values the game writes and draw nothing. Each has a public parameterless
// constructor so the prefab loader can make a blank placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public class Shader : Object
    {
        public Shader() { }

        /// <summary>Any name is found: a blank shader carrying that name.</summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material() { }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            shader = source.shader;
            color = source.color;
            foreach (var kv in source.values) values[kv.Key] = kv.Value;
        }

        public Shader shader;
        public Color color = Color.white;

        public void SetColor(string name, Color value)
        {
            if (name == "_Color") color = value;
            values[name] = value;
        }

        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetTextureScale(string name, Vector2 value) { values[name + "_ST.scale"] = value; }
        public void SetTextureOffset(string name, Vector2 value) { values[name + "_ST.offset"] = value; }
    }

    public class Mesh : Object
    {
        public Mesh() { }

        readonly List<Color32> colors = new List<Color32>();

        public void SetColors(List<Color32> inColors)
        {
            colors.Clear();
            if (inColors != null) colors.AddRange(inColors);
        }

        public void GetColors(List<Color32> colors)
        {
            colors.Clear();
            colors.AddRange(this.colors);
        }
    }

    public class Font : Object
    {
        public Font() { }
    }

    public class AudioClip : Object
    {
        public AudioClip() { }

        /// <summary>Length in seconds (blank clips have 0).</summary>
        public float length;
    }
}
