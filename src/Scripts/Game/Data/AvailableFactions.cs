using System.Collections.Generic;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// The factions the player has unlocked, compared without regard to case. The neutral faction
    /// belongs to everyone and is always unlocked.
    /// </summary>
    public class AvailableFactions : SimpleSingleton<AvailableFactions>
    {
        private const string NEUTRAL_FACTION = "neutral";

        private readonly HashSet<string> _unlockedFactions = new HashSet<string>();

        public bool IsUnlocked(string faction)
        {
            if (string.IsNullOrEmpty(faction))
            {
                return false;
            }
            string key = faction.ToLower();
            return key == NEUTRAL_FACTION || _unlockedFactions.Contains(key);
        }

        public void UnlockFaction(string faction)
        {
            if (string.IsNullOrEmpty(faction))
            {
                return;
            }
            _unlockedFactions.Add(faction.ToLower());
        }

        /// <summary>
        /// Replaces the whole set: factions missing from the list count as locked from then on.
        /// </summary>
        public void UpdateAvailableFactions(IEnumerable<string> factions)
        {
            _unlockedFactions.Clear();
            if (factions == null)
            {
                return;
            }
            foreach (string faction in factions)
            {
                UnlockFaction(faction);
            }
        }
    }
}
