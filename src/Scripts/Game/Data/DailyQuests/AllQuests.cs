/*
 * Keeps the player's quest list from a server response and decides when quests are complete and
 * which quest popups to queue. Init replaces the active list. The filtered getters split it into
 * daily and other quests, either still running or already finished. Perfom finds quests whose
 * Progress has reached Target, reports each one, notifies the player and the server, then moves it
 * into the finished list. ChangeQuest and UpdateQuest replace a quest at the same position by Uid,
 * and AddQuest appends one. Perfom, AddQuest and the notification classes all lead to
 * ShowNewQuestsIfNeed, which queues popups.
 */
using Assets.Scripts.Game.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Analytics;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Localization;
using Assets.Scripts.Missions.NewMissions;
using Assets.Scripts.Popups;
using UnityEngine;

namespace Assets.Scripts.Game.Data.DailyQuests
{
	public class AllQuests : BaseResponse, IQuestsProvider, IDailyQuestsProvider, INewQuestsProvider
	{
		/// <summary>
		/// The active quests. The Quests setter can swap in another list instance, and Init clears
		/// whichever instance is current.
		/// </summary>
		private List<Quest> _quests = new List<Quest>();
		/// <summary>
		/// Quests that Perfom has completed. Nothing here clears this list, so it keeps growing
		/// across Init calls.
		/// </summary>
		private readonly List<Quest> _finishedQuests = new List<Quest>();

		private int _changes;
		private double _nextQuest;
		private bool _updated;

		public AllQuests()
		{}

		/// <summary>
		/// Every filtered getter builds a new list on each read, so changing the result leaves
		/// _quests unchanged. A quest counts as running while Progress &lt; Target, which is the
		/// exact opposite of the completion test in Perfom.
		/// </summary>
		public List<Quest> DailyQuests
		{
			get
			{
				return _quests.Where(t => t.Progress < t.Target && t.IsDailyQuest).ToList();
			}
		}

		public List<Quest> NotShownDailyQuests
		{
			get
			{
				return _quests.Where(t => t.Progress < t.Target && t.IsDailyQuest && t.NeedToBeShown).ToList();
			}
		}

		public List<Quest> DailyFinishedQuests
		{
			get
			{
				return _finishedQuests.Where(t => t.IsDailyQuest).ToList();
			}
		}

		public List<Quest> NewQuests
		{
			get
			{
				return _quests.Where(t => t.Progress < t.Target && !t.IsDailyQuest).ToList();
			}
		}

		public List<Quest> NotShownNewQuests
		{
			get
			{
				return _quests.Where(t => t.Progress < t.Target && !t.IsDailyQuest && t.NeedToBeShown).ToList();
			}
		}

		public List<Quest> NewFinishedQuests
		{
			get
			{
				return _finishedQuests.Where(t => !t.IsDailyQuest).ToList();
			}
		}

		public List<Quest> Quests
		{
			get
			{
				return _quests;
			}
			set
			{
				_quests = value;
			}
		}

		public int Changes
		{
			get
			{
				return _changes;
			}
			set
			{
				_changes = value;
			}
		}

		public double NextQuest
		{
			get
			{
				return _nextQuest;
			}
			set
			{
				_nextQuest = value;
			}
		}

		/// <summary>
		/// Wraps _updated, which Init sets to true.
		/// </summary>
		public bool ListReceived
		{
			get
			{
				return _updated;
			}
			set
			{
				_updated = value;
			}
		}

		public override IResponse Init(JSONObject json)
		{
			_updated = true;

			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
			// If a field is missing, Changes falls back to 0 and NextQuest to -1.
			json.GetField(ref _changes, TYPE_KEY_CHANGES, s => Changes = 0);
			json.GetField(ref _nextQuest, TYPE_KEY_NEXT_QUEST, s => NextQuest = -1);
			var objects = json[TYPE_KEY_QUESTS];

			// The list is emptied before it is filled. A missing or non-array quests field
			// therefore leaves no quests at all.
			Quests.Clear();
			if (objects != null && objects.IsArray)
			{
				for (int i = 0; i < objects.Count; i++)
				{
					Quests.Add(new Quest().Init(objects[i]) as Quest);
				}
			}

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new AllQuests();
		}

		/// <summary>
		/// Treats Target &lt;= Progress as complete, so a quest with Target 0 and Progress 0 is
		/// completed on the first sweep.
		/// </summary>
		public override void Perfom()
		{
			for (int i = 0; i < _quests.Count; i++)
			{
				if (_quests[i].Target <= _quests[i].Progress)
				{
					ConcreteAnalyticsEvents.MissionComplete(_quests[i]);

					InstantNotificationMessageCenter.Instance.AddNotification
						(LocalizationHelper.GetString("quest_", CaseTranslator.Case.MakeFirstLetterUpper) + " [" + _quests[i].Description + "] " + LocalizationHelper.GetString("_completed", CaseTranslator.Case.AsIs));
					// Reward is an int, and appending string.Empty turns it into the string
					// argument.
					MainMenuManager.Instance.ConnectionHandler.CompleteQuest(_quests[i].Uid, _quests[i].Reward + string.Empty);

					_finishedQuests.Add(_quests[i]);
					_quests.RemoveAt(i);
					// After RemoveAt the next quest moves down into slot i, so i is stepped back
					// to check that slot again. With [A done, B], removing A sets i to -1, and the
					// loop's ++ brings it back to 0, which is now B.
					i--;
					ShowNewQuestsIfNeed();
				}
			}

			// Also runs when nothing was completed, so unfinished quests that still need showing
			// get queued.
			ShowNewQuestsIfNeed();
		}

