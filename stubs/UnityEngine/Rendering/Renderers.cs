// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer, SpriteRenderer and MeshFilter: what would be drawn.

// Reading Renderer.material (or MeshFilter.mesh) gives the component its own copy of the shared one first.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material[] _sharedMaterials = new Material[0];

        // The instance id of the renderer whose own copies _sharedMaterials hold (a clone keeps the id of the original).
        private int _instancedFor;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set
            {
                if (_sharedMaterials.Length == 0)
                {
                    _sharedMaterials = new Material[1];
                }
                _sharedMaterials[0] = value;
                _instancedFor = 0;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_sharedMaterials.Clone(); }
            set
            {
                _sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
                _instancedFor = 0;
            }
        }

        /// <summary>This renderer's own material: on first read, a copy of the shared one (a blank one if none).</summary>
        public Material material
        {
            get
            {
                Instance();
                return _sharedMaterials[0];
            }
            set
            {
                sharedMaterial = value;
                _instancedFor = GetInstanceID();
            }
        }

        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])_sharedMaterials.Clone();
            }
            set
            {
                sharedMaterials = value;
                _instancedFor = GetInstanceID();
            }
        }

        private void Instance()
        {
            if (_sharedMaterials.Length == 0)
            {
                _sharedMaterials = new Material[] { new Material(Shader.Find("Standard")) };
                _sharedMaterials[0].name = "Default-Material";
            }
            if (_instancedFor == GetInstanceID())
            {
                return;
            }
            for (int i = 0; i < _sharedMaterials.Length; i++)
            {
                Material source = _sharedMaterials[i];
                Material copy = source == null ? new Material(Shader.Find("Standard")) : new Material(source);
                copy.name = (source == null ? "Default-Material" : source.name) + " (Instance)";
                _sharedMaterials[i] = copy;
            }
            _instancedFor = GetInstanceID();
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

    }

    public sealed class MeshFilter : Component
    {
        private Mesh _sharedMesh;
        private int _instancedFor;

        public Mesh sharedMesh
        {
            get { return _sharedMesh; }
            set
            {
                _sharedMesh = value;
                _instancedFor = 0;
            }
        }

        /// <summary>This filter's own mesh: on first read, a copy of the shared one (an empty one if none).</summary>
        public Mesh mesh
        {
            get
            {
                if (_sharedMesh == null)
                {
                    _sharedMesh = new Mesh();
                    _instancedFor = GetInstanceID();
                }
                else if (_instancedFor != GetInstanceID())
                {
                    _sharedMesh = _sharedMesh.Copy();
                    _instancedFor = GetInstanceID();
                }
                return _sharedMesh;
            }
            set
            {
                _sharedMesh = value;
                _instancedFor = GetInstanceID();
            }
        }
    }
}
