/*
 * Opens popup prefabs from the popups resource collection and tracks each one with two backdrop
 * objects, using three lists that share the same indexes. Every public Show method goes through
 * ShowPopupByName, which gets a prefab from GetGameObject and passes it to ShowPopup to
 * instantiate it and set up its PopupSceneRoot. A popup is closed by destroying its GameObject.
 * The matching backdrops and list entries are removed later, in UpdateT, which then lets
 * UpdatePopupsQueue open at most one queued popup once no counted popup is left. The constructor
 * registers the update hook and fills the prefab cache.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Assets.Scripts.Events;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.MonoBehaviourSimulation;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Missions.NewMissions;
using Assets.Scripts.Missions;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using Assets.Scripts.UI.SceneContollers.Popups;
using Assets.Scripts.Popups.PlayerProfile.Common;
using Assets.Scripts.Popups.SecuredAccount;
using Assets.Scripts.Game.PopupControllers;
using Assets.Scripts.ContentRoot.Data.Raid;
using Assets.Dependencies;

namespace Assets.Scripts.Popups
{
    public class PopupController : SimpleSingleton<PopupController>, IUpdatable
    {
        /// <summary>
        /// Pending popups waiting for an empty screen, kept in insertion order. An entry leaves
        /// only when it is shown or when ClearPopupsQueue runs.
        /// </summary>
        private List<PopupWithCondition> _popupsInQueue = new List<PopupWithCondition>();
        /// <summary>
        /// Prefab cache keyed by prefab name, filled only by BundleLoaded from PRELOADED_POPUPS.
        /// Names not in that array are loaded again on every request.
        /// </summary>
        private Dictionary<string, GameObject> _loadedPopups = new Dictionary<string, GameObject>();

        public PopupController()
        {
            // Registers this object with the messages manager as an IUpdatable. UpdateT is where
            // destroyed popups are cleaned up and the queue advances.
            UnitySingleton<MonoBehaviourMessagesManager>.Instance.Subscribe(this);
            // Preloading runs again whenever a bundle finishes loading. The direct call below also
            // runs it once now, so prefabs already available at construction are cached too.
            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.BundleLoaded, BundleLoaded);
            BundleLoaded();
        }


        /// <summary>
        /// Names to cache on construction and after each bundle load. With the array empty,
        /// BundleLoaded does nothing and every prefab goes through ResourceManager.Load on demand.
        /// </summary>
        private static string[] PRELOADED_POPUPS = new string[]
        {
        };

        /// <summary>
        /// The event argument is ignored; its default of null lets the constructor call this
        /// directly. Cached names are skipped, so repeated bundle events only fill gaps. A load
        /// that yields null leaves the name out, so a later bundle can still supply it.
        /// </summary>
        private void BundleLoaded(CustomObject obj = null)
        {
            foreach (string pn in PRELOADED_POPUPS)
            {
                if (!_loadedPopups.ContainsKey(pn))
                {
                    GameObject prefab = ResourceManager.Instance.Load(PopupsConsts.POPUPS_COLLECTION_NAME, pn);
                    if (prefab != null) _loadedPopups[pn] = prefab;
                }
            }
        }

        /// <summary>
        /// _blocks, _UIblocks and _popups are parallel lists: index i in each belongs to the same
        /// popup. ShowPopup appends to all three together and UpdateT removes from all three
        /// together, so their counts stay equal.
        /// </summary>
        private List<GameObject> _blocks = new List<GameObject>();
        private List<GameObject> _UIblocks = new List<GameObject>();
        private List<GameObject> _popups = new List<GameObject>();

        /// <summary>
        /// These overloads default the user data to CustomObject.Empty; the first one also defaults
        /// fade to on.
        /// </summary>
        private GameObject ShowPopup(GameObject prefab)
        {
            return ShowPopup(prefab, CustomObject.Empty, true);
        }

        private GameObject ShowPopup(GameObject prefab, bool enableFade)
        {
            return ShowPopup(prefab, CustomObject.Empty, enableFade);
        }

        private GameObject ShowPopup(GameObject prefab, CustomObject userData, bool enableFade = true)
        {
            // Both backdrops are created before the prefab is checked, so a missing prefab still
            // causes two instantiations, which are destroyed at the end.
            var uiblock = ResourceManager.Instance.Instantiate(PopupsConsts.POPUPS_COLLECTION_NAME, PopupsConsts.UIBlockPrefabName);
            var block = ResourceManager.Instance.Instantiate(PopupsConsts.POPUPS_COLLECTION_NAME, PopupsConsts.BlockPrefabName);
            // The cast leaves target null when prefab is null, which sends control to the cleanup
            // path below.
            var target = prefab != null ? UnityEngine.Object.Instantiate(prefab) as GameObject : null;
            if (target != null)
            {
                // PopupSceneRoot is looked for on the root first, then in children, and added to
                // the root if absent, so InitWithUserData always has a receiver. Count checks only
                // the root, so a popup whose PopupSceneRoot sits in a child is always counted.
                PopupSceneRoot sceneRoot = target.GetComponent<PopupSceneRoot>();
                if (sceneRoot == null)
                    sceneRoot = target.GetComponentInChildren<PopupSceneRoot>();

                if (sceneRoot == null)
                    sceneRoot = target.AddComponent<PopupSceneRoot>();

                sceneRoot.InitWithUserData(userData);
                // All three lists are appended before anything is read back, so index
                // _popups.Count-1 is this popup's slot in every list.
                _blocks.Add(block);
                _UIblocks.Add(uiblock);

                _popups.Add(target as GameObject);

                // With fade off, only the UIBlock backdrop is hidden; the other backdrop stays
                // active. Example: with two popups already open, the new entry lands at index 2
                // and _UIblocks[2] is deactivated.
                if(!enableFade)
                {
                    _UIblocks[_popups.Count-1].SetActive(false);
                }
                return _popups[_popups.Count-1];
            }
            // DestroyImmediate removes the unused backdrops at once, because they were never
            // recorded in the lists that UpdateT cleans.
            GameObject.DestroyImmediate(uiblock);
            GameObject.DestroyImmediate(block);
            return null;
        }

        /// <summary>
        /// A cached prefab is used if present; otherwise the prefab is loaded on each call and not
        /// cached. If the load yields null, ShowPopup returns null.
        /// </summary>
        private GameObject GetGameObject(string pn)
        {
            return _loadedPopups.ContainsKey(pn)
                ? _loadedPopups[pn]
                : ResourceManager.Instance.Load(PopupsConsts.POPUPS_COLLECTION_NAME, pn);
        }

        /// <summary>
        /// Every Show method ends up here, so the prefab name must match an asset in the popups
        /// collection.
        /// </summary>
        public GameObject ShowPopupByName(string prefabName, CustomObject userData, bool fade = true)
        {
            return ShowPopup(GetGameObject(prefabName), userData, fade);
        }

        public GameObject ShowPopupByName(string prefabName, bool fade = true)
        {
            return ShowPopup(GetGameObject(prefabName), fade);
        }

        public GameObject ShowRaidSalvagePopup()
        {
            return ShowPopupByName(PopupsConsts.RaidSalvagePopupName);
        }

        public GameObject ShowPurchaseInProgress()
        {
            return ShowPopupByName(PopupsConsts.PurchaseInProgressPopupName);
        }

        public GameObject ShowNewSessionPopup()
        {
            return ShowPopupByName(PopupsConsts.NewSessionPopupName);
        }

        public GameObject ShowRaidSurrenderPopup()
        {
            return ShowPopupByName(PopupsConsts.RaidSurrenderPopupName);
        }

        public GameObject ShowDuelInvitePopup()
        {
            return ShowPopupByName(PopupsConsts.DuelInvitePopupName);
        }

        public GameObject ShowGamesListPopup()
        {
            return ShowPopupByName(PopupsConsts.GamesListPopupName);
        }

        /// <summary>
        /// Requires the prefab to load and to carry HeroInfoPopupController on its root, because
        /// the result is used without a null check. The same holds for the other methods here that
        /// call GetComponent on the result.
        /// </summary>
        public GameObject ShowHeroInfoPopup(Hero hero)
        {
            var result = ShowPopupByName(PopupsConsts.HeroInfoPopupName);
            HeroInfoPopupController component = result.GetComponent<HeroInfoPopupController>();
            component.Init(hero);
            return result;
        }

        public GameObject ShowNotificationCenterPopup()
        {
            return ShowPopupByName(PopupsConsts.NotificationCenterPopupName);
        }

        public GameObject ShowFriendInvitePopup()
        {
            return ShowPopupByName(PopupsConsts.FriendInvitePopupName);
        }

        public GameObject ShowEditDeckPopup()
        {
            return ShowPopupByName(PopupsConsts.EditDeckPopupName);
        }

        public GameObject ShowEnterEmailPopup()
        {
            return ShowPopupByName(PopupsConsts.EnterEmailPopupName);
        }

        public GameObject ShowChangeLogPopup()
        {
            return ShowPopupByName(PopupsConsts.ChangeLogPopupName);
        }

        public GameObject ShowSeasonFinishPopup()
        {
            return ShowPopupByName(PopupsConsts.FinishSeasonPopupName);
        }

        public GameObject ShowDisconnectPopup()
        {
            return ShowPopupByName(PopupsConsts.DisconnectPopupName);
        }

        public GameObject ShowInformationPopup()
        {
            return ShowPopupByName(PopupsConsts.InformationPopupName);
        }

        /// <summary>
        /// This overload also writes text into the InformationPopup component on the popup's root.
        /// </summary>
        public GameObject ShowInformationPopup(string text)
        {
            var popup = ShowPopupByName(PopupsConsts.InformationPopupName).GetComponent<InformationPopup>();
            popup.SetContentText(text);
            return popup.gameObject;
        }

        /// <summary>
        /// link defaults to an empty string and is always passed to SetLink after the text is set.
        /// </summary>
        public GameObject ShowNotificationPopup(string text, string link = "")
        {
            var popup = ShowPopupByName(PopupsConsts.SystemMessagePopupName).GetComponent<ShowFullMessagePopup>();
            popup.SetText(text);
            popup.SetLink(link);
            return popup.gameObject;
        }

        /// <summary>
        /// The DeckManager is passed as user data to PopupSceneRoot.InitWithUserData, and the popup
        /// opens without its fade backdrop.
        /// </summary>
        public GameObject ShowCreateDeckPopup(DeckManager deckManager)
        {
            return ShowPopupByName(PopupsConsts.CreateDeckPopupName, new CustomObject(deckManager), false);
        }

        public GameObject ShowLoadingPopup()
        {
            return ShowPopupByName(PopupsConsts.LoadingPopupName);
        }
            
        public GameObject ShowLoadingPopup2()
        {
            return ShowPopupByName(PopupsConsts.LoadingPopup2Name);
        }

        public GameObject ShowPlanetCapturedPopup(RewardCollection currentRewards, RewardCollection bonusRewards)
        {
            var popup = ShowPopupByName(PopupsConsts.PlanetCapturedPopupName).GetComponent<SalvagePopupController>();
            popup.Init(currentRewards, bonusRewards);
            return popup.gameObject;
        }

        public GameObject ShowRaidPopup()
        {
            return ShowPopupByName(PopupsConsts.RaidPopupName);
        }
        
        public GameObject ShowRaidForKeysPopup()
        {
            return ShowPopupByName(PopupsConsts.RaidPopupForKeysName);
        }

        /// <summary>
        /// Opens without fade, like the create deck, shop, special offers, mission info, video
        /// tutorial, wiki and social popups.
        /// </summary>
        public GameObject ShowPrizesPopup()
        {
            return ShowPopupByName(PopupsConsts.PrizesPopupName, false);
        }

        public GameObject ShowSpecialOffersPopup()
        {
            return ShowPopupByName(PopupsConsts.SpecialOffersPopup, false);
        }

        public GameObject ShowIncorrectPromocodePopup(string description)
        {
            var popup = ShowPopupByName(PopupsConsts.IncorrectPromocodePopupName);
            var controller = popup.GetComponent<IncorrectPromocodePopup>();
            controller.Init(description);
            return popup;
        }

        public GameObject ShowRemoveDeckPopup()
        {
            return ShowPopupByName(PopupsConsts.RemoveDeckPopupName);
        }

        public GameObject ShowRarityTipPopup()
        {
            return ShowPopupByName(PopupsConsts.RarityTipPopup);
        }


        public GameObject ShowEditDeckFinishPopup()
        {
            return ShowPopupByName(PopupsConsts.EditDeckFinishPopupName);
        }

        public GameObject ShowShopPopup()
        {
            return ShowPopupByName(PopupsConsts.ShopPopupName, false);
        }

        public GameObject ShowAreYouSurePopup()
        {
            return ShowPopupByName(PopupsConsts.AreYouSurePopupName);
        }

        public GameObject ShowRecommendPopup()
        {
            return ShowPopupByName(PopupsConsts.RecommendPopupName);
        }

        public GameObject ShowInGameOptionsPopup()
        {
            return ShowPopupByName(PopupsConsts.OptionsInGamePopupName);
        }

        public GameObject ShowOptionsPopup()
        {
            return ShowPopupByName(PopupsConsts.OptionsPopupName);
        }

        public GameObject ShowInvalidLoginPopup()
        {
            return ShowPopupByName(PopupsConsts.InvalidLoginPopupName);
        }

        public GameObject ShowSettingsPopup()
        {
            return ShowPopupByName(PopupsConsts.SettingsPopupName);
        }

        public GameObject ShowRaidSummaryPopup()
        {
            return ShowPopupByName(PopupsConsts.RaidSummaryPopupName);
        }

        /// <summary>
        /// Returns null instead of opening a second feedback popup while one is already in the
        /// list. ShowReportBugPopup below follows the same rule for ReportBugPopup.
        /// </summary>
        public GameObject ShowLeaveFeedbackPopup()
        {
            foreach (var popup in _popups)
            {
                if (popup.GetComponent<LeaveFeedbackPopup>() != null)
                    return null;
            }
            return ShowPopupByName(PopupsConsts.LeaveFeedbackPopupName);
        }

        public GameObject ShowReportBugPopup()
        {
            foreach (var popup in _popups)
            {
                if (popup.GetComponent<ReportBugPopup>() != null)
                    return null;
            }
            return ShowPopupByName(PopupsConsts.ReportBugPopupName);
        }
        public GameObject ShowWelcomePopup()
        {
            return ShowPopupByName(PopupsConsts.WelcomePopupName);
        }

        public GameObject ShowRaidExplanationPopup()
        {
            return ShowPopupByName(PopupsConsts.RaidExplanationPopupName);
        }

        public GameObject ShowTopListPopup()
        {
            return ShowPopupByName(PopupsConsts.TopListPopupName);
        }

        public GameObject ShowDeckBuilderTutorialPopup()
        {
            return ShowPopupByName(PopupsConsts.DeckBuilderTutorialPopupName);
        }

        public GameObject ShowRateMePopup()
        {
            return ShowPopupByName(PopupsConsts.RateMe);
        }

        public GameObject ShowRateMeThanksPopup()
        {
            return ShowPopupByName(PopupsConsts.RateMeThanks);
        }

        public GameObject ShowProfileAvatarsPopup()
        {
            var profilePopup = ShowPopupByName(PopupsConsts.ProfilePopupName);
            profilePopup.GetComponent<ProfilePopup>().SetProfileMode();
            return profilePopup;
        }

        public GameObject ShowInfoAboutQuestPopup(Quest quest)
        {
            var popup = ShowPopupByName(PopupsConsts.NewMissionInfoPopup, false);
            var controller = popup.GetComponent<NewMissionInfoPopup>();
            controller.Init(quest);
            return popup;
        }

        /// <summary>
        /// Walks the parallel lists and drops every entry whose popup has been destroyed; Unity's
        /// overloaded == makes a destroyed GameObject compare equal to null. i-- checks the same
        /// index again after RemoveAt shifts later entries down. Example: with A, B, C and B
        /// destroyed, B is removed at i=1, i falls to 0, and the next pass checks C at index 1.
        /// </summary>
        public void UpdateT(float deltaTime)
        {
            for (var i = 0; i < _blocks.Count; i++)
            {
               if (_popups[i] == null)
                {
                    // Destroy is deferred by Unity to the end of the frame, while the list slots
                    // are removed right away.
                    GameObject.Destroy(_blocks[i]);
                    _blocks.RemoveAt(i);
                    GameObject.Destroy(_UIblocks[i]);
                    _UIblocks.RemoveAt(i);
                    _popups.RemoveAt(i);
                    i--;
                }
            }

            // Each tick ends by giving the queue a chance to open one popup.
            UpdatePopupsQueue();
        }

        /// <summary>
        /// Counts only live popups, skipping destroyed entries still waiting for cleanup. It also
        /// leaves out popups whose root PopupSceneRoot returns false from
        /// IsObjectShouldBeCountedAsPopup; a popup with no PopupSceneRoot on its root is counted.
        /// UpdatePopupsQueue opens queued popups only when this is zero.
        /// </summary>
        public int Count
        {
            get { return _popups.Count(obj => obj != null && (obj.GetComponent<PopupSceneRoot>() == null || obj.GetComponent<PopupSceneRoot>().IsObjectShouldBeCountedAsPopup())); }
        }

        /// <summary>
        /// Returns the newest entry, which can be a destroyed object if UpdateT has not removed it
        /// yet.
        /// </summary>
        public GameObject GetLast()
        {
            if (_popups.Count > 0)
            {
                return _popups[_popups.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// Searches newest to oldest, so with two matching popups open, the later one's component
        /// is returned. Destroyed entries are skipped, and null is returned when none match.
        /// </summary>
        public T Get<T>() where T : Component
        {
            if (_popups.Count > 0)
            {
                for (int i = _popups.Count-1; i>=0 ; i--)
                {
                    if (_popups[i] != null && _popups[i].GetComponent<T>() != null)
                    {
                        return _popups[i].GetComponent<T>();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same check as HasPopup&lt;DuelInvitePopupController&gt;(); HasPurchaseInProgressPopup
        /// below is the same check for PurchaseInProgressPopup.
        /// </summary>
        public bool HasDuelPopup()
        {
            for (var i = 0; i < _popups.Count; i++)
            {
                if (_popups[i] != null && _popups[i].GetComponent<DuelInvitePopupController>() != null)
                {
                    return true;
                }
            }
            return false;
        }
        public bool HasPurchaseInProgressPopup()
        {
            for (var i = 0; i < _popups.Count; i++)
            {
                if (_popups[i] != null && _popups[i].GetComponent<PurchaseInProgressPopup>() != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True if any live popup has T on its root object; components on child objects are not
        /// found.
        /// </summary>
        public bool HasPopup<T>() where T : Component
        {
            for (var i = 0; i < _popups.Count; i++)
            {
                if (_popups[i] != null && _popups[i].GetComponent<T>() != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Destroys only the oldest notification center popup it finds. Its backdrops and list slot
        /// are removed on the next UpdateT.
        /// </summary>
        public void CloseNotificationCenterWindow()
        {
            for (var i = 0; i < _popups.Count; i++)
            {
                if (_popups[i] != null && _popups[i].GetComponent<NotificationCenterPopupController>() != null)
                {
                    GameObject.Destroy(_popups[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// Destroys the newest popup without touching the lists. UpdateT removes its slot and
        /// backdrops later, so two calls before that both target the same entry.
        /// </summary>
        public void RemoveLast()
        {
            if (_popups.Count > 0)
            {
                GameObject.Destroy(_popups[_popups.Count - 1]);
            }
        }

        public GameObject ShowRestorePasswordPopup()
        {
            return ShowPopupByName(PopupsConsts.RestorePasswordPopupName);
        }

        public GameObject ShowMergeToSteamPopup()
        {
            return ShowPopupByName(PopupsConsts.MergeToSteamPopupName);
        }

        public GameObject ShowSocialMainWindowPopup()
        {
            return ShowPopupByName(PopupsConsts.SocialMainWindowPopupName, false);
        }

        public GameObject ShowSocialRemoveFriendPopup()
        {
            return ShowPopupByName(PopupsConsts.SocialRemoveFriendPopupName, false);
        }

        public GameObject ShowSocialAddFriendPopup()
        {
            return ShowPopupByName(PopupsConsts.SocialAddFriendPopupName, false);
        }

        public GameObject ShowSocialDuelInvitePopup()
        {
            return ShowPopupByName(PopupsConsts.SocialDuelInvitePopupName, false);
        }

        public GameObject ShowSocialChatWindowPopup()
        {
            return ShowPopupByName(PopupsConsts.SocialChatWindowPopupName, false);
        }

        public void ShowNickNamePolicyPopup()
        {
            ShowPopupByName(PopupsConsts.NickNamePolicyPopupName);
        }

        public void ShowChangeNickNamePopup()
        {
            ShowPopupByName(PopupsConsts.ChangeNamePopupName);
        }
        public void ShowMentorshipRulesPopup()
        {
            ShowPopupByName(PopupsConsts.MentorshipRulesPopupName);
        }

        public void ShowMentorshipConfirmedPopup(Action onClose = null)
        {
            var popup = ShowPopupByName(PopupsConsts.MentorshipConfirmedPopupName).GetComponent<MentorshipConfirmedPopup>();
            popup.SetOnCloseAction(onClose);
        }

        public void ShowSorryTraineePopup()
        {
            ShowPopupByName(PopupsConsts.SorryTraineePopupName);
        }

        /// <summary>
        /// Activates the root and enables RegisterUserByEmailPopup after instantiation, so the
        /// popup runs even if the prefab was saved inactive or with that component disabled.
        /// </summary>
        public void ShowRegisterUserByEmailPopup()
        {
            var popup = ShowPopupByName(PopupsConsts.RegisterUserByEmailPopupName);
            popup.SetActive(true);
            popup.GetComponent<RegisterUserByEmailPopup>().enabled = true;
        }

        /// <summary>
        /// error is stored in IsError after the title and text are set.
        /// </summary>
        public void ShowInformationWithTitlePopup(string title, string text, bool error = false)
        {
            var popup = ShowPopupByName(PopupsConsts.InformationWithTitlePopupName);
            var info = popup.GetComponent<InformationWithTitlePopup>();
            info.SetTitleText(title);
            info.SetContentText(text);
            info.IsError = error;
        }

        public void ShowLorePopup()
        {
            ShowPopupByName(PopupsConsts.WikiPopupName, false);
        }

        public void ShowWikiPopup()
        {
            ShowPopupByName(PopupsConsts.WikiPopupName, false);
        }

        public void ShowHistoryPopup()
        {
            ShowPopupByName(PopupsConsts.HistoryPopupName);
        }

        /// <summary>
        /// card may be null and is passed to Init unchanged.
        /// </summary>
        public void ShowVideoTutorialPopup(VideoTutorialItem item, GameCardPreview card = null)
        {
            var popup = ShowPopupByName(PopupsConsts.VideoTutorialPopupName, false);
            var tutorialPopup = popup.GetComponent<VideoTutorialPopup>();
            tutorialPopup.Init(item, card);
        }

        /// <summary>
        /// Drops pending entries only; popups already open are not affected.
        /// </summary>
        public void ClearPopupsQueue()
        {
            _popupsInQueue.Clear();
        }

        /// <summary>
        /// A null condition means the entry is always ready. onOpenPopupAction receives the shown
        /// GameObject, which is null if the prefab failed to load.
        /// </summary>
        public void AddPopupToQueue(string popupName, bool fade, Action<GameObject> onOpenPopupAction = null, Func<bool> condition = null, string text = "")
        {
            _popupsInQueue.Add(new PopupWithCondition(popupName, fade, onOpenPopupAction, condition, text));
        }

        /// <summary>
        /// Does nothing while any counted popup is open. Otherwise it shows the first entry in
        /// insertion order whose condition is absent or true, runs its callback, removes it and
        /// stops, so at most one popup opens per tick. Example: queue [A with false condition, B],
        /// nothing open: A is skipped and stays, B opens. On the next tick B is counted, so A waits
        /// until B closes and is then checked again.
        /// </summary>
        private void UpdatePopupsQueue()
        {
            if (Count != 0)
            {
                return;
            }

            for (var i = 0; i < _popupsInQueue.Count; i++)
            {
                var popupData = _popupsInQueue[i];
                if (popupData.Condition != null && !popupData.Condition())
                {
                    continue;
                }

                var popup = ShowPopupByName(popupData.PopupName, popupData.Fade);
                if (popupData.OnOpenPopupAction != null)
                {
                    popupData.OnOpenPopupAction(popup);
                }
                // The removal is followed by break, so the index shift never affects the loop.
                _popupsInQueue.RemoveAt(i);
                break;
            }
        }
    }
}
