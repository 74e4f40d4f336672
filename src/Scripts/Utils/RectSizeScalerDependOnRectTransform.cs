/*
 * Resizes this RectTransform to fit inside the target rect while keeping its aspect ratio, and
 * recomputes only when the target's size changes.
 */
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public class RectSizeScalerDependOnRectTransform : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _rect;

        private RectTransform _transform;

        private float _prevWidth;
        private float _prevHeight;

        private void Awake()
        {
            _transform = GetComponent<RectTransform>();
        }

        public void SetRect(RectTransform rect)
        {
            _rect = rect;
        }

        public Vector2 CurrentSize
        {
            get { return new Vector2(_transform.rect.width, _transform.rect.height); }
        }

        private void Update()
        {
            if (_rect == null)
            {
                return;
            }
            float width = _rect.rect.width;
            float height = _rect.rect.height;

            if (width != _prevWidth || height != _prevHeight)
            {
                // The smaller of the two ratios is used so that both sides fit. Example: a 200 by
                // 100 rect with a 100 by 100 target gives min(0.5, 1) = 0.5, for a new size of 100
                // by 50.
                float scale = Mathf.Min(width / _transform.rect.width, height / _transform.rect.height);
                _transform.sizeDelta = new Vector2(_transform.rect.width * scale, _transform.rect.height * scale);
                _prevWidth = width;
                _prevHeight = height;
            }
        }
    }
}
