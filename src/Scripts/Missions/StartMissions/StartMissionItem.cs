/*
 * Shows one quest in a list row: the reward, the description, an optional full description and the
 * progress. The row hides itself when it is given no quest. Its buttons either run the quest's
 * preparation commands through NewMissionsComponent or open an info popup for the quest.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.Missions.NewMissions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Missions.StartMissions
{
    public class StartMissionItem : MonoBehaviour
    {
        public GameObject MissionContent;
        public Text Reward;
        public Text Description;
        public Text FullDescription;
        public Text Progress;
        public Button StartButton;
        public Button InfoButton;

        private Quest _currentMission;

        public Quest CurrentMission
        {
            get { return _currentMission; }
        }

        private void Awake()
        {
            // Both buttons are optional, so a row layout without one of them still works.
            if (StartButton != null)
                StartButton.onClick.AddListener(StartCurrentMission);
            if (InfoButton != null)
                InfoButton.onClick.AddListener(ShowInfoAboutCurrentMission);
        }

        /// <summary>
        /// This starts the commands directly, with no popup, so it does not mark the quest as seen.
        /// </summary>
        private void StartCurrentMission()
        {
            UnitySingleton<NewMissionsComponent>.Instance.ParseTransitionsLogic(_currentMission.Preparation);
        }

        private void ShowInfoAboutCurrentMission()
        {
            SimpleSingleton<Popups.PopupController>.Instance.ShowInfoAboutQuestPopup(_currentMission);
        }

        public void UpdateMission(Quest mission)
        {
            _currentMission = mission;
            // The quest is stored and the row is shown or hidden before the null check, so a null
            // quest hides the row and clears CurrentMission.
            gameObject.SetActive(mission != null);
            if (mission == null)
                return;
            Reward.text = string.Empty + mission.Reward;
            Description.text = mission.Description;
            if (FullDescription != null)
            {
                // The localization key is built by appending "_description" to the quest's string
                // id.
                FullDescription.text = SimpleSingleton<Strings>.Instance.GetString(mission.Uniquestringid + "_description");
            }
            // When progress reaches or passes the target, the completed text replaces the counter.
            // Otherwise it reads, for example, "3/10" for progress 3 and target 10.
            if (mission.Progress >= mission.Target)
            {
                Progress.text = SimpleSingleton<Strings>.Instance.GetString("new_mission_quest_completed");
            }
            else
            {
                Progress.text = mission.Progress + "/" + mission.Target;
            }
        }
    }
}
