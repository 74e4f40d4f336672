using System;

namespace Assets.Scripts.UI.Core.PremadeAnimations
{
    /// <summary>
    /// Runs one callback when a transition to the state starts and another when it ends.
    /// </summary>
    public class CallbacksAnimatorStateUnit : IAnimatorStateUnit
    {
        private readonly Action _onStarted;
        private readonly Action _onFinished;

        public CallbacksAnimatorStateUnit(Action onStarted, Action onFinished)
        {
            _onStarted = onStarted;
            _onFinished = onFinished;
        }

        public void OnTransitionStarted()
        {
            if (_onStarted != null)
            {
                _onStarted();
            }
        }

        public void ApplyProgress(float progress)
        {
        }

        public void OnTransitionFinished()
        {
            if (_onFinished != null)
            {
                _onFinished();
            }
        }
    }
}
