/*
 * Holds the signed-in player's profile as parsed from a server response: currencies, boosters,
 * raid keys, rank and rating, contact and platform account ids, avatar, and the tutorials with
 * their completion flags. Init fills every field from JSON, using defaults for absent keys, and
 * must run before Perfom, which acts on the parsed state. Perfom reports the first login to
 * analytics and can force the fixed tutorial ids to complete. It then picks the next tutorial,
 * decides whether tutorial games are finished, applies the merge status and broadcasts
 * UserstateUpdated. The tutorial helpers all read the same Tutorials list, and the nested Money
 * class keeps budgets per currency id.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Plugins;
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Localization;
using Assets.Scripts.Raid;

namespace Assets.Scripts.Game.Data
{
    public class UserState : BaseResponse
    {
        public const string CREDITS_KEY = "credits";
        /// <summary>
        /// JSON key for the boosters count read in Init.
        /// </summary>
        public const string BOOSTERS_KEY = "boosters";
        public const string SCRAP_KEY = "scrap";
        private const string HAVE_EMAIL_KEY = "have_email";
        private const string EMAIL_KEY = "email";
        private const string GOOGLE_ID = "google_pgs_uid";
        private const string APPLE_GAME_CENTER_ID = "apple_gc_uid";
        private const string AVATAR_KEY = "avatar";

        /// <summary>
        /// Init assigns this when the payload has no avatar or an empty one; as a static field,
        /// changing it affects every later Init.
        /// </summary>
        public static string ProfileAvatarDefaultName = "avatar_sc_basic1";

        /// <summary>
        /// Falls back to CurrentSeason in Init when the payload omits it.
        /// </summary>
        private int _registrationSeason;

        private Money _money = new Money();
        private string _name;
        private string _uid;
        private int _rank;
        private int _elo;
        private int _stars;
        private int _starsMax;
        private bool _online;
        private string _roomId;

        private int _boostersCount;

        private bool _steamFriend;

        /// <summary>
        /// Raw merge status code that Perfom passes to MergeToSteamAccountController; it defaults
        /// to MergeStatusCode.Unmerged when the field is absent.
        /// </summary>
        private int _mergeStatus;

        private int _raidKeysCount;

        /// <summary>
        /// Perfom sets this to the negation of the result of MainMenuManager.GetPlayerInfo().
        /// </summary>
        public bool ShortRequest;

        private bool _haveEmail;

        /// <summary>
        /// Server-reported flag that defaults to true when the field is missing, so it can differ
        /// from HaveAccountEmail, which is derived from the stored address.
        /// </summary>
        public bool HaveEmail
        {
            get { return _haveEmail; }
        }

        public bool HaveAccountEmail
        {
            get { return !string.IsNullOrEmpty(_email); }
        }

        private string _email;
        private string _avatar;
        private string _googlePlayAccountId;
        private string _gameCenterAccountId;

        public string Avatar
        {
            get { return _avatar; }
        }

        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }

        public string GooglePlayAccountId
        {
            get { return _googlePlayAccountId; }
        }

        public string AppleGameCenterAccountId
        {
            get { return _gameCenterAccountId; }
        }

        private List<Tutorial> _tutorials = new List<Tutorial>();

        /// <summary>
        /// Rank starts at -1 until either Init sets it; the JSON Init uses 0 when the rank field is
        /// missing, not -1.
        /// </summary>
        public UserState()
        {
            _rank = -1;
        }

        public string Name
        {
            get { return _name; }
        }

        public void SetNewName(string name)
        {
            _name = name;
        }

        public void UpdateProfileAvatar(string avatar)
        {
            _avatar = avatar;
        }

        public int GetMoneyBudget(string currencyId)
        {
            return _money.GetBudget(currencyId);
        }

        public void SetMoneyBudget(string currencyId, int amount)
        {
            _money.SetBudget(currencyId, amount);
        }

        public void UpdateMoney(JSONObject obj)
        {
            _money.Init(obj);
        }

        public int BoostersCount
        {
            get { return _boostersCount; }
            set { _boostersCount = value; }
        }

        public int RaidKeysCount
        {
            get { return _raidKeysCount; }
            set { _raidKeysCount = value; }
        }

        public int Elo
        {
            get { return _elo; }
        }

        public int Rank
        {
            get { return _rank; }
            set { _rank = value; }
        }

        public string Uid
        {
            get { return _uid; }
        }

        public int StarsMax
        {
            get { return _starsMax; }
            set { _starsMax = value; }
        }

        public int Stars
        {
            get { return _stars; }
            set { _stars = value; }
        }

        public bool Online
        {
            get { return _online; }
        }

        public List<Tutorial> Tutorials
        {
            get { return _tutorials; }
            set { _tutorials = value; }
        }

        public string RoomId
        {
            get { return _roomId; }
        }

        public bool IsSteamFriend
        {
            get { return _steamFriend; }
        }

        public int RegistrationSeason
        {
            get { return _registrationSeason; }
        }

        /// <summary>
        /// Read live from the response registered under out.authorization in
        /// GlobalManager.Requests, so that response must be registered before this is read,
        /// including by the registration_season fallback in Init.
        /// </summary>
        public int CurrentSeason
        {
            get
            {
                LobbyAuthorization login =
                    GlobalManager.Instance.Requests["out.authorization"] as LobbyAuthorization;
                return login.CurrentSeason;
            }
        }

        /// <summary>
        /// Stores the id as the Google Play account id; a null or empty id is ignored and the
        /// previous value stays.
        /// </summary>
        public void SetNewUserId(string uid)
        {
            if (string.IsNullOrEmpty(uid))
            {
                return;
            }

            _googlePlayAccountId = uid;
        }

        /// <summary>
        /// Tutorials is cleared first, so a payload without a tutorials array ends with an empty
        /// list. Each GetField call passes a callback that supplies the default when the key is
        /// absent; for example, a missing email becomes an empty string.
        /// </summary>
        public override IResponse Init(JSONObject json)
        {
            Tutorials.Clear();
            if (json.HasField(TYPE_KEY_TUTORIALS))
            {
                JSONObject jsonArray = json[TYPE_KEY_TUTORIALS];
                if (jsonArray.IsArray)
                {
                    for (int i = 0; i < jsonArray.Count; ++i)
                    {
                        Tutorials.Add(new Tutorial().Init(jsonArray[i]) as Tutorial);
                    }
                }
            }


            json.GetField(ref _boostersCount, BOOSTERS_KEY, s => _boostersCount = 0);
            json.GetField(ref _raidKeysCount, TYPE_KEY_RAID_TIKETS_COUNT, s => _raidKeysCount = 0);
            // The money object is passed as is; Money.Init keeps the existing budgets when it is
            // null.
            UpdateMoney(json[TYPE_KEY_MONEY]);

            json.GetField(ref _name, TYPE_KEY_NAME, s => _name = null);
            json.GetField(ref _uid, "uid", s => _uid = null);
            json.GetField(ref _roomId, TYPE_KEY_ROOMID, s => _roomId = null);
            json.GetField(ref _rank, TYPE_KEY_RANK, s => _rank = 0);
            json.GetField(ref _stars, TYPE_KEY_STARS, s => _stars = 0);
            json.GetField(ref _mergeStatus, TYPE_KEY_MERGE_STATUS, s => _mergeStatus = (int)MergeStatusCode.Unmerged);
            json.GetField(ref _starsMax, TYPE_KEY_STARS_MAX, s => _starsMax = 0);
            json.GetField(ref _elo, TYPE_KEY_ELO, s => _elo = 0);
            json.GetField(ref _online, TYPE_KEY_ONLINE, s => _online = false);
            json.GetField(ref _haveEmail, HAVE_EMAIL_KEY, s => _haveEmail = true);
            json.GetField(ref _email, EMAIL_KEY, s => _email = string.Empty);
            json.GetField(ref _avatar, AVATAR_KEY, s => _avatar = string.Empty);
            json.GetField(ref _googlePlayAccountId, GOOGLE_ID, s => _googlePlayAccountId = string.Empty);
            json.GetField(ref _gameCenterAccountId, APPLE_GAME_CENTER_ID, s => _gameCenterAccountId = string.Empty);

            // An empty avatar, including the empty-string default, is replaced with
            // ProfileAvatarDefaultName.
            if (string.IsNullOrEmpty(_avatar))
            {
                _avatar = ProfileAvatarDefaultName;
            }

            // A non-empty email becomes the stored login, and prefs are saved immediately.
            if (!string.IsNullOrEmpty(_email))
            {
                GlobalManager.Instance.Prefs.Login = _email;
                GlobalManager.Instance.SavePrefs();
            }

            // The default is the current season, which depends on the authorization response
            // described above.
            json.GetField(ref _registrationSeason, "registration_season", s =>
                _registrationSeason = CurrentSeason);

            json.GetField(ref _steamFriend, TYPE_KEY_STEAM_FRIEND, s => _steamFriend = false);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

            return this;
        }

        /// <summary>
        /// Sets only these four fields and leaves money, tutorials and every other field untouched.
        /// </summary>
        public void Init(string name, string uid, int rank, bool online)
        {
            _name = name;
            _uid = uid;
            _rank = rank;
            _online = online;
        }

        public override IResponse CreateInstance()
        {
            return new UserState();
        }

        /// <summary>
        /// The analytics block runs only while LoggedIn is false and then sets it, so repeated
        /// user-state responses report the session start once.
        /// </summary>
        public override void Perfom()
        {
            if (!MainMenuManager.Instance.LoggedIn)
            {
                MainMenuManager.Instance.LoggedIn = true;
                AnalyticsController.Instance.Identify(null, _name, Uid);
                var _event = "starcrusade";
                var data = new Dictionary<string, object> { { Infinario.Constants.ID_USER, Uid } };
                Tributit.Tributit.Track(_event, data, null);

                AnalyticsController.Instance.TrackSessionStart();
                ConcreteAnalyticsEvents.SHEnterGameClient();
            }

            // Forced completion runs before PerformTutorials, so these ids are not chosen as the
            // next tutorial. Each call also reports the completion through the connection handler
            // with skipped set to false, and ids absent from Tutorials are ignored.
            if (UnitySingleton<PrefsManager>.Instance.SkipTutorial)
            {
                CompleteTutorial("tutorial_1", false);
                CompleteTutorial("tutorial_2", false);
                CompleteTutorial("tutorial_3", false);
                CompleteTutorial("tutorial_4", false);
                CompleteTutorial("tutorial_5", false);
                CompleteTutorial("tutorial_6", false);
            }
            PerformTutorials();
            GetStartScene();
            ShortRequest = !MainMenuManager.Instance.GetPlayerInfo();

            SimpleSingleton<MergeToSteamAccountController>.Instance.SetMergeStatus(_mergeStatus, false);

            // Listeners are notified last, after the tutorials, the start scene flag and the merge
            // status reflect this state.
            EventsManager.Notify(Events.EventTypes.UserstateUpdated, new Events.CustomObject(this), this);
        }

        /// <summary>
        /// Passes every incomplete tutorial id to TutorialScenarios, which returns the first
        /// presented scenario or null.
        /// </summary>
        public void PerformTutorials()
        {
            if (AnyNonCompletedTutorials())
            {
                TutorialScenario tutorialWeNeed = SimpleSingleton<TutorialScenarios>.Instance.FirstPresentedScenario(NonCompleteTutorialIds());

                // Если не нашли то не надо и тутор запускать, типа обучение не доступно на данном девайсе
                if (tutorialWeNeed != null)
                {
                    SimpleSingleton<TutorialsController>.Instance.ForceSetNextTutorial(tutorialWeNeed);
                }
            }
        }

        /// <summary>
        /// Sets TutorialGamesFinished to false only when the first incomplete tutorial id contains
        /// the character 1, 2 or 3, as a substring test on the whole id. For example, tutorial_2
        /// gives false, while tutorial_5 or having no incomplete tutorials gives true.
        /// </summary>
        public void GetStartScene()
        {
            if (AnyNonCompletedTutorials())
            {
                if (NonCompleteTutorialIds().Count > 0)
                {
                    if (NonCompleteTutorialIds()[0].Contains("3") ||
                        NonCompleteTutorialIds()[0].Contains("2") ||
                        NonCompleteTutorialIds()[0].Contains("1"))
                    {
                        MainMenuManager.Instance.TutorialGamesFinished = false;
                        return;
                    }
                }
            }

            MainMenuManager.Instance.TutorialGamesFinished = true;
        }

        /// <summary>
        /// Expects a tutorial with this id in the list; when there is none, Find returns null and
        /// reading Completed throws.
        /// </summary>
        public bool IsTutorialCompleted(string id)
        {
            return Tutorials.Find(t => { return t.TutorialId == id; }).Completed;
        }

        public bool AnyNonCompletedTutorials()
        {
            return Tutorials.Any(tutorial => !tutorial.Completed);
        }

        /// <summary>
        /// Keeps list order, which is the order of the tutorials array in the payload, so index 0
        /// is the first incomplete tutorial.
        /// </summary>
        public List<string> NonCompleteTutorialIds()
        {
            List<string> resultList = new List<string>();

            foreach (Tutorial tutorial in Tutorials)
            {
                if (!tutorial.Completed)
                {
                    resultList.Add(tutorial.TutorialId);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Call only when AnyNonCompletedTutorials is true; First throws when the list is empty or
        /// every tutorial is completed.
        /// </summary>
        public string FirstNonCompleteTutorialId()
        {
            return Tutorials.First(tutorial => !tutorial.Completed).TutorialId;
        }

        /// <summary>
        /// Marks the tutorial complete locally and reports it through the connection handler,
        /// passing whether it was skipped; an unknown id does nothing.
        /// </summary>
        public void CompleteTutorial(string id, bool skipped)
        {
            Tutorial tutor = Tutorials.FirstOrDefault(tutorial => tutorial.TutorialId == id);
            if (tutor != null)
            {
                tutor.Completed = true;
                MainMenuManager.Instance.ConnectionHandler.CompleteTutorial(id, skipped);
            }
        }

        /// <summary>
        /// Only incomplete tutorials are reported, each as skipped; the loop changes Completed
        /// flags and not the list itself, so the foreach stays valid.
        /// </summary>
        public void SkipAllTutorials()
        {
            foreach (Tutorial tutorial in Tutorials)
            {
                if (!tutorial.Completed)
                {
                    CompleteTutorial(tutorial.TutorialId, true);
                }
            }
        }

        /// <summary>
        /// Marks the tutorial complete locally without reporting through the connection handler; an
        /// unknown id does nothing.
        /// </summary>
        public void CompleteTutorial(string id)
        {
            Tutorial tutor = Tutorials.FirstOrDefault(tutorial => tutorial.TutorialId == id);
            if (tutor != null)
            {
                tutor.Completed = true;
            }
        }

        /// <summary>
        /// Budgets keyed by currency id; an unknown id reads as 0.
        /// </summary>
        public class Money
        {
            private Dictionary<string, int> _money = new Dictionary<string, int>();

            public int GetBudget(string currencyId)
            {
                if (_money.ContainsKey(currencyId))
                {
                    return _money[currencyId];
                }

                return 0;
            }

            /// <summary>
            /// Adds the id, or overwrites the amount it already has.
            /// </summary>
            public void SetBudget(string currencyId, int amount)
            {
                _money[currencyId] = amount;
            }

            /// <summary>
            /// A null object, or one with no keys, keeps the current budgets; otherwise every
            /// budget is replaced by the object's keys. For example, {credits: 50} leaves only
            /// credits at 50, and every other id then reads 0.
            /// </summary>
            public void Init(JSONObject json)
            {
                if (json == null || json.keys == null)
                {
                    return;
                }

                _money.Clear();

                foreach (string key in json.keys)
                {
                    int count = 0;
                    json.GetField(ref count, key, name => count = 0);

                    _money.Add(key, count);
                }
            }
        }
    }
}
