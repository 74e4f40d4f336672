/*
 * Builds one lazily created root object that owns an events manager, two event counters and a
 * button command storage, and fills that storage with a delegate for each ButtonCommandTypes value
 * it handles. UI code runs these commands through ButtonCommandsStorage with a CustomObject
 * payload: some handlers read a typed value from it (HomeScenePopupsGroup, MissionItem,
 * BoosterOpenerContext), and others ignore it. The handlers act almost entirely through other
 * singletons. They switch scenes with SceneLoader, open popups through PopupController, start
 * matchmaking through MainMenuManager's ConnectionHandler, and read cached server responses from
 * GlobalManager.Requests by string key. Some handlers chain into others through the storage:
 * PlaySelectedGame hands off to the per-mode Play commands, and EditDeck hands off to
 * OpenDeckBuilder. Since the constructor does all the registration, the first read of Instance is
 * what sets everything up.
 */
using System;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Missions;
using Assets.Scripts.Missions.NewMissions;
using Assets.Scripts.Popups;
using Assets.Scripts.Raid;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.SceneContollers.BoosterOpener;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using Assets.Scripts.UI.SceneContollers.Home;
using UnityEngine;

namespace Assets.Dependencies
{
    /// <summary>
    /// The constructor is protected, so outside code gets the shared root through Instance (or a
    /// subclass). All state is assigned in the constructor and only read afterwards through the
    /// properties.
    /// </summary>
    public class GlobalRoot
    {
        /// <summary>
        /// Stays null until Instance is first read. That first read builds the manager, the
        /// counters and every registered command in one go.
        /// </summary>
        private static GlobalRoot _instance;

        private EventsCounter _eventsHomescreenCounter;

        private IButtonCommandsStorage _buttonCommandsStorage;

        private IEventsManager _eventsManager;

        public static GlobalRoot Instance
        {
            get
            {
                // The ?? assignment constructs the root on the first call and returns the stored
                // object on every later call.
                return _instance ?? (_instance = new GlobalRoot());
            }
        }

        /// <summary>
        /// Counts user-state updates. Only the constructor assigns it, because the setter is
        /// private.
        /// </summary>
        public EventsCounter EventsUserstateInitCounter { get; private set; }

        public IButtonCommandsStorage ButtonCommandsStorage
        {
            get
            {
                return _buttonCommandsStorage;
            }
        }

        public IEventsManager EventsManager
        {
            get
            {
                return _eventsManager;
            }
        }

        public EventsCounter EventsHomescreenCounter
        {
            get
            {
                return _eventsHomescreenCounter;
            }
        }

        /// <summary>
        /// The events manager has to exist before the counters are built, because both counters are
        /// passed it. Command bodies refer to EventsManager and ButtonCommandsStorage only when
        /// they run, so registering them before the counters does no harm.
        /// </summary>
        protected GlobalRoot()
        {
            _eventsManager = new EventsManager();
            ConfigureButtonCommands();
            // The filter reads the SceneOpened payload as a Type. Only events that carry
            // typeof(HomeSceneRoot) pass, so opening any other scene is not counted here.
            _eventsHomescreenCounter = new EventsCounter(_eventsManager, EventTypes.SceneOpened, o => o.GetValue<Type>() == typeof(HomeSceneRoot));
            // Same filtering pattern as the home screen counter, but for UserstateUpdated events
            // whose payload is typeof(UserState).
            EventsUserstateInitCounter = new EventsCounter(_eventsManager, EventTypes.UserstateUpdated, o => o.GetValue<Type>() == typeof(UserState));
        }

