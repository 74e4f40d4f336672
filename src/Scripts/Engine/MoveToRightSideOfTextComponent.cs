/*
 * Each frame, sets this element's anchored x to the smaller of the Text's preferred width and its
 * sizeDelta.x, plus Offset, keeping y. Example: preferred 150, sizeDelta.x 120, Offset 20 gives x
 * = 140.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine
{
    public class MoveToRightSideOfTextComponent : MonoBehaviour
    {
        public Text Text;
        public float Offset = 20;

        private RectTransform _rectTransform;
        private RectTransform _textRectTransform;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _textRectTransform = Text.GetComponent<RectTransform>();
        }

        private void Update()
        {
            _rectTransform.anchoredPosition = 
                new Vector2(Mathf.Min(_textRectTransform.sizeDelta.x, Text.preferredWidth) + Offset, _rectTransform.anchoredPosition.y);
        }
    }
}
