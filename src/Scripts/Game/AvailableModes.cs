using System.Collections.Generic;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Game modes the player has unlocked ("raid", "rating"...) and, for each mode, the counter the
    /// server keeps toward unlocking it.
    /// </summary>
    public class AvailableModes : SimpleSingleton<AvailableModes>
    {
        private readonly List<string> _unlockedModes = new List<string>();
        private readonly Dictionary<string, int> _counters = new Dictionary<string, int>();

        protected AvailableModes()
        {
        }

        public bool IsUnlocked(string mode)
        {
            return _unlockedModes.Contains(mode);
        }

        public int GetCounterForMode(string mode)
        {
            int counter;
            return mode != null && _counters.TryGetValue(mode, out counter) ? counter : 0;
        }

        /// <summary>
        /// Replaces the whole list of unlocked modes.
        /// </summary>
        public void UpdateAvailableModes(List<string> modes)
        {
            _unlockedModes.Clear();
            UnlockModes(modes);
        }

        public void UpdateCounters(Dictionary<string, int> counters)
        {
            foreach (KeyValuePair<string, int> counter in counters)
            {
                _counters[counter.Key] = counter.Value;
            }
        }

        public void UnlockModes(List<string> modes)
        {
            foreach (string mode in modes)
            {
                if (!_unlockedModes.Contains(mode))
                {
                    _unlockedModes.Add(mode);
                }
            }
        }
    }
}
