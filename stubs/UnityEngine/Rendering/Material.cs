// Stand-in for Unity's UnityEngine.Material: per-property colors, floats, textures, offsets and scales stored by name.
using System.Collections.Generic;

// HasProperty is true for a property set on the material and for the ones the game's shaders all have (_Color,
// _MainTex, _TintColor); an unset _Color reads white, an unset _TintColor reads half grey (the particle shaders' default).
namespace UnityEngine
{
    public class Material : Object
    {
        private static readonly string[] CommonProperties = { "_Color", "_MainTex", "_TintColor" };

        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();

        // Instantiate copies a material member by member, so a clone shares the dictionaries until it first writes.
        private Material _owner;

        /// <summary>
        /// Unity's Material has no public parameterless constructor; this one builds a material on
        /// the shader that Shader.Find gives for "Standard".
        /// </summary>
        public Material() : this(Shader.Find("Standard"))
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            _owner = this;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            _textures = new Dictionary<string, Texture>(source._textures);
            _offsets = new Dictionary<string, Vector2>(source._offsets);
            _scales = new Dictionary<string, Vector2>(source._scales);
            _owner = this;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        private void Own()
        {
            if (ReferenceEquals(_owner, this))
            {
                return;
            }
            _colors = new Dictionary<string, Color>(_colors);
            _floats = new Dictionary<string, float>(_floats);
            _textures = new Dictionary<string, Texture>(_textures);
            _offsets = new Dictionary<string, Vector2>(_offsets);
            _scales = new Dictionary<string, Vector2>(_scales);
            _owner = this;
        }

        public bool HasProperty(string propertyName)
        {
            return System.Array.IndexOf(CommonProperties, propertyName) >= 0 || _colors.ContainsKey(propertyName)
                || _floats.ContainsKey(propertyName) || _textures.ContainsKey(propertyName) || _offsets.ContainsKey(propertyName)
                || _scales.ContainsKey(propertyName);
        }

        public void SetColor(string propertyName, Color value)
        {
            Own();
            _colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            Color value;
            if (_colors.TryGetValue(propertyName, out value))
            {
                return value;
            }
            if (propertyName == "_Color")
            {
                return Color.white;
            }
            return propertyName == "_TintColor" ? new Color(0.5f, 0.5f, 0.5f, 0.5f) : Color.clear;
        }

        public void SetFloat(string propertyName, float value)
        {
            Own();
            _floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            float value;
            // Any unset float reads 0 here, while Unity returns the default value the material's
            // shader declares for that property.
            return _floats.TryGetValue(propertyName, out value) ? value : 0f;
        }

        public void SetTexture(string propertyName, Texture value)
        {
            Own();
            _textures[propertyName] = value;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture value;
            return _textures.TryGetValue(propertyName, out value) ? value : null;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            Own();
            _offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 value;
            return _offsets.TryGetValue(propertyName, out value) ? value : Vector2.zero;
        }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            Own();
            _scales[propertyName] = scale;
        }

        public Vector2 GetTextureScale(string propertyName)
        {
            Vector2 value;
            return _scales.TryGetValue(propertyName, out value) ? value : Vector2.one;
        }

        /// <summary>Sets each color either material has, and each float both have, to the blend of the two at t.</summary>
        public void Lerp(Material start, Material end, float t)
        {
            Own();
            HashSet<string> colors = new HashSet<string>(start._colors.Keys);
            colors.UnionWith(end._colors.Keys);
            foreach (string property in colors)
            {
                _colors[property] = Color.Lerp(start.GetColor(property), end.GetColor(property), t);
            }
            foreach (KeyValuePair<string, float> pair in start._floats)
            {
                if (end._floats.ContainsKey(pair.Key))
                {
                    _floats[pair.Key] = Mathf.Lerp(pair.Value, end._floats[pair.Key], t);
                }
            }
        }
    }
}
