/*
 * Scales this object uniformly so its local scale fits the target rect's size, and recomputes only
 * when that size changes.
 */
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public class ObjectScalerDependOnRectTransform: MonoBehaviour
    {
        [SerializeField]
        private RectTransform _rect;

        private Transform _transform;

        private float _prevWidth;
        private float _prevHeight;

        private void Awake()
        {
            _transform = transform;
        }

        public void SetRect(RectTransform rect)
        {
            _rect = rect;
        }

        public Vector2 CurrentSize
        {
            get { return new Vector2(_transform.localScale.x, _transform.localScale.y); }
        }

        private void Update()
        {
            if (_rect == null)
            {
                return;
            }
            float width =  _rect.rect.width;
            float height =_rect.rect.height;

            // The smaller axis ratio sets the factor. Example: a scale of (2, 1) with a 100 by 40
            // rect gives min(50, 40) = 40, for a new scale of (80, 40). The previous size starts
            // at zero, so the first non-zero size triggers this.
            if (width != _prevWidth || height != _prevHeight)
            {
                float scale = Mathf.Min(width / transform.localScale.x, height / transform.localScale.y);
                transform.localScale = new Vector3(transform.localScale.x * scale, transform.localScale.y * scale,1);
                _prevWidth = width;
                _prevHeight = height;
            }
        }
    }
}
