/*
 * Registry of the tutorial scenarios keyed by id, plus a persisted count of how many more times
 * each scenario may be postponed. The constructor registers the built-in scenarios, seeds the
 * default counts and then replaces them with any saved ones. PostponeScenario decrements a count
 * and writes all counts back to CustomPlayerPrefs as JSON.
 */
namespace Assets.Scripts.Game.Tutorial
{
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game.Tutorial.Scenarios;
    using Assets.Scripts.Serialization;
    using System.Collections.Generic;

    public class TutorialScenarios : SimpleSingleton<TutorialScenarios>
    {
        private const string SkipTutorialCountsStorage = "skip_tutorials_count";
        private const string TutorialIdKey = "tutorial_id";
        private const string TutorialCountKey = "tutorial_count";
        
        private Dictionary<string, TutorialScenario> _scenarios = new Dictionary<string, TutorialScenario>();

        private Dictionary<string, int> _skipCounts = new Dictionary<string, int>();

        public TutorialScenarios()
        {
            // With the skip-tutorial preference set, nothing is registered or loaded, so every
            // lookup returns null and every postpone count reads 0.
            if (UnitySingleton<Assets.Plugins.PrefsManager>.Instance.SkipTutorial)
            {
                return;
            }
            AddScenario(Tutorial1Scenario.GetScenario());
            AddScenario(Tutorial2Scenario.GetScenario());
            AddScenario(Tutorial4Scenario.GetScenario());
            AddScenario(Tutorial5Scenario.GetScenario());
            // tutorial_5 starts with two postpones; Load below overwrites this whenever saved
            // counts exist.
            _skipCounts = new Dictionary<string, int> { { "tutorial_5", 2 } };
            Load();
        }

        private void AddScenario(TutorialScenario scenario)
        {
            // Uses indexer assignment, so a later scenario with the same id replaces the earlier
            // one.
            _scenarios[scenario.Id] = scenario;
        }

        public TutorialScenario ScenarioForKey(string key)
        {
            if (_scenarios.ContainsKey(key))
            {
                return _scenarios[key];
            }
            return null;
        }

        /// <summary>
        /// Returns the first candidate, in list order, that has a registered scenario, or null if
        /// none does.
        /// </summary>
        public TutorialScenario FirstPresentedScenario(List<string> candidates)
        {
            foreach (var candidate in candidates)
            {
                var scenario = ScenarioForKey(candidate);
                if (scenario != null)
                {
                    return scenario;
                }
            }
            return null;
        }

        public int GetCurrentPostponeCountForScenario(string id)
        {
            if (_skipCounts.ContainsKey(id))
            {
                return _skipCounts[id];
            }
            return 0;
        }

        /// <summary>
        /// Counts stop at 0 and unknown ids are not added, yet the counts are saved on every call.
        /// Example: tutorial_5 at 2 becomes 1, then 0, then stays 0.
        /// </summary>
        public void PostponeScenario(string id)
        {
            if (_skipCounts.ContainsKey(id) && _skipCounts[id] > 0)
            {
                _skipCounts[id]--;
            }
            Save();
        }

        /// <summary>
        /// Writes a JSON array with one object per entry, holding tutorial_id and tutorial_count
        /// fields, then flushes the prefs.
        /// </summary>
        private void Save()
        {
            var jsonKeys = new JSONObject();
            foreach (var p in _skipCounts)
            {
                var jsonObject = new JSONObject();
                jsonObject.AddField(TutorialIdKey, p.Key);
                jsonObject.AddField(TutorialCountKey, p.Value);
                jsonKeys.Add(jsonObject);
            }
            CustomPlayerPrefs.SetString(SkipTutorialCountsStorage, jsonKeys.ToString());
            CustomPlayerPrefs.Save();
        }

        private void Load()
        {
            var jsonString = CustomPlayerPrefs.GetString(SkipTutorialCountsStorage);
            if (string.IsNullOrEmpty(jsonString))
            {
                return;
            }
            // Cleared before parsing, so saved data that is not an array leaves no counts at all,
            // defaults included.
            _skipCounts.Clear();
            var jsonKeys = new JSONObject(jsonString);
            if (jsonKeys.IsArray)
            {
                for (int i = 0; i < jsonKeys.Count; i++)
                {
                    var obj = jsonKeys[i];
                    var trigger = obj.GetField(TutorialIdKey).str;
                    // The number field is cast to int, dropping any fraction; a repeated id in the
                    // saved array makes Dictionary.Add throw.
                    var count = (int)obj.GetField(TutorialCountKey).n;
                    _skipCounts.Add(trigger, count);
                }
            }
        }
    }
}
