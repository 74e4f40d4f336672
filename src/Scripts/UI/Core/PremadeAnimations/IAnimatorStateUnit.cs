namespace Assets.Scripts.UI.Core.PremadeAnimations
{
    /// <summary>
    /// One part of a TheAnimator state: it records where its object stands when a transition to
    /// the state starts, moves it by the eased progress from 0 to 1, and settles it at the end.
    /// </summary>
    public interface IAnimatorStateUnit
    {
        void OnTransitionStarted();

        void ApplyProgress(float progress);

        void OnTransitionFinished();
    }
}
