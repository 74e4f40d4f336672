// Stand-in for Unity's UnityEngine.UI.Image: holds the sprite, how it is filled and the fill amount; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        private float _fillAmount = 1f;

        protected Image()
        {
        }

        public Sprite sprite { get; set; }

        public Type type { get; set; }

        /// <summary>Clamped to 0..1.</summary>
        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }
}