        /// <summary>
        /// Makes four separate checks: finished daily quests go to the list popup, finished
        /// non-daily quests go to the info popup, and unshown running quests of each kind are
        /// handled the same way in "new" mode. A popup is queued only if NewMissionsComponent
        /// reports that at least one quest in the filtered list needs adding. The whole filtered
        /// list is then stored.
        /// </summary>
        private void ShowNewQuestsIfNeed()
        {
            if (DailyFinishedQuests.Any(t => NewMissionsComponent.Instance.NeedToAddQuestToShowingList(t, true)))
            {
                PopupController.Instance.AddPopupToQueue("MissionsListPopup", false, OnShowNewFinishedMissionsListPopup, NeedToShowNewFinishedMissionsListPopup);
                NewMissionsComponent.Instance.StoreQuestsInShowingList(DailyFinishedQuests, true);
            }

            if (NewFinishedQuests.Any(t => NewMissionsComponent.Instance.NeedToAddQuestToShowingList(t, true)))
            {
                PopupController.Instance.AddPopupToQueue("MissionInfoPopup", false, OnShowNewFinishedMissionInfoPopup, NeedToShowNewFinishedMissionInfoPopup);
                NewMissionsComponent.Instance.StoreQuestsInShowingList(NewFinishedQuests, true);
            }

            if (NotShownDailyQuests.Any(t => NewMissionsComponent.Instance.NeedToAddQuestToShowingList(t, false)))
            {
                PopupController.Instance.AddPopupToQueue("MissionsListPopup", false, OnShowNewMissionsListPopup, NeedToShowNewMissionsListPopup);
                NewMissionsComponent.Instance.StoreQuestsInShowingList(NotShownDailyQuests, false);
            }

            if (NotShownNewQuests.Any(t => NewMissionsComponent.Instance.NeedToAddQuestToShowingList(t, false)))
            {
                PopupController.Instance.AddPopupToQueue("MissionInfoPopup", false, OnShowNewMissionInfoPopup, NeedToShowNewMissionInfoPopup);
                NewMissionsComponent.Instance.StoreQuestsInShowingList(NotShownNewQuests, false);
            }
        }

        /// <summary>
        /// The four NeedToShow predicates are identical: a popup is allowed only when the loaded
        /// scene is not the splash, game or booster-opener scene.
        /// </summary>
        private bool NeedToShowNewMissionsListPopup()
        {
            return ResourceManager.Instance.GetLoadedSceneName() != "SplashScene" &&
                ResourceManager.Instance.GetLoadedSceneName() != "GameScene" &&
                ResourceManager.Instance.GetLoadedSceneName() != "BoosterOpenerScene";
        }

        private bool NeedToShowNewFinishedMissionsListPopup()
        {
            return ResourceManager.Instance.GetLoadedSceneName() != "SplashScene" &&
                ResourceManager.Instance.GetLoadedSceneName() != "GameScene" &&
                ResourceManager.Instance.GetLoadedSceneName() != "BoosterOpenerScene";
        }

        /// <summary>
        /// The boolean passed to Init picks finished mode (true) or new mode (false). The info
        /// popups receive this object cast as INewQuestsProvider.
        /// </summary>
        private void OnShowNewMissionsListPopup(GameObject popup)
        {
            var t = popup.GetComponent<NewMissionsListPopup>();
            t.Init(this, false);
        }

        private void OnShowNewFinishedMissionsListPopup(GameObject popup)
        {
            var t = popup.GetComponent<NewMissionsListPopup>();
            t.Init(this, true);
        }

        private bool NeedToShowNewMissionInfoPopup()
        {
            return ResourceManager.Instance.GetLoadedSceneName() != "SplashScene" &&
                ResourceManager.Instance.GetLoadedSceneName() != "GameScene" &&
                ResourceManager.Instance.GetLoadedSceneName() != "BoosterOpenerScene";
        }

        private bool NeedToShowNewFinishedMissionInfoPopup()
        {
            return ResourceManager.Instance.GetLoadedSceneName() != "SplashScene" &&
                ResourceManager.Instance.GetLoadedSceneName() != "GameScene" &&
                ResourceManager.Instance.GetLoadedSceneName() != "BoosterOpenerScene";
        }

        private void OnShowNewFinishedMissionInfoPopup(GameObject popup)
        {
            var t = popup.GetComponent<NewMissionInfoPopup>();
            t.Init((INewQuestsProvider)this, true);
        }

        private void OnShowNewMissionInfoPopup(GameObject popup)
        {
            var t = popup.GetComponent<NewMissionInfoPopup>();
            t.Init((INewQuestsProvider)this, false);
        }

        /// <summary>
        /// Replaces only the first quest whose Uid matches, keeps its position and logs the old and
        /// new quest. An unknown uid changes nothing.
        /// </summary>
        public void ChangeQuest(string uid, Quest quest)
        {
			for (int i = 0; i < _quests.Count; i++)
			{
				if (_quests[i].Uid == uid)
				{
					ConcreteAnalyticsEvents.MissionChanged(_quests[i], quest);
					_quests.RemoveAt(i);
					_quests.Insert(i, quest);
					break;
				}
			}
		}

		/// <summary>
		/// Like ChangeQuest but sends no analytics. It does not check for completion, so callers
		/// must run Perfom for that.
		/// </summary>
		public void UpdateQuest(Quest quest)
		{
			for (int i = 0; i < _quests.Count; i++)
			{
				if (_quests[i].Uid == quest.Uid)
				{
					_quests.RemoveAt(i);
					_quests.Insert(i, quest);
					break;
				}
			}
		}

		/// <summary>
		/// The new quest is appended without a duplicate Uid check, and popups are queued right
		/// away.
		/// </summary>
		public void AddQuest(Quest quest)
		{
			ConcreteAnalyticsEvents.MissionStart(quest);
			_quests.Add(quest);

			ShowNewQuestsIfNeed();
		}
	}
}
