/*
 * Groups several state units into one that forwards every start, progress and finish call to each
 * of them.
 */
namespace Assets.Scripts.UI.Core.PremadeAnimations
{
    /// <summary>
    /// Several units animated together as one state, in the given order.
    /// </summary>
    public class CompositeAnimatorStateUnit : IAnimatorStateUnit
    {
        private readonly IAnimatorStateUnit[] _units;

        public CompositeAnimatorStateUnit(IAnimatorStateUnit[] units)
        {
            _units = units;
        }

        public void OnTransitionStarted()
        {
            // Calls go in array order, so when two units set the same property, the later unit's
            // value is the one that remains.
            foreach (var unit in _units)
            {
                unit.OnTransitionStarted();
            }
        }

        public void ApplyProgress(float progress)
        {
            foreach (var unit in _units)
            {
                unit.ApplyProgress(progress);
            }
        }

        public void OnTransitionFinished()
        {
            foreach (var unit in _units)
            {
                unit.OnTransitionFinished();
            }
        }
    }
}
