/*
 * Holds session-wide main menu state and sends the client's server requests through one
 * SocketsTest handler created in the constructor. GetPlayerInfo first applies cached data from
 * local storage or requests it, then sends a batch of requests; most of them are skipped until the
 * tutorial games are finished. Update runs every frame to show a disconnect popup and to ping once
 * a minute. A main socket disconnect event clears the matchmaking flag, leaves the game scene, and
 * re-checks the lock endpoint, which can force a logout. Logout tears the session down and
 * destroys this object.
 */
using Assets.Dependencies;
using Assets.Plugins;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.FileManager;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.DailyQuests;
using Assets.Scripts.Game.Data.Lobby;
using Assets.Scripts.Game.Data.Translation;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Log;
using Assets.Scripts.Popups;
using Assets.Scripts.Serialization;
using Assets.Scripts.UI.SceneContollers.Common;
using Assets.Scripts.Localization;
using Assets.Scripts.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Game
{
    public class MainMenuManager : UnitySingleton<MainMenuManager>
    {
        public const int LEADERBOARD_SIZE = 100;

        /// <summary>
        /// Backing field for IsDuelScreen. Its setter also clears the duel invite and wait flags.
        /// </summary>
        private bool _isDuelScreen;

        public UserState CurrentDuelOpponent;

        /// <summary>
        /// Seconds accumulated since the last ping. UpdateTimer resets it to zero once it passes
        /// 60.
        /// </summary>
        private float _timer;

        /// <summary>
        /// Created once in the constructor and force-disconnected in OnDestroy.
        /// </summary>
        private readonly SocketsTest _connectionHandler;

        public UserState CurrentChatUser;

        /// <summary>
        /// Chat history keyed by user id. PostChatMessage creates each list on first use.
        /// </summary>
        public Dictionary<string, List<ChatMessage>> ChatList = new Dictionary<string, List<ChatMessage>>();

        public UserState LastOpponent = null;

        private bool _lookingForGameInProgress;

        private bool _isSubscribed;

        private SelectDeckButton _selectedDeck;

        /// <summary>
        /// Defaults to true. Assigning through the property also switches the resource bundle set.
        /// </summary>
        private bool _tutorialGamesFinished = true;

        /// <summary>
        /// The disconnect handler subscribed here is unsubscribed in OnDestroy with the same
        /// delegate.
        /// </summary>
        private MainMenuManager()
        {
            ShowChat = false;
            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.MainSocketDisconnect, OnDisconnect);
            _connectionHandler = new SocketsTest();
            SimpleSingleton<PopupController>.Instance.ClearPopupsQueue();
        }

        public bool TutorialGamesFinished
        {
            get
            {
                return _tutorialGamesFinished;
            }
            // Passes the inverted flag, so SetupBundleSet receives true while tutorial games are
            // unfinished.
            set
            {
                _tutorialGamesFinished = value;
                SimpleSingleton<ResourceManager>.Instance.SetupBundleSet(!_tutorialGamesFinished);
            }
        }

        public string LastRoomId { get; set; }

        public string LastUserId { get; set; }

        public bool LoggedIn { get; set; }

        public SelectDeckButton SelectedDeck
        {
            get
            {
                return _selectedDeck;
            }
            set
            {
                _selectedDeck = value;
            }
        }

        public bool LookingForGameInProgress()
        {
            return _lookingForGameInProgress;
        }

        /// <summary>
        /// Only stopping with errors starts the cleanup coroutine. For example, (false, true) from
        /// OnDisconnect starts it, while (false, false) just clears the flag. With dontChangeScene
        /// set, the coroutine still disables the hyperspace effect but leaves the scene alone.
        /// </summary>
        public void SetLookingForGameStatus(bool inProgress, bool anyErrors = false, bool dontChangeScene = false)
        {
            _lookingForGameInProgress = inProgress;
            if (!inProgress && anyErrors)
            {
                StartCoroutine(ChangeLookingForGameStatusCoroutine(dontChangeScene));
            }
        }
        
        /// <summary>
        /// If GameScene is loaded, the coroutine closes the game connection, asks for
        /// ModeSelectionScene and yields frame by frame until GameScene is gone. It then disables
        /// the hyperspace effect. When tutorial games are finished, it also waits until
        /// ModeSelectionScene is actually loaded before the final disable.
        /// </summary>
        public IEnumerator ChangeLookingForGameStatusCoroutine(bool dontChangeScene)
        {
            if (!dontChangeScene && SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "GameScene")
            {
                if (NoSingleton<GameManager>.HasInstance())
                {
                    NoSingleton<GameManager>.Instance.CloseConnection();
                }

                UnitySingleton<SceneLoader>.Instance.GoToNextScene("ModeSelectionScene");
                while (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "GameScene")
                {
                    yield return null;
                }                

                if(UnitySingleton<GlobalHyperspaceEffect>.HasInstance())
                {
                    UnitySingleton<GlobalHyperspaceEffect>.Instance.ForceDisableEffect();
                }

                if (TutorialGamesFinished)
                {
                    while (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() != "ModeSelectionScene")
                    {
                        yield return null;
                    }
                }
            }

            if (UnitySingleton<GlobalHyperspaceEffect>.HasInstance())
            {
                UnitySingleton<GlobalHyperspaceEffect>.Instance.ForceDisableEffect();
            }
        }

        public SocketsTest ConnectionHandler
        {
            get
            {
                return _connectionHandler;
            }
        }

        public LobbyRoom SelectedRoom { get; set; }

        public bool IsLobby { get; set; }

        public bool IsReconnect { get; set; }

        public bool IsInvitedForDuel { get; set; }

        public bool IsWaitingForDuel { get; set; }

        public bool IsDuelMatch { get; set; }

        public bool ShowChat { get; set; }

        public bool AutoShowShop { get; set; }

        public bool MatchFromAvatarMenu { get; set; }
        public string MatchFromAvatarMenuFaction { get; set; }

        public GameMode SelectedMode { get; set; }

        public Deck EditCurrentDeck { get; set; }

        public bool IsDuelScreen
        {
            get
            {
                return _isDuelScreen;
            }

            set
            {
                // Leaving the duel screen resets both duel flags, so a stale invite or wait state
                // does not carry over.
                _isDuelScreen = value;
                if (!value)
                {
                    IsInvitedForDuel = false;
                    IsWaitingForDuel = false;
                }
            }
        }

        private void OnDestroy()
        {
            // Ends the socket session before the disconnect handler is removed.
            _connectionHandler.ForceDisconnect();
            GlobalRoot.Instance.EventsManager.Unsubscribe(EventTypes.MainSocketDisconnect, OnDisconnect);
        }

        private void OnDisconnect(CustomObject obj)
        {
            SetLookingForGameStatus(false, true);
            CheckLock();
        }

        /// <summary>
        /// Returns TutorialGamesFinished as it was at the call, which tells the caller whether the
        /// full request set was sent. The cached and basic requests are issued first in every case.
        /// </summary>
        public bool GetPlayerInfo()
        {
            LoadStoredRequests();
            ConnectionHandler.LoadConfig();
            ConnectionHandler.GetAllShirts();
            ConnectionHandler.GetReferralParams();
            ConnectionHandler.GetReferralStatus();
            ConnectionHandler.LoadMobileAchievements();
            var userState = SimpleSingleton<GlobalManager>.Instance.GetRequest<UserState>();
            bool result = TutorialGamesFinished;
            if (TutorialGamesFinished)
            {
                ConnectionHandler.LoadShop();
                ConnectionHandler.LoadSpecialOffers();
                ConnectionHandler.LoadLobbyRooms();
                ConnectionHandler.GetOnlineUsers();
                ConnectionHandler.RequestLeaderboard(LEADERBOARD_SIZE);
                ConnectionHandler.RequestFriends();
                ConnectionHandler.RequestQuests();
                ConnectionHandler.LoadPriceList();
                SimpleSingleton<PrivacySettings>.Instance.Reload();
                ConnectionHandler.LoadNotificationsList();
                ConnectionHandler.GetMyModes();
                ConnectionHandler.GetMyFactions();
                ConnectionHandler.GetMyCards();
                ConnectionHandler.GetMySkills();
                ConnectionHandler.GetMyHeroes();
                ConnectionHandler.GetAllDecks();
                ConnectionHandler.GetBanList();
                ConnectionHandler.GetPlayerHeroLevelsInfo();
                ConnectionHandler.GetVideoTutorials();
                // The raid manager polls from here on, so the raid's state is known before the raid button is pressed.
                SimpleSingleton<Raid.RaidManager>.Instance.RaidChoice();
            }

            // The cast requires the "openedconnection" entry to exist and be an OpenedConnection;
            // otherwise an exception is thrown. It is marked in progress before UpdateReconnect
            // runs.
            var openedConnection = (OpenedConnection)SimpleSingleton<GlobalManager>.Instance.Requests["openedconnection"];
            openedConnection.InProgress = true;
            ConnectionHandler.UpdateReconnect();
            UnitySingleton<GUIPopups>.Instance.WasDisconnect = true;
            return result;
        }

        public void CheckLock()
        {
            StartCoroutine(LoadLockCoroutine());
        }

        /// <summary>
        /// Skipped when prefs disable the lock. Network errors and a missing "rc" field leave the
        /// session alone. For example, a reply with rc 1 causes a logout, while rc 0 does nothing.
        /// </summary>
        private IEnumerator LoadLockCoroutine()
        {
            if (!UnitySingleton<PrefsManager>.Instance.DisableLock)
            {
                var checkLock = new WWW(ClientServerConst.LOCK_URL);
                yield return checkLock;
                if (string.IsNullOrEmpty(checkLock.error))
                {
                    var lockResponse = new JSONObject(checkLock.text);
                    var rcLock = 0;
                    if (lockResponse.HasField("rc"))
                    {
                        // The cast to int truncates, so 0.5 becomes 0 and is treated like 0.
                        rcLock = (int)lockResponse["rc"].n;
                        if (rcLock != 0)
                        {
                            // The disconnect and logout are deferred until SplashScene is no
                            // longer the loaded scene.
                            while (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "SplashScene")
                            {
                                yield return null;
                            }
                            ConnectionHandler.ForceDisconnect();
                            UnitySingleton<MainMenuManager>.Instance.Logout();
                        }
                    }
                }
            }
        }

        public void ChangeQuest(string uid)
        {
            // The cast requires the stored daily quests entry to be an AllQuests. The local change
            // count is decremented immediately, before the server answers.
            var allQuests = ((AllQuests)SimpleSingleton<GlobalManager>.Instance.Requests["out.dailyquests"]);
            --allQuests.Changes;
            ConnectionHandler.ChangeQuest(uid);
        }

        protected override void LateAwake()
        {
            base.LateAwake();
            // The socket subscription happens only after the base LateAwake has run.
            ConnectionHandler.Subscribe();
        }

        public void StartTutorialGame()
        {
            // Clears lobby and replay state, then loads GameScene directly through ResourceManager
            // rather than SceneLoader, without starting the search timer.
            IsLobby = false;
            UnitySingleton<ReplayController>.Instance.SelectedReplay = null;
            SimpleSingleton<ResourceManager>.Instance.LoadScene("GameScene", LoadSceneMode.Single);
        }

        public void StartGame(bool lobbyFlag, bool opponentFound = false)
        {
            // The search timer is started only while still searching, so a game with an already
            // found opponent does not restart it.
            if (!opponentFound)
            {
                SimpleSingleton<SearchGameTime>.Instance.Start();
            }

            IsLobby = lobbyFlag;
            UnitySingleton<ReplayController>.Instance.SelectedReplay = null;
            UnitySingleton<SceneLoader>.Instance.GoToNextScene("GameScene");
        }

        public void InitLobby()
        {
            SelectedRoom = null;
        }

        /// <summary>
        /// The deck is checked in two stages. First, a deck whose hero faction is locked opens a
        /// popup that offers either a fight with a bot of that faction or a jump to the first
        /// unlocked deck. Then a null deck, one with fewer than the configured minimum cards, or
        /// one with unavailable cards or modules opens the edit deck popup. A null deck passes the
        /// first stage and is caught by the second. The method returns true only if both stages
        /// pass.
        /// </summary>
        public bool CheckSelectedDeck()
        {
            if (UnitySingleton<MainMenuManager>.Instance.SelectedDeck != null && !SimpleSingleton<AvailableFactions>.Instance.IsUnlocked(UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck.Hero.Faction))
            {
                var popup = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup().GetComponent<AreYouSurePopup>();
                popup.CaptionString = LocalizationHelper.GetString("information");
                popup.ContentString = SimpleSingleton<Strings>.Instance.GetString("defeat_opponent_first");
                popup.NoClickString = LocalizationHelper.GetString("close");
                popup.YesClickString = LocalizationHelper.GetString("profile_fight_commander_button");
                popup.NoClick = ayp => NoSingleton<DecksScroll>.Instance.GoToFirstUnlockedDeck();
                popup.YesClick = ayp => ConnectionHandler.SearchGameWithConcreteBot(SelectedDeck.Deck.Hero.Faction);
                return false;
            }
            if (UnitySingleton<MainMenuManager>.Instance.SelectedDeck == null || UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck.Count() < Config.Instance.MinCardsInDeckCount
                || !UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck.AreAllCardsAvailable || !UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck.AreAllModulesAvailable)
            {
                SimpleSingleton<PopupController>.Instance.ShowEditDeckPopup();
                return false;
            }
            return true;
        }

        public void JoinLobby(LobbyRoom room, string userId)
        {
            SelectedRoom = room;
            // A room with two or more players is joined as a spectator. Otherwise a lobby search
            // starts; for example, a room with one player leads to SearchLobby.
            if (room.Players.Count > 1)
            {
                ConnectionHandler.GetSpectatorKey(room.RoomId, userId);
            }
            else
            {
                ConnectionHandler.SearchLobby();
            }
        }

        public void JoinLobby(string roomId, string userId)
        {
            ConnectionHandler.GetSpectatorKey(roomId, userId);
        }

        public void Reconnect()
        {
            // Builds a PrepareRoom from the stored open connection's room and user ids and
            // registers it under the preparelobbyroom key. It records the room for reconnect
            // handling and runs it. The stored connection is then replaced with a fresh
            // OpenedConnection, so later reads no longer see the old ids.
            var openedConnection = (OpenedConnection)SimpleSingleton<GlobalManager>.Instance.Requests["openedconnection"];
            IsReconnect = true;
            var prepare = new PrepareRoom()
            {
                RoomId = openedConnection.RoomId,
                UserId = openedConnection.UserId
            };
            
            SimpleSingleton<GlobalManager>.Instance.Requests["out.preparelobbyroom"] = prepare;
            SimpleSingleton<IsReconnectContainer>.Instance.AddReconnectRoom(prepare.RoomId);
            prepare.Perfom();
            SimpleSingleton<GlobalManager>.Instance.Requests["openedconnection"] = new OpenedConnection();
        }

        private void Update()
        {
            UpdateConnection();
            UpdateTimer();
        }

        private void UpdateConnection()
        {
            // With no main connector registered, the subscription flag is cleared and nothing else
            // is checked.
            if (!SimpleSingleton<ConnectorStorage>.Instance.HasConnector(ClientServerConst.MAIN_SOCKET_URL))
            {
                _isSubscribed = false;
                return;
            }

            var connector = SimpleSingleton<ConnectorStorage>.Instance.GetMainConnector(ClientServerConst.MAIN_SOCKET_URL);
            // Reacts only when the connector is down and will not reconnect by itself.
            if (!connector.IsAutoconnectEnabled && !connector.IsConnected)
            {
                // The popup check keeps this from stacking one popup per frame. HomeScene is
                // requested only when neither HomeScene nor SplashScene is loaded.
                if (!SimpleSingleton<PopupController>.Instance.HasPopup<DisconnectPopup>())
                {
                    SimpleSingleton<PopupController>.Instance.ShowDisconnectPopup();
                    if (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() != "HomeScene" && SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() != "SplashScene")
                    {
                        UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
                    }
                }
            }
        }

        private void UpdateTimer()
        {
            // At 60 fps, each frame adds about 0.0167 s. The ping fires on the frame where the
            // total first exceeds 60, and the remainder is dropped by resetting to zero.
            _timer += Time.deltaTime;
            if (_timer > 60)
            {
                ConnectionHandler.Ping();
                _timer = 0;
            }
        }

        /// <summary>
        /// Ends analytics and the play session, disables autologin and closes chat windows, then
        /// destroys the SceneLoader immediately. Unless clearSid is false, it blanks and saves the
        /// stored sid. It removes any friends window, loads SplashScene and destroys this manager
        /// last.
        /// </summary>
        public void Logout(bool clearSid = true)
        {
            UnitySingleton<AnalyticsController>.Instance.TrackSessionEnd();
            SimpleSingleton<AutologinSettings>.Instance.AutologinEnabled = false;
            UnitySingleton<PlayDuration>.Instance.OnSessionEnd();
            UnitySingleton<ChatController>.Instance.CloseAllWindows();
            DestroyImmediate(UnitySingleton<SceneLoader>.Instance.gameObject);
            if (clearSid)
            {
                SimpleSingleton<GlobalManager>.Instance.Prefs.Sid = string.Empty;
                SimpleSingleton<GlobalManager>.Instance.SavePrefs();
            }
            if (SimpleSingleton<PopupController>.Instance.HasPopup<FriendsWindowController>())
            {
                DestroyImmediate(SimpleSingleton<PopupController>.Instance.Get<FriendsWindowController>().gameObject);
            }
            SimpleSingleton<ResourceManager>.Instance.LoadScene("SplashScene", LoadSceneMode.Single);
            DestroyImmediate(gameObject);
        }

        public string PostChatMessage(string uid, string message, string senderName)
        {
            if (!ChatList.ContainsKey(uid))
            {
                // Creates the history list for a user on that user's first message.
                ChatList[uid] = new List<ChatMessage>();
            }
            var chatMessages = ChatList[uid];

            var chatMessage = DateTime.Now + "  " + senderName + "  : " + message;
            var m = new ChatMessage(senderName, message);
            chatMessages.Add(m);

            // The returned display string has no timestamp, while the stored ChatMessage keeps
            // sender and text separately.
            return senderName + "  : " + message; ;
        }

        /// <summary>
        /// Cached default collections come from player prefs. Empty text, a JSON null or a missing
        /// "type" field triggers a server request. Otherwise the cached JSON is passed to
        /// SelfRequest.
        /// </summary>
        public void LoadDefaultDecks()
        {
            var cacheData = CustomPlayerPrefs.GetString("out.defaultcollections");
            var json = new JSONObject(cacheData);

            if (string.IsNullOrEmpty(cacheData) || json.IsNull || !json.HasField("type"))
            {
                ScLogger.D("Load decks cache data");
                ConnectionHandler.GetDefaultDecks();
            }
            else
            {
                ScLogger.D("Apply decks cache data");
                SimpleSingleton<GlobalManager>.Instance.SelfRequest(json);
            }
        }
        
        /// <summary>
        /// Handles three caches in order: localization texts from player prefs, then available
        /// objects from an encoded file, then full translations from an encoded file. Available
        /// objects are always refetched while tutorial games are unfinished, with that state passed
        /// to the request.
        /// </summary>
        public void LoadStoredRequests()
        {
            var cacheData = CustomPlayerPrefs.GetString("out.localization_texts");
            var json = new JSONObject(cacheData);

            if (string.IsNullOrEmpty(cacheData) || !json.HasField("type"))
            {
                ScLogger.D("Load cache data - texts");
                ConnectionHandler.GetLocalizationTexts();
            }
            else
            {
                ScLogger.D("Apply cache data");
                SimpleSingleton<GlobalManager>.Instance.SelfRequest(json);
            }

            // Reset so that a missing file leaves the cache empty and leads to a server request.
            cacheData = string.Empty;

            var platformAppData = Application.persistentDataPath + "/" + "out.availableobjects";
            if (FileManager.FileExists(platformAppData, string.Empty))
            {
                cacheData = Encoder.DecodeString(FileManager.ReadAllText(platformAppData));
            }

            json = new JSONObject(cacheData);
            if (string.IsNullOrEmpty(cacheData) || !json.HasField("type") || !TutorialGamesFinished)
            {
                ScLogger.D("Load cache data");
                ConnectionHandler.GetAllObjects(!TutorialGamesFinished);
            }
            else
            {
                ScLogger.D("Apply cache data");
                SimpleSingleton<GlobalManager>.Instance.SelfRequest(json);
            }

            // Full translations are loaded only after the tutorial games. Without a cache, the
            // request passes time 0.
            if (TutorialGamesFinished)
            {
                cacheData = string.Empty;
                var localPath = Application.persistentDataPath + "/" + "out.i18n.translations.full";
                if (FileManager.FileExists(localPath, string.Empty))
                {
                    cacheData = Encoder.DecodeString(FileManager.ReadAllText(localPath));
                }

                json = new JSONObject(cacheData);
                if (string.IsNullOrEmpty(cacheData) || !json.HasField("type"))
                {
                    ScLogger.D("Load cache data - full translations");
                    ConnectionHandler.LoadAllTranslations(0);
                }
                else
                {
                    ScLogger.D("Apply cache data");
                    SimpleSingleton<GlobalManager>.Instance.SelfRequest(json);

                    // Reads the Time of the entry that SelfRequest has just stored; the cast
                    // requires it to be a FullTranslationsInfo. That time is sent with a fresh
                    // request.
                    var time = ((FullTranslationsInfo)SimpleSingleton<GlobalManager>.Instance.Requests["out.i18n.translations.full"]).Time;
                    ConnectionHandler.LoadAllTranslations(time);
                }
            }
        }
    }
}
