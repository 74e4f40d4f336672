using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// The player's privacy setting for showing the hand, as known from the server. Reload asks the
    /// server; its answer comes back through LoadWithSettings. Setting ShowHandIndex stores the
    /// value and sends it.
    /// </summary>
    public class PrivacySettings : SimpleSingleton<PrivacySettings>
    {
        /// <summary>
        /// Localization keys of the options, by index.
        /// </summary>
        private static readonly string[] ShowHandDescriptions =
        {
            "show_hand_to_all",
            "show_hand_to_friends",
            "show_hand_to_nobody"
        };

        private int _showHandIndex;

        public int ShowHandIndex
        {
            get { return _showHandIndex; }
            set
            {
                _showHandIndex = value;
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SetPrivacySettings(_showHandIndex);
            }
        }

        public void Reload()
        {
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetPrivacySettings();
        }

        public void LoadWithSettings(int showHandIndex)
        {
            _showHandIndex = showHandIndex;
        }

        /// <summary>
        /// Indexes outside the options wrap around.
        /// </summary>
        public string DescriptionByIndex(int index)
        {
            var count = ShowHandDescriptions.Length;
            return ShowHandDescriptions[((index % count) + count) % count];
        }
    }
}
