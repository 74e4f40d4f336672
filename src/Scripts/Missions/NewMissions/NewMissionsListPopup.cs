/*
 * Lists every quest still waiting to be shown in one popup. Init collects the provider's new or
 * finished quests that NewMissionsComponent has not yet recorded, and the popup removes itself at
 * once when none are left. Close sends the whole batch to the server as seen and records all of it
 * locally, so the same quests are filtered out the next time.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.DailyQuests;
using Assets.Scripts.Localization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.Missions.NewMissions
{
    public class NewMissionsListPopup : MonoBehaviour
    {
        [SerializeField]
        private NewMissionContainer _missionContainer;
        [SerializeField]
        private GameObject _title;

        private IDailyQuestsProvider _questsProvider;
        private readonly List<Quest> _newDailyQuests = new List<Quest>();
        private bool _showFinishedQuests;

        public void Init(IDailyQuestsProvider questsProvider, bool showFinishedQuests = false)
        {
            _questsProvider = questsProvider;
            _showFinishedQuests = showFinishedQuests;
            _title.SetActive(!_showFinishedQuests);

            _newDailyQuests.Clear();
            // Two filters apply: the provider's own list, and then the component's record of
            // quests already shown. A quest has to pass both to be listed.
            if (showFinishedQuests)
                _newDailyQuests.AddRange(_questsProvider.DailyFinishedQuests.Where(t => UnitySingleton<NewMissionsComponent>.Instance.NeedToShowQuest(t, true)));
            else
                _newDailyQuests.AddRange(_questsProvider.NotShownDailyQuests.Where(t => UnitySingleton<NewMissionsComponent>.Instance.NeedToShowQuest(t, false)));

            // An empty result destroys the popup right away, so Close never runs and nothing is
            // sent to the server.
            if (_newDailyQuests.Count == 0)
            {
                DestroyImmediate(gameObject);
                return;
            }
            Update();
        }

        /// <summary>
        /// Unity calls a private Update every frame, so the container gets the same list every
        /// frame.
        /// </summary>
        private void Update()
        {
            _missionContainer.UpdateMissions(_newDailyQuests);
        }

        public void Close()
        {
            // The server report comes before the local record. Both use the list built in Init,
            // and the popup is destroyed last.
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SendSeenQuests(_newDailyQuests);
            UnitySingleton<NewMissionsComponent>.Instance.StoreShowedQuests(_newDailyQuests, _showFinishedQuests);
            DestroyImmediate(gameObject);
        }
    }
}
