/*
 * Animates a RectTransform's size and anchored position toward targets fixed when the unit is
 * built. A transition starts from wherever the RectTransform stands at that moment, moves by the
 * progress passed in, and ends exactly on the targets.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Core.PremadeAnimations
{
    /// <summary>
    /// Moves and resizes a RectTransform: its size becomes the original size plus addSize, and its
    /// position the original position plus offset (relative) or offset itself.
    /// </summary>
    public class TransformAnimatorStateUnit : IAnimatorStateUnit
    {
        private readonly RectTransformUnit _unit;
        private readonly Vector2 _targetSize;
        private readonly Vector2 _targetPosition;
        private Vector2 _startSize;
        private Vector2 _startPosition;

        public TransformAnimatorStateUnit(RectTransformUnit unit, Vector2 addSize, Vector2 offset, bool relative)
        {
            _unit = unit;
            _targetSize = unit.Size + addSize;
            // Uses the position recorded in the unit, not the current one: with a recorded
            // position of (10,0) and an offset of (5,5), the target is (15,5) when relative and
            // (5,5) otherwise.
            _targetPosition = relative ? unit.Pos + offset : offset;
        }

        public void OnTransitionStarted()
        {
            // Read at each start, so an interrupted transition continues from where the object
            // stopped instead of jumping.
            _startSize = _unit.RectTransform.sizeDelta;
            _startPosition = _unit.RectTransform.anchoredPosition;
        }

        public void ApplyProgress(float progress)
        {
            _unit.RectTransform.sizeDelta = _startSize + (_targetSize - _startSize) * progress;
            _unit.RectTransform.anchoredPosition = _startPosition + (_targetPosition - _startPosition) * progress;
        }

        public void OnTransitionFinished()
        {
            // Setting the targets exactly leaves no gap if the last progress value fell short of
            // 1.
            _unit.RectTransform.sizeDelta = _targetSize;
            _unit.RectTransform.anchoredPosition = _targetPosition;
        }
    }
}
