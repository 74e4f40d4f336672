/*
 * Implements a scale unit: the scale at transition start is blended toward a fixed target by
 * progress and set exactly at the end.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Core.PremadeAnimations
{
    /// <summary>
    /// Scales a RectTransform to the given x and y scale; z keeps its original value.
    /// </summary>
    public class TransformScaleAnimatorStateUnit : IAnimatorStateUnit
    {
        private readonly RectTransformUnit _unit;
        private readonly Vector3 _targetScale;
        private Vector3 _startScale;

        public TransformScaleAnimatorStateUnit(RectTransformUnit unit, Vector2 scale)
        {
            _unit = unit;
            // z comes from the scale recorded in the unit; for example, unit scale (1, 1, 1) and
            // scale (2, 0.5) give a target of (2, 0.5, 1).
            _targetScale = new Vector3(scale.x, scale.y, unit.Scale.z);
        }

        public void OnTransitionStarted()
        {
            _startScale = _unit.RectTransform.localScale;
        }

        public void ApplyProgress(float progress)
        {
            _unit.RectTransform.localScale = Vector3.LerpUnclamped(_startScale, _targetScale, progress);
        }

        public void OnTransitionFinished()
        {
            _unit.RectTransform.localScale = _targetScale;
        }
    }
}
