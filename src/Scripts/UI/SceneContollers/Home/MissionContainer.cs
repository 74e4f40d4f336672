using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.DailyQuests;
using Assets.Scripts.Missions;
using Assets.Scripts.UI.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Home
{
    /// <summary>
    /// The daily missions block of the home screen: one line per active daily quest with its
    /// progress and reward, a row (copied from the row template) per active quest, the number of
    /// finished quests, and a placeholder object while there is no active quest. It follows the
    /// latest quests list every frame (a later out.dailyquests makes a new one).
    /// </summary>
    public class MissionContainer : MonoBehaviour
    {
        [SerializeField]
        private Text _missionsText;

        [SerializeField]
        private Text _finishedMissionsText;

        [SerializeField]
        private GameObject _noMissionsObject;

        [SerializeField]
        private MissionItem _missionItem;

        private readonly List<MissionItem> _missionItems = new List<MissionItem>();

        private AllQuests _quests;
        private AllQuests _dailyQuests;

        public void Init(IUserActionsBinder userActionsBinder, AllQuests quests, AllQuests dailyQuests)
        {
            _quests = quests;
            _dailyQuests = dailyQuests;
            Update();
        }

        private void Update()
        {
            if (_quests == null || _dailyQuests == null)
            {
                return;
            }
            _quests = _dailyQuests = (AllQuests)GlobalManager.Instance.Requests["out.dailyquests"];

            List<Quest> active = _dailyQuests.DailyQuests;

            string[] lines = active.Select(q => q.Description + " " + q.Progress + "/" + q.Target + " (" + q.Reward + ")").ToArray();
            var missions = string.Join("\n", lines);
            if (_missionsText != null && _missionsText.text != missions)
            {
                _missionsText.text = missions;
            }

            while (_missionItem != null && _missionItems.Count < active.Count)
            {
                _missionItems.Add(Instantiate(_missionItem, _missionItem.transform.parent));
            }
            for (int i = 0; i < _missionItems.Count; i++)
            {
                _missionItems[i].CurrentMission = i < active.Count ? active[i] : null;
                _missionItems[i].Description.text = i < active.Count ? lines[i] : "";
                _missionItems[i].gameObject.SetActive(i < active.Count);
            }

            var finished = _dailyQuests.DailyFinishedQuests.Count.ToString();
            if (_finishedMissionsText != null && _finishedMissionsText.text != finished)
            {
                _finishedMissionsText.text = finished;
            }

            if (_noMissionsObject != null)
            {
                var noMissions = _quests.ListReceived && active.Count == 0;
                if (_noMissionsObject.activeSelf != noMissions)
                {
                    _noMissionsObject.SetActive(noMissions);
                }
            }
        }
    }
}
