/*
 * Keeps a win streak and a fail streak that persist across sessions, stored as one JSON string in
 * CustomPlayerPrefs. The constructor restores both counters, and each increase resets the other
 * counter, bumps its own and writes both back at once, so a streak survives even if the app is
 * killed right after the call.
 */
using Assets.Scripts.Engine;

namespace Assets.Scripts.Analytics
{
    public class CrossSessionStatistics : SimpleSingleton<CrossSessionStatistics>
    {
        public CrossSessionStatistics()
        {
            // Load runs at construction, so the first access to Instance already holds the streaks
            // saved earlier.
            Load();
        }

        #region Data

        private const string CrossSessionStatisticKey = "cross_session_statistic";
        private const string WinsInRowKey = "wins_in_row";
        private const string FailsInRowKey = "fails_in_row";

        private int _winsInRow;
        private int _failsInRow;

        public int WinsInRow { get { return _winsInRow; } }
        public int FailsInRow { get { return _failsInRow; } }

        public void IncreaseWinCount()
        {
            // A win ends any fail streak; with fails 3 and wins 0 the call leaves fails 0 and wins
            // 1.
            _failsInRow = 0;
            _winsInRow++;
            Save();
        }

        public void IncreaseFailsCount()
        {
            // A fail ends any win streak in the same way; with wins 2 the call leaves wins 0 and
            // fails 1.
            _winsInRow = 0;
            _failsInRow++;
            Save();
        }

        private void ClearAllData()
        {
            _winsInRow = 0;
            _failsInRow = 0;
        }

        #endregion

        #region Imports/Export

        private void Save()
        {
            var json = new JSONObject();
            json.AddField(WinsInRowKey, _winsInRow);
            json.AddField(FailsInRowKey, _failsInRow);
            Serialization.CustomPlayerPrefs.SetString(CrossSessionStatisticKey, json.ToString());

            Serialization.CustomPlayerPrefs.Save();
        }

        private void Load()
        {
            // Zeroing first means a missing key or an empty string leaves both streaks at zero
            // rather than at earlier values.
            ClearAllData();
            var jsonString = Serialization.CustomPlayerPrefs.GetString(CrossSessionStatisticKey);
            if (string.IsNullOrEmpty(jsonString))
            {
                return;
            }

            var json = new JSONObject(jsonString);

            // The delegate handed to GetField writes zero into the counter if GetField invokes it.
            json.GetField(ref _winsInRow, WinsInRowKey, delegate { _winsInRow = 0; });
            json.GetField(ref _failsInRow, FailsInRowKey, delegate { _failsInRow = 0; });
        }

        #endregion
    }
}
