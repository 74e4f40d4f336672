/*
 * Forwards Unity's per-frame Update and OnApplicationPause callbacks from this singleton component
 * to objects subscribed as IUpdatable or IPausable, so those objects need not be MonoBehaviours.
 * Each kind of receiver lives in its own HashSet, and the Subscribe and Unsubscribe overload is
 * chosen by the argument's interface type. An object implementing both interfaces has to be added
 * to each set by its own call. Receivers are called in HashSet order, which is unspecified.
 */
using System.Collections.Generic;
using Assets.Scripts.Log;

namespace Assets.Scripts.Engine.MonoBehaviourSimulation
{
    public class MonoBehaviourMessagesManager : UnitySingleton<MonoBehaviourMessagesManager>
    {
        private delegate void UpdateDelegate(float deltaTime);
        private delegate void PauseDelegate(bool pause);

        private HashSet<IUpdatable> _receivers = new HashSet<IUpdatable>();
        private HashSet<IPausable> _pauseReceivers = new HashSet<IPausable>();

        protected override void LateAwake()
        {
            base.LateAwake();
            DontDestroyAfterLogout();
        }

        public void Subscribe(IUpdatable receiver)
        {
            // A duplicate subscription only logs an error. HashSet.Add then does nothing, so the
            // receiver is still updated once per frame.
            if (_receivers.Contains(receiver))
            {
                ScLogger.E(receiver + " has been already subscribed!", ScLogger.ModuleType.Unknown);
            }

            _receivers.Add(receiver);
        }

        public void Unsubscribe(IUpdatable receiver)
        {
            // Removing a receiver that was never added only logs an error, since Remove on a
            // missing item does nothing.
            if (!_receivers.Contains(receiver))
            {
                ScLogger.E(receiver + " has not been subscribed!", ScLogger.ModuleType.Unknown);
            }

            _receivers.Remove(receiver);
        }

        public void Subscribe(IPausable receiver)
        {
            // Same rule as for IUpdatable: a duplicate is logged, and the set still holds it once.
            if (_pauseReceivers.Contains(receiver))
            {
                ScLogger.E(receiver + " has been already subscribed!", ScLogger.ModuleType.Unknown);
            }

            _pauseReceivers.Add(receiver);
        }

        public void Unsubscribe(IPausable receiver)
        {
            // A missing pause receiver is only logged; the Remove call is harmless.
            if (!_pauseReceivers.Contains(receiver))
            {
                ScLogger.E(receiver + " has not been subscribed!", ScLogger.ModuleType.Unknown);
            }

            _pauseReceivers.Remove(receiver);
        }

        private void Update()
        {
            // making a hard copy to be able to add, remove receivers while enumerating
            HashSet<IUpdatable> receiversCopy = new HashSet<IUpdatable>(_receivers);
            // Because the copy is taken first, a receiver unsubscribed by an earlier receiver in
            // this loop is still updated this frame, and one subscribed during the loop starts on
            // the next frame.
            foreach (IUpdatable receiver in receiversCopy)
            {
                // Every receiver gets the same Time.deltaTime, the seconds since the previous
                // frame.
                receiver.UpdateT(UnityEngine.Time.deltaTime);
            }
        }

        private void OnApplicationPause(bool pause)
        {
            // making a hard copy to be able to add, remove receivers while enumerating
            HashSet<IPausable> receiversCopy = new HashSet<IPausable>(_pauseReceivers);
            // The pause flag is passed through unchanged: true when the application pauses, false
            // when it resumes.
            foreach (IPausable receiver in receiversCopy)
            {
                receiver.OnApplicationPause(pause);
            }
        }
    }
}
