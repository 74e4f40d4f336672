using UnityEngine;

namespace Assets.Scripts.UI.Core.PremadeAnimations
{
    /// <summary>
    /// Sets a game object active or inactive while the transition runs and again when it ends,
    /// e.g. visible while sliding away and hidden once there.
    /// </summary>
    public class GameObjectAnimatorStateUnit : IAnimatorStateUnit
    {
        private readonly GameObject _gameObject;
        private readonly bool _activeDuringTransition;
        private readonly bool _activeAtEnd;

        public GameObjectAnimatorStateUnit(GameObject gameObject, bool activeDuringTransition, bool activeAtEnd)
        {
            _gameObject = gameObject;
            _activeDuringTransition = activeDuringTransition;
            _activeAtEnd = activeAtEnd;
        }

        public void OnTransitionStarted()
        {
            _gameObject.SetActive(_activeDuringTransition);
        }

        public void ApplyProgress(float progress)
        {
        }

        public void OnTransitionFinished()
        {
            _gameObject.SetActive(_activeAtEnd);
        }
    }
}
