using UnityEngine;

namespace Assets.Scripts.UI.Core.PremadeAnimations
{
    /// <summary>
    /// A RectTransform with the position, size and scale it had when the unit was made; animator
    /// states move it relative to these.
    /// </summary>
    public class RectTransformUnit
    {
        public RectTransformUnit(RectTransform rectTransform)
        {
            RectTransform = rectTransform;
            Pos = rectTransform.anchoredPosition;
            Size = rectTransform.sizeDelta;
            Scale = rectTransform.localScale;
        }

        public RectTransform RectTransform { get; private set; }

        public Vector2 Pos { get; private set; }

        public Vector2 Size { get; private set; }

        public Vector3 Scale { get; private set; }
    }
}
