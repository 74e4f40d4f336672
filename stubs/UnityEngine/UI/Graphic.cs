// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic: color, material and raycast flag; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;
        private bool _raycastTarget = true;
        private Material _material;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return _raycastTarget; }
            set { _raycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        /// <summary>The material set on the graphic; unset, a blank UI material.</summary>
        public virtual Material material
        {
            get
            {
                if (_material == null)
                {
                    // Unity gives every graphic without a material the one shared default canvas
                    // material; this stub makes a separate material for each graphic.
                    _material = new Material(Shader.Find("UI/Default"));
                    _material.name = "Default UI Material";
                }
                return _material;
            }
            set { _material = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
