/*
 * Shows a single quest in a popup and lets the player dismiss it or go straight into it. Init
 * picks the quest, either from the provider or as a direct argument, destroys the popup at once
 * when there is none, and passes the quest to the container. Close reports the quest as seen to
 * the server and records it in NewMissionsComponent, so later Init calls skip it. StartQuest first
 * runs the quest's preparation commands and then closes.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.DailyQuests;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Missions.NewMissions
{
    public class NewMissionInfoPopup : MonoBehaviour
    {
        [SerializeField]
        private NewMissionContainer _missionContainer;
        [SerializeField]
        private GameObject _title;
        [SerializeField]
        private GameObject _goButton;

        private INewQuestsProvider _questsProvider;
        private Quest _currentQuest;
        private bool _showFinishedQuests;

        private void Awake()
        {
            // The prefab's binding: the go button starts the mission.
            _goButton.GetComponent<Button>().onClick.AddListener(StartQuest);
        }

        public void Init(INewQuestsProvider questsProvider, bool showFinishedQuests = false)
        {
            _questsProvider = questsProvider;
            _showFinishedQuests = showFinishedQuests;
            _title.SetActive(!_showFinishedQuests);
            _goButton.SetActive(!_showFinishedQuests);

            // Only the first quest that NewMissionsComponent has not yet recorded is taken.
            // Finished quests are checked against a separate record, so a quest already shown as
            // new can appear again once it is finished.
            if (showFinishedQuests)
                _currentQuest = _questsProvider.NewFinishedQuests.FirstOrDefault(t => UnitySingleton<NewMissionsComponent>.Instance.NeedToShowQuest(t, true));
            else
                _currentQuest = _questsProvider.NotShownNewQuests.FirstOrDefault(t => UnitySingleton<NewMissionsComponent>.Instance.NeedToShowQuest(t, false));

            if (_currentQuest == null)
            {
                DestroyImmediate(gameObject);
                return;
            }
            Update();
        }

        /// <summary>
        /// This overload ignores the provider and leaves the finished flag as it was, false unless
        /// the other Init set it, so Close normally records the quest as a shown new quest.
        /// </summary>
        public void Init(Quest quest)
        {
            _title.SetActive(false);
            _goButton.SetActive(true);
            _currentQuest = quest;
            if (_currentQuest == null)
            {
                DestroyImmediate(gameObject);
                return;
            }
            Update();
        }

        /// <summary>
        /// Unity also calls a private Update every frame while the component is enabled, so the
        /// container is refreshed every frame and not only from Init.
        /// </summary>
        private void Update()
        {
            _missionContainer.UpdateMissions(_currentQuest);
        }

        public void Close()
        {
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SendSeenQuests(new List<Quest> { _currentQuest });
            UnitySingleton<NewMissionsComponent>.Instance.StoreShowedQuests(_currentQuest, _showFinishedQuests);
            DestroyImmediate(gameObject);
        }

        public void StartQuest()
        {
            // The commands are queued and their coroutine is started before Close destroys this
            // popup, because the coroutine runs on NewMissionsComponent and not on this object.
            UnitySingleton<NewMissionsComponent>.Instance.ParseTransitionsLogic(_currentQuest.Preparation);
            Close();
        }
    }
}