        /// <summary>
        /// Creates a new storage and registers the handlers. Each body resolves its singletons when
        /// the command executes, not when it is registered, so those singletons do not need to
        /// exist yet at this point.
        /// </summary>
        private void ConfigureButtonCommands()
        {
            _buttonCommandsStorage = new ButtonCommandsStorage();
            // Executing Undefined runs an empty delegate, so it has no effect.
            _buttonCommandsStorage.Register(ButtonCommandTypes.Undefined, new ButtonCommand(delegate
            {
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenModeSelectionScreen, new ButtonCommand(delegate (CustomObject o)
            {
                UnitySingleton<SceneLoader>.Instance.GoToNextScene("ModeSelectionScene");
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenRaidMode, new ButtonCommand(delegate (CustomObject o)
            {
                // The raid is gated by AvailableModes. While "raid" is locked, the player gets an
                // error popup and none of the raid-state logic below runs.
                if (!SimpleSingleton<AvailableModes>.Instance.IsUnlocked("raid"))
                {
                    int counterForMode = SimpleSingleton<AvailableModes>.Instance.GetCounterForMode("raid");
                    string text;
                    // Picks the localization key by count. A counter of 0 or 1 uses
                    // "defeat_raid_with_counter_1", and anything larger uses
                    // "defeat_raid_with_counter". For example, a counter of 3 formats the second
                    // string with 3 in place of {0}.
                    if (counterForMode <= 1)
                    {
                        text = string.Format(Scripts.Localization.LocalizationHelper.GetString("defeat_raid_with_counter_1", CaseTranslator.Case.AsIs), counterForMode);
                    }
                    else
                    {
                        text = string.Format(Scripts.Localization.LocalizationHelper.GetString("defeat_raid_with_counter", CaseTranslator.Case.AsIs), counterForMode);
                    }
                    // The popup is marked as an error. The return stops a locked raid from
                    // reaching the scene or popup choice below.
                    InformationPopup component = SimpleSingleton<PopupController>.Instance.ShowInformationPopup(text).GetComponent<InformationPopup>();
                    component.IsError = true;
                    return;
                }
                // Any state other than NotStarted means a raid is already in progress, so the
                // handler goes straight back to RaidScene and skips the start popups.
                if (SimpleSingleton<RaidManager>.Instance.CurrentState != RaidState.NotStarted)
                {
                    UnitySingleton<SceneLoader>.Instance.GoToNextScene("RaidScene");
                }
                else
                {
                    // Reads the cached "userstate" response to choose the start popup. A positive
                    // RaidKeysCount shows the key-based popup; zero or below shows the regular
                    // raid popup.
                    UserState userState = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
                    if (userState.RaidKeysCount > 0)
                    {
                        SimpleSingleton<PopupController>.Instance.ShowRaidForKeysPopup();
                    }
                    else
                    {
                        SimpleSingleton<PopupController>.Instance.ShowRaidPopup();
                    }
                }
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenDeckBuilder, new ButtonCommand(delegate
{
    UnitySingleton<SceneLoader>.Instance.GoToNextScene("DeckBuilderScene");
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenShopPopup, new ButtonCommand(delegate
{
    SimpleSingleton<PopupController>.Instance.ShowShopPopup();
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenRatingPopup, new ButtonCommand(delegate
            {
                // The flag on GUIPopups is set before the top list popup opens.
                UnitySingleton<GUIPopups>.Instance.TriggerUpdate = true;
                SimpleSingleton<PopupController>.Instance.ShowTopListPopup();
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenGamesListPopup, new ButtonCommand(delegate
{
    SimpleSingleton<PopupController>.Instance.ShowGamesListPopup();
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenMissionsPopup, new ButtonCommand(delegate (CustomObject o)
            {
                // These four handlers require the payload to carry the HomeScenePopupsGroup. They
                // open or close popups only by changing its State; no popup is shown directly.
                HomeScenePopupsGroup homeScenePopupsGroup = o.GetValue<HomeScenePopupsGroup>();
                homeScenePopupsGroup.State = HomeScenePopupsGroupState.MissionsEnabled;
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenSpecialOffersPopup, new ButtonCommand(delegate
{
    SimpleSingleton<PopupController>.Instance.ShowSpecialOffersPopup();
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenModeSelectionPopup, new ButtonCommand(delegate (CustomObject o)
            {
                HomeScenePopupsGroup homeScenePopupsGroup = o.GetValue<HomeScenePopupsGroup>();
                homeScenePopupsGroup.State = HomeScenePopupsGroupState.ModesEnabled;
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenDeckSelectionPopup, new ButtonCommand(delegate (CustomObject o)
            {
                HomeScenePopupsGroup homeScenePopupsGroup = o.GetValue<HomeScenePopupsGroup>();
                homeScenePopupsGroup.State = HomeScenePopupsGroupState.MissionsEnabled;
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.CloseAllModeSelectionPopups, new ButtonCommand(delegate (CustomObject o)
            {
                HomeScenePopupsGroup homeScenePopupsGroup = o.GetValue<HomeScenePopupsGroup>();
                homeScenePopupsGroup.State = HomeScenePopupsGroupState.Disabled;
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenPacksScene, new ButtonCommand(delegate
{
    UnitySingleton<SceneLoader>.Instance.GoToNextScene("BoosterOpenerScene");
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenRarityTipPopup, new ButtonCommand(delegate
{
    SimpleSingleton<PopupController>.Instance.ShowRarityTipPopup();
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.ChooseCasualGame, new ButtonCommand(delegate
{
    // Only stores the chosen mode and moves to ModeSelectionScene. PlaySelectedGame later reads
    // SelectedMode to decide which Play command to run.
    UnitySingleton<MainMenuManager>.Instance.SelectedMode = GameMode.Casual;
    UnitySingleton<SceneLoader>.Instance.GoToNextScene("ModeSelectionScene");
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.ChoosePracticeGame, new ButtonCommand(delegate
{
    UnitySingleton<MainMenuManager>.Instance.SelectedMode = GameMode.Practice;
    UnitySingleton<SceneLoader>.Instance.GoToNextScene("ModeSelectionScene");
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.ChooseRankedGame, new ButtonCommand(delegate
{
    UnitySingleton<MainMenuManager>.Instance.SelectedMode = GameMode.Ranked;
    UnitySingleton<SceneLoader>.Instance.GoToNextScene("ModeSelectionScene");
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.PlayCasualGame, new ButtonCommand(delegate
            {
                // Maintenance is checked first. During maintenance the player sees the
                // cannot-start popup and no deck or mission checks run.
                if (SimpleSingleton<MaintenanceController>.Instance.IsMaintenance)
                {
                    SimpleSingleton<MaintenanceController>.Instance.ShowGameCannotBeStartedPopup();
                }
                else if (UnitySingleton<MainMenuManager>.Instance.CheckSelectedDeck())
                {
                    // Reached only after CheckSelectedDeck returns true. If SelectedDeck is still
                    // null, nothing is sent.
                    if (UnitySingleton<MainMenuManager>.Instance.SelectedDeck != null)
                    {
                        // Fighting a new commander takes priority over normal matchmaking. If the
                        // faction comes back null or empty, the handler falls through to the
                        // regular casual search below.
                        if (UnitySingleton<NewMissionsComponent>.Instance.NeedToFightNewCommander())
                        {
                            string newCommanderFaction = UnitySingleton<NewMissionsComponent>.Instance.GetNewCommanderFaction();
                            if (!string.IsNullOrEmpty(newCommanderFaction))
                            {
                                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchGameWithConcreteBot(newCommanderFaction);
                                return;
                            }
                        }
                        // Starts a casual search using the selected deck's Id. The same "casual"
                        // string is passed for both mode arguments.
                        UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchGame(false, "casual", "casual", UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck.Id);
                    }
                }
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.PlayPracticeGame, new ButtonCommand(delegate
            {
                if (SimpleSingleton<MaintenanceController>.Instance.IsMaintenance)
                {
                    SimpleSingleton<MaintenanceController>.Instance.ShowGameCannotBeStartedPopup();
                }
                else if (UnitySingleton<MainMenuManager>.Instance.CheckSelectedDeck())
                {
                    if (UnitySingleton<MainMenuManager>.Instance.SelectedDeck != null)
                    {
                        // Same new-commander priority as the casual handler. If the faction is
                        // empty, the practice bot search below runs.
                        if (UnitySingleton<NewMissionsComponent>.Instance.NeedToFightNewCommander())
                        {
                            string newCommanderFaction = UnitySingleton<NewMissionsComponent>.Instance.GetNewCommanderFaction();
                            if (!string.IsNullOrEmpty(newCommanderFaction))
                            {
                                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchGameWithConcreteBot(newCommanderFaction);
                                return;
                            }
                        }
                        // This call is the only difference from the casual flow: practice always
                        // matches against a bot using the selected deck.
                        UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchGameWithBot(UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck.Id);
                    }
                }
            }));
            // Ranked follows the same maintenance and deck checks, adds an unlock check for
            // "rating", and has no new-commander branch.
            _buttonCommandsStorage.Register(ButtonCommandTypes.PlayRankedGame, new ButtonCommand(delegate
            {
                if (SimpleSingleton<MaintenanceController>.Instance.IsMaintenance)
                {
                    SimpleSingleton<MaintenanceController>.Instance.ShowGameCannotBeStartedPopup();
                }
                else if (!SimpleSingleton<AvailableModes>.Instance.IsUnlocked("rating"))
                {
                    // A locked ranked mode shows an error popup with the "defeat_ranked" string
                    // and sends no search.
                    InformationPopup component = SimpleSingleton<PopupController>.Instance.ShowInformationPopup(SimpleSingleton<Scripts.Localization.Strings>.Instance.GetString("defeat_ranked")).GetComponent<InformationPopup>();
                    component.IsError = true;
                }
                else
                {
                    if (!UnitySingleton<MainMenuManager>.Instance.CheckSelectedDeck())
                    {
                        return;
                    }
                    if (UnitySingleton<MainMenuManager>.Instance.SelectedDeck != null)
                    {
                        // Starts the search with "rating" for both mode arguments and the selected
                        // deck's Id.
                        UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchGame(false, "rating", "rating", UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck.Id);
                    }
                }
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.ExitFromModeSelectionScreen, new ButtonCommand(delegate
            {
                // On the duel screen, the pending duel with the current opponent is declined and
                // the three duel flags are cleared before leaving, so they are not still set in
                // HomeScene.
                if (UnitySingleton<MainMenuManager>.Instance.IsDuelScreen)
                {
                    UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.DeclineDuel(UnitySingleton<MainMenuManager>.Instance.CurrentDuelOpponent.Uid);
                    UnitySingleton<MainMenuManager>.Instance.IsDuelScreen = false;
                    UnitySingleton<MainMenuManager>.Instance.IsInvitedForDuel = false;
                    UnitySingleton<MainMenuManager>.Instance.IsWaitingForDuel = false;
                }
                // The handler always ends in HomeScene, whether or not a duel was open.
                UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenHeroInfoPopup, new ButtonCommand(delegate
{
    SimpleSingleton<PopupController>.Instance.ShowHeroInfoPopup(UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck.Hero);
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenOptionsPopup, new ButtonCommand(delegate
{
    SimpleSingleton<PopupController>.Instance.ShowOptionsPopup();
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.CloseLastPopup, new ButtonCommand(delegate (CustomObject o)
            {
                // Looks at the most recent popup only. If there is none, the command does nothing.
                var last = SimpleSingleton<PopupController>.Instance.GetLast();
                if (last != null)
                {
                    var components = last.GetComponents<MonoBehaviour>();
                    foreach (var mb in components)
                    {
                        // Closes through the first MonoBehaviour on the popup that implements
                        // IClosablePopup, then stops. Any later closable components are not asked,
                        // and a popup with no such component stays open.
                        if (mb as IClosablePopup != null)
                        {
                            (mb as IClosablePopup).CloseRequest();
                            break;
                        }
                    }

                }
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenChatPopup, new ButtonCommand(delegate
{
    UnitySingleton<ChatController>.Instance.SocialButtonPress();
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.ChangeQuests, new ButtonCommand(delegate (CustomObject o)
            {
                // The payload must carry the MissionItem. A quest is changed only when that item
                // shows a current mission, using that mission's Uid.
                MissionItem missionItem = o.GetValue<MissionItem>();
                if (missionItem.CurrentMission != null)
                {
                    UnitySingleton<MainMenuManager>.Instance.ChangeQuest(missionItem.CurrentMission.Uid);
                }
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenNotificationCenterPopup, new ButtonCommand(delegate
{
    SimpleSingleton<PopupController>.Instance.ShowNotificationCenterPopup();
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenFeedbackPopup, new ButtonCommand(delegate
{
    SimpleSingleton<PopupController>.Instance.ShowLeaveFeedbackPopup();
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenReportBugPopup, new ButtonCommand(delegate
{
    SimpleSingleton<PopupController>.Instance.ShowReportBugPopup();
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.ShareDeck, new ButtonCommand(delegate (CustomObject o)
            {
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.EditDeck, new ButtonCommand(delegate
            {
                // When a DeckManager exists, the selected deck's cards are loaded into it and the
                // handler stops. The steps below run only when there is no DeckManager.
                if (DeckManager.HasInstance())
                {
                    DeckManager.Instance.LoadCardsInDeck(UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck, true);
                    return;
                }
                if (UnitySingleton<MainMenuManager>.HasInstance())
                {
                    // Stores the selected deck as the one to edit, so the edit popup or deck
                    // builder opened next can find it.
                    UnitySingleton<MainMenuManager>.Instance.EditCurrentDeck = UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck;
                }
                if (UnitySingleton<MainMenuManager>.Instance.IsDuelScreen)
                {
                    SimpleSingleton<PopupController>.Instance.ShowEditDeckPopup();
                }
                else
                {
                    // Reuses the registered OpenDeckBuilder command through the storage rather
                    // than loading the scene directly, so both paths end in the same scene change.
                    ButtonCommandsStorage.Execute(ButtonCommandTypes.OpenDeckBuilder, CustomObject.Empty);
                }
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.DeleteDeck, new ButtonCommand(delegate
            {
                if (DeckManager.HasInstance())
                {
                    // When a DeckManager exists it is told first. The removal popup below is shown
                    // either way.
                    DeckManager.Instance.RemoveDeckCall();
                }
                SimpleSingleton<PopupController>.Instance.ShowRemoveDeckPopup();
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.CopyDeck, new ButtonCommand(delegate
            {
                // The selected deck is saved again as a new deck (no uid, a new signature) under the
                // next free name of its faction.
                Deck copy = UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck.CloneDeck();
                copy.Id = null;
                // UnityEngine.Random.Range with int arguments excludes its upper bound, so the
                // suffix falls between 0 and 9998. A draw of 42, for example, gives "NewDeck42".
                copy.Signature = "NewDeck" + UnityEngine.Random.Range(0, 9999);
                // The name comes from the cached "out.availablecollections" response, which gives
                // the next deck name for the copied hero's faction.
                copy.Name = ((AvailableDecks)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"]).GetNextDeckName(copy.Hero.FactionName);
                // The copy is only sent to the server through CreateDeck. Nothing here adds it to
                // a local list.
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.CreateDeck(copy);
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.PlaySelectedGame, new ButtonCommand(delegate
            {
                // Maintenance and the deck check both end the command early. Either one blocks
                // duel, lobby and matchmaking paths alike.
                if (SimpleSingleton<MaintenanceController>.Instance.IsMaintenance)
                {
                    SimpleSingleton<MaintenanceController>.Instance.ShowGameCannotBeStartedPopup();
                    return;
                }
                if (!UnitySingleton<MainMenuManager>.Instance.CheckSelectedDeck())
                {
                    return;
                }
                // Duel states take precedence over the selected mode. If both flags are set,
                // waiting wins and a duel request is sent to the current opponent with the
                // selected deck's Id.
                if (UnitySingleton<MainMenuManager>.Instance.IsWaitingForDuel || UnitySingleton<MainMenuManager>.Instance.IsInvitedForDuel)
                {
                    if (UnitySingleton<MainMenuManager>.Instance.IsWaitingForDuel)
                    {
                        UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RequestDuel(UnitySingleton<MainMenuManager>.Instance.CurrentDuelOpponent.Uid, UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck.Id);
                    }
                    else
                    {
                        // When invited, the room Id is read from the cached "calltobattle"
                        // MatchInvitation and the lobby is joined with the selected deck.
                        MatchInvitation matchInvitation = (MatchInvitation)SimpleSingleton<GlobalManager>.Instance.Requests["calltobattle"];
                        UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchLobby(matchInvitation.RoomId, UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck.Id);
                    }
                }
                else
                {
                    // The new-commander fight is only forced for Casual or None. A Practice or
                    // Ranked selection skips this check and goes to the switch.
                    if (UnitySingleton<NewMissionsComponent>.Instance.NeedToFightNewCommander() && (UnitySingleton<MainMenuManager>.Instance.SelectedMode == GameMode.Casual || UnitySingleton<MainMenuManager>.Instance.SelectedMode == GameMode.None))
                    {
                        string newCommanderFaction = UnitySingleton<NewMissionsComponent>.Instance.GetNewCommanderFaction();
                        if (!string.IsNullOrEmpty(newCommanderFaction))
                        {
                            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchGameWithConcreteBot(newCommanderFaction);
                            return;
                        }
                    }
                    // Hands off to the per-mode Play commands, which repeat the maintenance and
                    // deck checks. If the mode is None and no commander faction was found, no case
                    // matches and nothing happens.
                    switch (UnitySingleton<MainMenuManager>.Instance.SelectedMode)
                    {
                        case GameMode.Casual:
                            ButtonCommandsStorage.Execute(ButtonCommandTypes.PlayCasualGame, CustomObject.Empty);
                            break;
                        case GameMode.Practice:
                            ButtonCommandsStorage.Execute(ButtonCommandTypes.PlayPracticeGame, CustomObject.Empty);
                            break;
                        case GameMode.Ranked:
                            ButtonCommandsStorage.Execute(ButtonCommandTypes.PlayRankedGame, CustomObject.Empty);
                            break;
                    }
                }
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenBoosterRequest, new ButtonCommand(delegate (CustomObject o)
            {
                // The payload must carry the BoosterOpenerContext. If its view reports the booster
                // cannot be opened, no request is sent and no event is raised.
                BoosterOpenerContext boosterOpenerContext = o.GetValue<BoosterOpenerContext>();
                if (!boosterOpenerContext.View.IsBoosterCanBeOpened)
                {
                    return;
                }
                // The pack-open request goes out before BoosterOpeningStarted is raised, so
                // listeners react to a request that has already been sent.
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.OpenPack();
                EventsManager.Notify(EventTypes.BoosterOpeningStarted);
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.ClaimBoster, new ButtonCommand(delegate
{
    // Only raises BoosterClaimed. What a claim does is left to the subscribers of that event.
    EventsManager.Notify(EventTypes.BoosterClaimed);
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.ExitBoostersScene, new ButtonCommand(delegate
            {
                // While the config flag is set, the exit command is ignored and the player stays
                // in the pack opener.
                if (SimpleSingleton<GameConfig>.Instance.BlockBackButtonOnPackOpener)
                {
                    return;
                }
                // Returns to HomeScene when the previous scene was HomeScene or
                // ModeSelectionScene. Any other previous scene, including an unset one, leads to
                // DeckBuilderScene.
                if ("HomeScene" == UnitySingleton<SceneLoader>.Instance.OldSceneName || "ModeSelectionScene" == UnitySingleton<SceneLoader>.Instance.OldSceneName)
                {
                    UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
                }
                else
                {
                    UnitySingleton<SceneLoader>.Instance.GoToNextScene("DeckBuilderScene");
                }
            }));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenForgotPasswordPopup, new ButtonCommand(delegate
{
    SimpleSingleton<PopupController>.Instance.ShowRestorePasswordPopup();
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.RetreatInRaid, new ButtonCommand(delegate
{
    // Surrender in a raid only opens a confirmation popup here. No raid state is changed in this
    // handler.
    SimpleSingleton<PopupController>.Instance.ShowRaidSurrenderPopup();
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.ShowRaidRewards, new ButtonCommand(delegate
{
    SimpleSingleton<PopupController>.Instance.ShowRaidSalvagePopup();
}));
            _buttonCommandsStorage.Register(ButtonCommandTypes.OpenLore, new ButtonCommand(delegate
            {
                SimpleSingleton<PopupController>.Instance.ShowLorePopup();
            }));
        }
    }
}
