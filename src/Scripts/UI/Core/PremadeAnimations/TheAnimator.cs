using System.Collections.Generic;
using Holoville.HOTween;

namespace Assets.Scripts.UI.Core.PremadeAnimations
{
    /// <summary>
    /// Moves a group of UI objects between premade states, given by index. A transition starts
    /// from wherever the objects are, so a new one may interrupt the running one; a zero duration
    /// jumps to the state at once.
    /// </summary>
    public class TheAnimator
    {
        private readonly List<IAnimatorStateUnit> _states;
        private Tweener _tweener;
        private IAnimatorStateUnit _targetState;
        private float _progress;

        public TheAnimator(List<IAnimatorStateUnit> states)
        {
            _states = states;
        }

        /// <summary>
        /// The state of the last transition started, 0 before any.
        /// </summary>
        public int CurrentState { get; private set; }

        public bool IsAnimating
        {
            get { return _tweener != null; }
        }

        public void TransiteToNextState(int state, float duration)
        {
            TransiteToNextState(state, duration, EaseType.Linear);
        }

        public void TransiteToNextState(int state, float duration, EaseType easeType)
        {
            StopTransition();

            CurrentState = state;
            _targetState = _states[state];
            _targetState.OnTransitionStarted();

            if (duration <= 0f)
            {
                Progress = 1f;
                FinishTransition();
                return;
            }

            _progress = 0f;
            _tweener = HOTween.To(this, duration, new TweenParms().Prop("Progress", 1f).Ease(easeType).OnComplete(FinishTransition));
        }

        /// <summary>
        /// Tweened from 0 to 1; each value is passed on to the target state.
        /// </summary>
        private float Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                if (_targetState != null)
                {
                    _targetState.ApplyProgress(value);
                }
            }
        }

        private void StopTransition()
        {
            if (_tweener != null)
            {
                _tweener.Kill();
                _tweener = null;
            }
        }

        private void FinishTransition()
        {
            _tweener = null;
            if (_targetState != null)
            {
                _targetState.OnTransitionFinished();
            }
        }
    }
}
