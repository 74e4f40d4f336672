/*
 * Keeps a registry that maps server message type strings to prototype response objects, and turns
 * incoming JSON into responses by looking up each message's "type" field. Initialize fills the
 * registry and resets the authorization state. It runs when the singleton is built, and again
 * after a logout or a main socket disconnect. CreateResponse builds a response from the matching
 * prototype, while the SelfRequest overloads initialise one from local JSON and run it straight
 * away. The class also saves and loads login preferences through CustomPlayerPrefs, and on each
 * UpdateT tick it logs scene changes and slow frames.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Assets.Dependencies;
using Assets.Plugins;
using Assets.Scripts.Achievements;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Dispersion;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.MonoBehaviourSimulation;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.BlackList;
using Assets.Scripts.Game.Data.DailyQuests;
using Assets.Scripts.Game.Data.Lobby;
using Assets.Scripts.Game.Data.Shop;
using Assets.Scripts.Game.Data.Tutorials;
using Assets.Scripts.Game.Data.Translation;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Log;
using Assets.Scripts.Notifications;
using Assets.Scripts.Raid;
using Assets.Scripts.Raid.Response;
using Assets.Scripts.Steam;
using Assets.Scripts.Serialization;
using P31RestKit;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using Debug = System.Diagnostics.Debug;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Shared through SimpleSingleton, so one registry serves the whole client; IUpdatable supplies
    /// the UpdateT tick at the end of the class.
    /// </summary>
    public class GlobalManager : SimpleSingleton<GlobalManager>, IUpdatable
    {
        /// <summary>
        /// Storage keys used by SavePrefs and LoadPrefs for the server name, client id, player
        /// login and password. Renaming one means LoadPrefs no longer finds the saved value and
        /// keeps the current Prefs field as its fallback.
        /// </summary>
        public const string SERVER_KEY = "savedserver";
        public const string LOGIN_KEY = "savedlogin";
        public const string PLAYER_LOGIN_KEY = "savedplayerlogin";
        public const string PASS_KEY = "savedpassword";
        /// <summary>
        /// Current connection and login settings; filled by LoadPrefs during a full Initialize and
        /// written to storage only when SavePrefs is called.
        /// </summary>
        public Preferences Prefs = new Preferences();
        /// <summary>
        /// Message type to prototype response. Initialize never clears it and only assigns keys, so
        /// each existing key gets a fresh instance, and a key assigned twice in one pass keeps its
        /// later value.
        /// </summary>
        public readonly Dictionary<string, IResponse> Requests = new Dictionary<string, IResponse>();
        /// <summary>
        /// Last scene name seen by UpdateT; it starts empty, so the first tick logs a change unless
        /// the loaded scene name is also empty.
        /// </summary>
        private string _currentScene = string.Empty;

        public GlobalManager()
        {
            // The registry is filled before any event subscription, so it is complete before
            // Logout or MainSocketDisconnect can re-run Initialize.
            Initialize();
            // Logout and main socket disconnect each re-run Initialize, through OnNewSession and
            // OnDisconnect below, with different sameSession values.
            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.Logout, OnNewSession);
            MonoBehaviourMessagesManager.Instance.Subscribe(this);
            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.MainSocketDisconnect, OnDisconnect);
        }

        /// <summary>
        /// Set to NotAuthorized by every Initialize, so both a logout and a main socket disconnect
        /// clear it.
        /// </summary>
        public AuthorizationHandler.AuthorizationStates AuthorizationState { get; set; }

        /// <summary>
        /// Scans every registered value for one whose runtime type is exactly T, so subclasses do
        /// not match, and returns the first hit in dictionary enumeration order. With no match,
        /// Find returns null and the cast yields null. For a class registered under several keys,
        /// such as VerificationResponse or LogAction, this method does not pick which key's
        /// instance comes back.
        /// </summary>
        public T GetRequest<T>() where T : BaseResponse
        {
            return (T)(Requests.Values.ToList().Find(p => p.GetType() == typeof(T)));
        }

        /// <summary>
        /// Assigns a new prototype under each known message type. sameSession is false from the
        /// constructor and on logout, and true on main socket disconnect. When it is true, the
        /// out.authorization and authorizationerror entries keep their current instances and Prefs
        /// is not reloaded.
        /// </summary>
        private void Initialize(bool sameSession = false)
        {
            this.AuthorizationState = AuthorizationHandler.AuthorizationStates.NotAuthorized;

            // Many keys share one class, such as the out.* acknowledgements mapped to
            // VerificationResponse, but each key still gets its own instance.
            Requests["out.showmerge"] = new VerificationResponse();
            Requests["userstate"] = new UserState();
            Requests["cards"] = new CardsList();
            Requests["out.compressed.event"] = new CompressorEvent();
            Requests["factionlist"] = new UnlockedFactions();
            Requests["out.factionunlocked"] = new UnlockFaction();
            Requests["out.availablecards"] = new AvailableCards();
            Requests["out.availableobjects"] = new AvailableObjects();
            Requests["out.availableheroskills"] = new AvailableHeroSkills();
            Requests["out.availableshirts"] = new AvailableShirts();
            Requests["out.setshirt"] = new UpdateShirt();
            Requests["out.mycards"] = new PlayerCards();
            Requests["out.availableheroes"] = new PlayerHeroes();
            Requests["out.showrateform"] = new ShowRateUsPopup();
            Requests["out.showfeedbackform"] = new ShowFeedbackPopup();
            Requests["out.navigate2store"] = new VerificationResponse();
            Requests["out.cancelrate"] = new VerificationResponse();
            Requests["out.rategame"] = new VerificationResponse();
            Requests["card"] = new Card();
            Requests["compressedcard"] = new CompressedCard();
            Requests["heroes"] = new HeroesList();
            Requests["out.myheroes"] = new AvailableHeroes();
            Requests["out.availablecollections"] = new AvailableDecks();
            Requests["out.availableskills"] = new AvailableSkills();
            Requests["out.defaultcollections"] = new DefaultCollections();
            Requests["collections"] = new DeckList();
            Requests["out.myheroskills"] = new HeroSkillsList();
            Requests["hero"] = new Hero();
            Requests["collection"] = new Deck();
            Requests["herounit"] = new HeroUnit();
            Requests["unit"] = new Unit();
            Requests["affectedobjects"] = new AffectedObjects();
            Requests["boardstate"] = new Board();
            Requests["updateboardstate"] = new BoardLight();
            Requests["starthand"] = new StartHand();
            Requests["cardsonhands"] = new Hand();
            Requests["steptime"] = new BeginTurnResponse();
            Requests["out.localization_texts"] = new LocalizationTexts();


            if (!sameSession)
            {
                // Skipped on a main socket disconnect, so these two entries survive it unchanged.
                Requests["out.authorization"] = new LobbyAuthorization();
                Requests["authorizationerror"] = new LobbyAuthorizationError();
                // out.getstore is assigned again unconditionally further down, so the store entry
                // is renewed on disconnect as well.
                Requests["out.getstore"] = new StoreContent();
            }

            Requests["out.newcollection"] = new NewCollection();
            Requests["out.roomauthorization"] = new RoomAuthorization();
            Requests["out.spectatorconnect"] = new SpectatorAuthorization();
            Requests["out.updatespectatorcount"] = new SpectatorCountUpdate();
            Requests["out.stopsearchinggame"] = new StopSearchGameResponse();
            Requests["out.ready"] = new VerificationResponse();
            Requests["out.changemycardsandstart"] = new VerificationResponse();
            Requests["out.nextstep"] = new NextStep();
            Requests["out.putcard"] = new PutCard();
            Requests["out.makeaction"] = new MakeActionResponse();
            Requests["out.setname"] = new SetNewName();
            Requests["out.ping"] = new VerificationResponse();
            Requests["roomready"] = new RoomReady();
            Requests["startroom"] = new VerificationResponse();
            Requests["out.searchgame"] = new SearchGameResponse();
            Requests["out.play"] = new NormalSearchGameResponse();
            Requests["gameopponents"] = new GameOpponents();
            Requests["out.sendcrash"] = new SendCrashResponse();
            Requests["variants"] = new Variants();
            Requests["actioninfo"] = new ActionInfo();
            Requests["pullcards"] = new PullCardAction();
            Requests["result"] = new Result();
            Requests["damage"] = new DamageAction();
            Requests["addenergy"] = new EnergyAction();
            Requests["se_action"] = new SeAction();
            Requests["multidamage"] = new MultiDamageAction();
            Requests["heal"] = new HealAction();
            Requests["multiheal"] = new MultiHealAction();
            Requests["listofmessages"] = new Messages();
            Requests["deploy"] = new DeployAction();
            Requests["out.deletecollection"] = new RemoveDeck();
            Requests["out.renamecollection"] = new RenameDeck();
            Requests["startfailed"] = new StartFailed();
            Requests["action"] = new AvailableAction();
            Requests["poison"] = new PoisonAction();
            Requests["effect"] = new Effect();
            Requests["coordinates"] = new Point();
            Requests["attack"] = new AttackAction();
            Requests["firepower"] = new FirepowerAction();
            Requests["castpositive"] = new EffectAction();
            Requests["soak"] = new SoakAction();
            Requests["overload"] = new OverloadAction();
            Requests["transformation"] = new TransformationAction();
            Requests["destroy"] = new DestroyAction();
            Requests["return"] = new ReturnAction();
            Requests["discard"] = new DiscardAction();
            Requests["addweapon"] = new AddWeaponAction();
            Requests["adjustcontrol"] = new AdjustUnitContolAction();
            Requests["heroskill"] = new HeroSkill();
            Requests["weapon"] = new Weapon();
            Requests["psycharge"] = new PsyChargeShiftAction();
            Requests["foldhand"] = new FoldHand();
            Requests["dieevent"] = new DieEvent();
            Requests["out.getrooms"] = new RoomList();
            Requests["addrooms"] = new GameRoomAdd();
            Requests["deleterooms"] = new GameRoomRemove();
            Requests["out.preparelobbyroom"] = new PrepareRoom();
            Requests["out.getspectatorkey"] = new SpectatorGetKey();
            Requests["out.sendreport"] = new VerificationResponse();
            Requests["lobbyroom"] = new LobbyRoom();
            Requests["userinfo"] = new UserInfo();
            Requests["out.user.myprivacysettings"] = new GetPrivacySettings();
            Requests["out.user.changemyprivacysettings"] = new SetPrivacySettings();
            Requests["out.user.makesecureaccount"] = new MakeAccountSecuredResponse();
            Requests["out.user.profile.auth.add"] = new ProfileAddAuthorizationResponse();
            Requests["cardactivated"] = new CardActivateAction();
            Requests["moduleactivated"] = new ModuleActivateAction();
            Requests["moduletrigger"] = new ModuleTrigger();
            Requests["cypheractivated"] = new CypherActivationAction();
            Requests["buffweapon"] = new WeaponBuff();
            Requests["cypherlist"] = new CypherList();
            Requests["out.getonline"] = new ActiveLobbyUsers();
            //reconnect
            Requests["reconnected"] = new RecconectEvent();
            Requests["out.server.socket.main.reconnect"] = new VerificationResponse();
            //requests
            Requests["event.server.socket.main.reconnect"] = new ReconnectRequest();
            Requests["openedconnection"] = new OpenedConnection();
            Requests["selection"] = new SelectionEvent();
            Requests["out.select"] = new VerificationResponse();
            Requests["out.surrender"] = new VerificationResponse();
            Requests["out.tacticactivity"] = new VerificationResponse();
            Requests["out.unitactivity"] = new VerificationResponse();
            Requests["tacticactivity"] = new TacticActivity();
            Requests["unitactivity"] = new UnitActivity();
            Requests["out.leaderboard"] = new LeaderBoard();
            Requests["out.sendfeedback"] = new VerificationResponse();
            Requests["availableskill"] = new SkillDescription();
            Requests["compressedhero"] = new CompressedHero();

            Requests["out.usepromocode"] = new UsePromoCode();

            // Black Lists
            Requests["out.addban"] = new AddBanUsers();
            Requests["out.deleteban"] = new DeleteBanUsers();
            Requests["out.getbanusers"] = new GetBanUsers();
            Requests["shortuserstate"] = new ShortUserstate();

            Requests["updatemodecounter"] = new UpdateModeCounter();
            Requests["modeslist"] = new ModesList();
            Requests["out.modesunlocked"] = new UnlockedModes();
            Requests["out.user.profile.avatar_list"] = new ProfileAvatarsInfo();
            Requests["out.user.profile.change_avatar"] = new ProfileChangeAvatar();

            Requests["out.i18n.translations"] = new UniversalTranslationsInfo();
            Requests["out.i18n.translations.full"] = new FullTranslationsInfo();

            Requests["out.user.profile.hero_levels"] = new ProfileHeroLevelsInfo();
            Requests["out.finalizetxn"] = new FinalizeTransactionResponse();
            Requests["out.iosfinalize"] = new FinalizeIOSTransactionResponse();
            Requests["out.winstorefinalize"] = new FinalizeWSATransactionResponse();
            Requests["out.androidfinalize"] = new FinalizeAndroidTransactionResponse();
            Requests["out.amazonfinalize"] = new FinalizeAmazonTransactionResponse();
            Requests["purchaseneeded"] = new NeedToShowIOSPurchaseResponse();

            Requests["quest"] = new Quest();
            Requests["out.dailyquests"] = new AllQuests();
            Requests["cancelattack"] = new CancelAttackAction();
            Requests["out.changequest"] = new ChangeQuestResponse();

            Requests["newquest"] = new NewQuestNotification();
            Requests["updatequest"] = new UpdateQuestNotification();

            Requests["out.completequest"] = new CompleteQuestResponse();
            Requests["out.seen_quests"] = new SeenQuestsResponse();

            Requests["out.futuremaintenance"] = new FutureMaintenance();
            Requests["startmaintenance"] = new StartMaintenance();
            Requests["stopmaintenance"] = new StopMaintenance();


            Requests["out.getnotifications"] = new NotificationsList();
            Requests["updatenotifications"] = new UpdateNotificationsList();
            Requests["out.readnotice"] = new ReadNoticeResponse();

            // Each log.* type gets its own LogAction instance, so these eight keys do not share
            // one prototype object.
            Requests["log.attack"] = new LogAction();
            Requests["log.damage"] = new LogAction();
            Requests["log.deploy"] = new LogAction();
            Requests["log.skill"] = new LogAction();
            Requests["log.common"] = new LogAction();
            Requests["log.heal"] = new LogAction();
            Requests["log.putcard"] = new LogAction();
            Requests["log.destroy"] = new LogAction();

            Requests["newfriend"] = new FriendRequestAccepted();
            Requests["newfriendrequest"] = new FriendsRequestRecieved();
            Requests["out.addfriend"] = new FriendRequestSend();
            Requests["out.deletefriendrequest"] = new FriendRequestAccepted();
            Requests["out.deletefriend"] = new FriendRequestAccepted();
            Requests["out.friendrequest"] = new FriendRequest();
            Requests["out.getfriends"] = new GetFriends();

            Requests["newmessage"] = new MessageRecieved();
            Requests["out.searchuser"] = new SearchUser();
            Requests["exfriend"] = new FriendRemoved();
            Requests["out.sendmessage"] = new SendMessage();
            Requests["out.viewcollections"] = new ViewFriendCollections();

            Requests["friendoffline"] = new FriendOffline();
            Requests["friendonline"] = new FriendOnline();
            // This entry is replaced by the later friendupdate assignment in the referral block,
            // so FriendUpdate is not the class left registered after Initialize.
            Requests["friendupdate"] = new FriendUpdate();
            Requests["abuserupdate"] = new AbuserUpdate();

            Requests["mutation"] = new EffectAction();
            Requests["out.requestbattle"] = new RequestBattle();
            Requests["out.refusebattle"] = new RefuseBattle();
            Requests["cancelbattle"] = new MatchCancel();
            Requests["calltobattle"] = new MatchInvitation();

            Requests["out.openbooster"] = new OpenPackResponse();
            Requests["out.buybooster"] = new BuyPackResponse();
            Requests["out.buyitem"] = new BuyItemResponse();
            Requests["out.buyoffer"] = new BuyOfferResponse();
            Requests["out.offersupdated"] = new CardOffersContentUpdate();
            Requests["out.getoffers"] = new CardOffersContent();
            // Unconditional, unlike the out.getstore assignment in the new-session block above, so
            // a disconnect also gets a fresh store entry.
            Requests["out.getstore"] = new StoreContent();

            Requests["objlog"] = new ObjLog();
            // Shares the ObjLog class with objlog, but as a separate instance.
            Requests["unknowncard"] = new ObjLog();

            // emotes
            Requests["out.heromessage"] = new VerificationResponse();
            Requests["heromessage"] = new EmotesResponce();

            // Tutorial: new scenario system
            Requests["tutorialmessage"] = new TutorialMessage();
            Requests["tutorialanimation"] = new TutorialAnimation();
            Requests["tutorialstep"] = new TutorialStep();
            Requests["out.tutorialnextstep"] = new VerificationResponse();

            Requests["init_scenario"] = new ScenarioInit();
            Requests["show_element"] = new ShowUiElement();
            Requests["scenario_messages"] = new ScenarioMessages();
            Requests["scenario_message"] = new ScenarioMessage();
            Requests["scenario_message_callback"] = new ScenarioMessageCallback();
            Requests["highlight_arrow"] = new HighlightArrow();
            Requests["highlight_frame"] = new HighlightFrame();
            Requests["text_pulse"] = new HighlightText();
            Requests["valid_mulligan"] = new ForcedMulligan();
            Requests["cardsonhandslimiter"] = new FakeCardsOnHands();
            Requests["ui_enable"] = new EnableUiElement();

            // raid fleets
            Requests["out.stopraid"] = new StopRaidResponse();
            Requests["out.startraid"] = new StartRaidResponse();
            Requests["out.raidchoice"] = new RaidChoiceResponse();
            Requests["out.raidmakechoice"] = new RaidMakeChoiceResponse();
            Requests["raidsystem"] = new RaidSystem();
            Requests["out.raidmap"] = new RaidMap();
            Requests["out.getraidcollection"] = new GetRaidCollectionResponse();
            Requests["out.raidmove"] = new RaidMoveResponse();
            Requests["out.raidsearchgame"] = new RaidSearchResponse();
            Requests["raidbattle"] = new RaidBattle();
            Requests["battle"] = new NormalGameBatle();
            Requests["removedfromqueue"] = new NormalGameRemoveFromQueue();
            Requests["restartsearch"] = new NormalGameSearchRestart();
            Requests["out.finalizechoice"] = new RaidFinalizeChoiceResponse();
            Requests["raidwin"] = new RaidWin();
            Requests["raidloss"] = new RaidLoss();
            Requests["updateraidfleets"] = new UpdateRaidFleets();
            Requests["updateraidsystem"] = new UpdateRaidSystem();
            Requests["raidrestartsearch"] = new RaidRestart();
            Requests["raidremovedfromqueue"] = new RaidRemoveFromQueue();
            Requests["out.pingraid"] = new VerificationResponse();

            Requests["scrapprize"] = new ScrapRaidPrize();
            Requests["moneyprize"] = new MoneyRaidPrize();
            Requests["fleetsprize"] = new FleetsRaidPrize();
            Requests["cardprize"] = new CardRaidPrize();
            Requests["raidprizes"] = new RaidPrizes();
            Requests["raidreturnto"] = new RaidReturnTo();
            Requests["out.pricelist"] = new PriceList();

            Requests["out.config"] = new Data.Config();

            Requests["out.createcard"] = new CreateCardResponse();
            Requests["out.autodisenchant"] = new DisenchantAllCardsResponse();
            Requests["out.disenchantcard"] = new DisenchantCardResponse();
            Requests["achievementcall"] = new AchievementCall();
            Requests["boosterreward"] = new BoosterReward();
            Requests["scrapreward"] = new ScrapReward();
            Requests["moneyreward"] = new MoneyReward();
            Requests["cardreward"] = new CardReward();

            Requests["out.reset_achievements"] = new ResetAchievements();
            Requests["refundproceed"] = new ProceedRefund();

            Requests["out.raidkeys"] = new RaidKeysResponse();

            Requests["out.grantemail"] = new GrantEmailResponse();

            Requests["out.completetutorial"] = new CompleteTutorialResponse();

            Requests["out.dlcunlock"] = new UnlockDLCResponse();

            Requests["out.referralparams"] = new ReferralGlobalParams();
            // These four status keys map to ReferalsInfoResponse, each with its own instance.
            Requests["referalstatus"] = new ReferalsInfoResponse();
            Requests["newbiestatus"] = new ReferalsInfoResponse();
            Requests["traineestatus"] = new ReferalsInfoResponse();
            Requests["professionalstatus"] = new ReferalsInfoResponse();
            Requests["out.trainingfinished"] = new ReferralTrainingEndEvent();
            Requests["out.traineefinished"] = new ReferralTrainingEndForMentorEvent();
            Requests["out.trainingfailed"] = new ReferralTrainingFailedEvent();
            Requests["out.usereferralcode"] = new UseReferalCodeEvent();
            // Overwrites the FriendUpdate entry set earlier, so friendupdate messages are built
            // from FriendUpdateEvent after every Initialize.
            Requests["friendupdate"] = new FriendUpdateEvent();

            Requests["out.achievement.list"] = new AllMobileAchievements();
            Requests["out.achievement.state"] = new UpdateMobileAchievement();

            Requests["out.videotutorial"] = new GotVideoTutorialsResponse();

            if (!sameSession)
            {

                // Saved values take priority over the current Prefs fields; any key never saved
                // leaves its field unchanged.
                this.LoadPrefs();
                // Replaces the saved server name just loaded, so after a full Initialize
                // ServerName always comes from PrefsManager.
                Prefs.ServerName = PrefsManager.Instance.GameServer;
            }
        }

        /// <summary>
        /// Finds the prototype by the message's type string and asks it to build a response from
        /// the JSON. The second argument is true only for the collection type. A message with no
        /// type field, or with an unregistered type, gets a new EmptyResponse rather than null.
        /// </summary>
        public IResponse CreateResponse(JSONObject obj)
        {
            if (obj.HasField("type"))
            {
                var type = obj["type"].str;
                if (Requests.ContainsKey(type))
                {
                    // Example: {"type":"card",...} calls the Card prototype's Create(obj, false),
                    // while {"type":"collection",...} calls the Deck prototype's Create(obj,
                    // true).
                    return Requests[type].Create(obj, type == "collection");
                }
            }

            return new EmptyResponse();
        }

        /// <summary>
        /// Logout handler; the payload is ignored. A full Initialize replaces every entry,
        /// including the authorization ones, and reloads Prefs from storage.
        /// </summary>
        private void OnNewSession(CustomObject unused)
        {
            Initialize();
        }

        /// <summary>
        /// Main socket disconnect handler. Initialize(true) keeps the current out.authorization and
        /// authorizationerror instances and skips the Prefs reload, but AuthorizationState still
        /// returns to NotAuthorized.
        /// </summary>
        private void OnDisconnect(CustomObject obj)
        {
            Initialize(true);
        }


        /// <summary>
        /// Runs a locally built message as if it had arrived: the registered prototype's Init
        /// builds an object from the JSON, and Perfom is called on it before this method returns. A
        /// null argument, a missing type field or an unregistered type is ignored silently.
        /// </summary>
        public void SelfRequest(JSONObject json)
        {
            if (json == null)
            {
                return;
            }

            string type = null;
            // If the type field is absent, the failure callback sets type to null so the check
            // below rejects the message.
            json.GetField(ref type, "type", (string s) =>
            {
                type = null;
            });
            if (type == null || !Requests.ContainsKey(type))
            {
                return;
            }

            // The lookup goes through the singleton's Requests, and the object returned by Init,
            // not the stored prototype, is the one performed.
            var result = SimpleSingleton<GlobalManager>.Instance.Requests[type].Init(json);
            result.Perfom();
        }
        /// <summary>
        /// Like the JSON overload, but first parses the TextAsset's text. There is no guard here,
        /// so the asset must name a registered type: a missing type leaves type null and the lookup
        /// throws ArgumentNullException, and an unknown type throws KeyNotFoundException.
        /// </summary>
        public void SelfRequest(TextAsset text)
        {
            string type = null;
            JSONObject jso = JSONObject.Create(text.text, -2, false, false);
            jso.GetField(ref type, "type", (string s) =>
            {
                type = null;
            });
            var result = Requests[type].Init(jso);
            result.Perfom();
        }
        /// <summary>
        /// Writes all four Prefs fields under their keys and then calls Save, so they are stored
        /// together.
        /// </summary>
        public void SavePrefs()
        {
            CustomPlayerPrefs.SetString(SERVER_KEY, Prefs.ServerName);
            CustomPlayerPrefs.SetString(LOGIN_KEY, Prefs.ClientId);
            CustomPlayerPrefs.SetString(PLAYER_LOGIN_KEY, Prefs.Login);
            CustomPlayerPrefs.SetString(PASS_KEY, Prefs.Password);
            CustomPlayerPrefs.Save();
        }
        /// <summary>
        /// Each read falls back to the field's current value. Called by a full Initialize, which
        /// then overwrites ServerName with PrefsManager's game server.
        /// </summary>
        public void LoadPrefs()
        {
            Prefs.ServerName = CustomPlayerPrefs.GetString(SERVER_KEY, Prefs.ServerName);
            Prefs.ClientId = CustomPlayerPrefs.GetString(LOGIN_KEY, Prefs.ClientId);
            Prefs.Login = CustomPlayerPrefs.GetString(PLAYER_LOGIN_KEY, Prefs.Login);
            Prefs.Password = CustomPlayerPrefs.GetString(PASS_KEY, Prefs.Password);
        }

        /// <summary>
        /// Diagnostics only: logs once per scene change and logs slow frames. The deltaTime
        /// argument is not used; the lag check reads Unity's Time.deltaTime instead.
        /// </summary>
        public void UpdateT(float deltaTime)
        {
            // Example: after a move from a menu scene to a battle scene, the names differ on one
            // tick and the change is logged, then they match again until the next switch.
            if (_currentScene != ResourceManager.Instance.GetLoadedSceneName())
            {
                ScLogger.I("Scene changed from: " + _currentScene + " to: " + ResourceManager.Instance.GetLoadedSceneName(), ScLogger.ModuleType.UserInteraction);
                // Storing the new name is what limits logging to one entry per scene change.
                _currentScene = ResourceManager.Instance.GetLoadedSceneName();
            }

            // A frame longer than 0.2 seconds means under 5 frames per second; for example, a 0.35
            // second frame logs "FPS LAG: 0.35".
            if (Time.deltaTime > 0.2f)
            {
                ScLogger.I("FPS LAG: " + Time.deltaTime, ScLogger.ModuleType.Unity);
            }
        }
    }
}
