/*
 * Implements a fade unit: the alpha at transition start is blended toward a fixed target by
 * progress and set exactly at the end.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Core.PremadeAnimations
{
    /// <summary>
    /// Fades a canvas group to the given alpha.
    /// </summary>
    public class CanvasGroupAnimatorStateUnit : IAnimatorStateUnit
    {
        private readonly CanvasGroup _canvasGroup;
        private readonly float _targetAlpha;
        private float _startAlpha;

        public CanvasGroupAnimatorStateUnit(CanvasGroup canvasGroup, float alpha)
        {
            _canvasGroup = canvasGroup;
            _targetAlpha = alpha;
        }

        public void OnTransitionStarted()
        {
            _startAlpha = _canvasGroup.alpha;
        }

        public void ApplyProgress(float progress)
        {
            // Example: start 0.2, target 1 and progress 0.5 give 0.6; the blend is unclamped, so
            // eased progress outside 0 to 1 passes the ends.
            _canvasGroup.alpha = Mathf.LerpUnclamped(_startAlpha, _targetAlpha, progress);
        }

        public void OnTransitionFinished()
        {
            _canvasGroup.alpha = _targetAlpha;
        }
    }
}
