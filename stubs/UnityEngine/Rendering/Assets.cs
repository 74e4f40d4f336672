// Stand-in for Unity's UnityEngine.Texture, Texture2D, Sprite, Mesh, Font and Shader: blank named assets holding values.
using System.Collections.Generic;

// Resources.Load makes them as placeholders.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>A sprite: a rectangle of a texture (blank placeholders have neither).</summary>
    public sealed class Sprite : Object
    {
        public Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = pivot;
            sprite.name = texture == null ? "" : texture.name;
            return sprite;
        }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];

        public Mesh()
        {
        }

        /// <summary>Reading returns a copy and writing stores a copy, as in Unity.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public int vertexCount
        {
            get { return _vertices.Length; }
        }

        internal Mesh Copy()
        {
            Mesh copy = new Mesh();
            copy.name = name + " Instance";
            copy._vertices = (Vector3[])_vertices.Clone();
            return copy;
        }
    }

    public sealed class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }

    /// <summary>A shader, known by name; every name is found.</summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Known = new Dictionary<string, Shader>();

        public Shader()
        {
        }

        public static Shader Find(string name)
        {
            Shader shader;
            if (!Known.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                Known[name] = shader;
            }
            return shader;
        }
    }
}
