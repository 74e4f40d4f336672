/*
 * Holds the strings the client shares with its servers: base addresses, endpoint paths, message
 * names and the field keys inside messages. The three base-address properties are recomputed on
 * every read from two singletons. The server name in GlobalManager's preferences selects either
 * the live branch or a development host built from that name. On the live branch, a URL held by
 * UrlsReceiver replaces the built-in fallback whenever it is not null. Endpoint properties append
 * a path to one of those bases, so they follow any change of server name or received URL.
 * Everything else is a compile-time constant, and many message names come as an in. and out. pair.
 */
using UnityEngine;

namespace Assets.Scripts.ClientServerInteraction
{
  public static class ClientServerConst
  {
    /// <summary>
    /// Being const, the value is inlined into each caller at compile time and can serve as a switch
    /// case label; nothing in this class compresses data, it only carries the label.
    /// </summary>
    public const string DEFAULT_COMPRESSION_TYPE = "zip/base64/json";

    /// <summary>
    /// These three keys are static fields rather than const, so they are read at run time, can be
    /// reassigned from outside the class, and cannot be used as switch case labels.
    /// </summary>
    public static string WEB_URL_KEY = "web";
    public static string API_URL_KEY = "api";
    public static string WSOCKET_URL_KEY = "wsocket";
    /// <summary>
    /// Returns one fixed address whatever server is selected, unlike the three base properties
    /// below, which branch on the server name.
    /// </summary>
    public static string SC_URLS { get { return "https://cardgame.example/sc_urls"; } }
    /// <summary>
    /// Resolved on each read rather than once, so a new ServerName or a newly received socket URL
    /// shows up at the next access. Example: with ServerName equal to live and SocketUrl still
    /// null, the built-in live address is returned; once SocketUrl is set, it is returned verbatim
    /// instead.
    /// </summary>
    public static string MAIN_SOCKET_URL { get {
        // String == is an ordinal, case-sensitive comparison, so only the exact lowercase value of
        // LIVE_SERVER_KEY selects the live branch; a name such as Live falls through to the
        // development pattern.
        if (Assets.Scripts.Engine.SimpleSingleton<Assets.Scripts.Game.GlobalManager>.Instance.Prefs.ServerName == LIVE_SERVER_KEY)
        {
          // Only null counts as missing: an empty received URL would be returned as it is, and no
          // trailing slash is added to a received value.
          if (Assets.Scripts.Engine.SimpleSingleton<Assets.Scripts.Engine.UrlsReceiver>.Instance.SocketUrl != null)
          {
            return Assets.Scripts.Engine.SimpleSingleton<Assets.Scripts.Engine.UrlsReceiver>.Instance.SocketUrl; 
          }
          // The fallback ends with a slash because GAME_SOCKET_URL and SPECTATOR_SOCKET_URL append
          // their segment with no separator.
          return "https://socket.cardgame.example/";
        }
        // Any other server name is spliced in as a single host label just before the development
        // suffix, so the name qa becomes the label right before that suffix; received URLs are
        // never consulted on this branch.
        return "https://socket.cardgame." + Assets.Scripts.Engine.SimpleSingleton<Assets.Scripts.Game.GlobalManager>.Instance.Prefs.ServerName + ".dev.example/";
			}
    }
    /// <summary>
    /// Makes the same three-way choice as the socket base but reads ApiUrl; it is the base for
    /// crash reporting and every authorize/ endpoint below, so all of those switch between live and
    /// development together.
    /// </summary>
    public static string AUTH_SERVER_URL { get {
        if (Assets.Scripts.Engine.SimpleSingleton<Assets.Scripts.Game.GlobalManager>.Instance.Prefs.ServerName == LIVE_SERVER_KEY)
        {
          if (Assets.Scripts.Engine.SimpleSingleton<Assets.Scripts.Engine.UrlsReceiver>.Instance.ApiUrl != null)
          {
            return Assets.Scripts.Engine.SimpleSingleton<Assets.Scripts.Engine.UrlsReceiver>.Instance.ApiUrl; 
          }
          // Used on the live branch until UrlsReceiver holds a non-null ApiUrl; it ends with a
          // slash for the same concatenation reason as the socket fallback.
          return "https://api.cardgame.example/";
        }
        // Mirrors the socket and web development patterns and differs from them only in the first
        // host label.
        return "https://api.cardgame." + Assets.Scripts.Engine.SimpleSingleton<Assets.Scripts.Game.GlobalManager>.Instance.Prefs.ServerName + ".dev.example/";
      }
    }
    /// <summary>
    /// Base for LOCK_URL and REGISTRATION_URL; it resolves like the other two bases, with WebUrl as
    /// the received override.
    /// </summary>
    public static string MAIN_SERVER_URL { get {
        if (Assets.Scripts.Engine.SimpleSingleton<Assets.Scripts.Game.GlobalManager>.Instance.Prefs.ServerName == LIVE_SERVER_KEY)
        {
          if (Assets.Scripts.Engine.SimpleSingleton<Assets.Scripts.Engine.UrlsReceiver>.Instance.WebUrl != null)
          {
            return Assets.Scripts.Engine.SimpleSingleton<Assets.Scripts.Engine.UrlsReceiver>.Instance.WebUrl;
          }
          // The trailing slash matters, since LOCK_URL and REGISTRATION_URL concatenate their
          // segment directly onto this value.
          return "https://cardgame.example/";
        }
        return "https://cardgame." + Assets.Scripts.Engine.SimpleSingleton<Assets.Scripts.Game.GlobalManager>.Instance.Prefs.ServerName + ".dev.example/";
      }
    }
    /// <summary>
    /// Path properties rebuild the string from the current base on every read and cache nothing, so
    /// a URL received after start-up is picked up by the next access.
    /// </summary>
    public static string LOCK_URL { get { return MAIN_SERVER_URL + "lock"; } }
    /// <summary>
    /// Crash reports go under the API base, not the web base, so they follow ApiUrl rather than
    /// WebUrl.
    /// </summary>
    public static string SEND_CRASH_URL { get { return AUTH_SERVER_URL + "sendcrash"; } }
    public static string REGISTRATION_URL { get { return MAIN_SERVER_URL + "registration"; } }
    /// <summary>
    /// The authorize/ variants differ only in their last segment, and because all of them read
    /// AUTH_SERVER_URL, they always point at the same host.
    /// </summary>
    public static string MAIL_AUTHORIZATION_URL { get { return AUTH_SERVER_URL + "authorize/mailservices"; } }
    public static string AUTHORIZATION_URL { get { return AUTH_SERVER_URL + "authorize/steam"; } }
    public static string FAKE_AUTHORIZATION_URL { get { return AUTH_SERVER_URL + "authorize/fakesteam"; } }
    public static string GUEST_AUTHORIZATION_URL { get { return AUTH_SERVER_URL + "authorize/anonymous"; } }
    public static string GPS_AUTHORIZATION_URL { get { return AUTH_SERVER_URL + "authorize/ggs"; } }
    public static string GC_AUTHORIZATION_URL { get { return AUTH_SERVER_URL + "authorize/agc"; } }
    /// <summary>
    /// Game rooms and spectating share one socket base and differ only in the appended segment.
    /// </summary>
    public static string GAME_SOCKET_URL { get { return MAIN_SOCKET_URL + "room"; } }
    public static string SPECTATOR_SOCKET_URL { get { return MAIN_SOCKET_URL + "spectate"; } }
    public const string EVVONIX_GAME_NAME = "starcrusade";
    /// <summary>
    /// Declared after the properties that read it; C# resolves constants regardless of declaration
    /// order, so its position has no effect.
    /// </summary>
    public const string LIVE_SERVER_KEY = "live";

    //main keys
    public const string CHANNEL_ID_KEY = "channel_id";
    public const string CLIENT_LOG_KEY = "client_log";

    /// <summary>
    /// These are field-name keys rather than message names and carry no in. or out. prefix.
    /// Singular and plural forms such as connection_id and connection_ids are distinct strings and
    /// are not interchangeable.
    /// </summary>
    public const string CONNECTION_ID_KEY = "connection_id";
    public const string CONNECTION_IDS_KEY = "connection_ids";
    public const string CHANNEL_IDS_KEY = "channel_ids";
    public const string PATH_KEY = "path";
    public const string SID_KEY = "sid";
    public const string LANGUAGE_KEY = "language";
    
    public const string CRASH_KEY = "crash";
    public const string TYPE_KEY = "type";

    public const string EMAIL_KEY = "email";

    public const string STAGE_KEY = "stage";

    public const string AVATARS_KEY = "avatars";
    /// <summary>
    /// Holds the same string as UNIQUE_ID_KEY, VIDEO_TUTORIALS_ID_KEY and AMAZON_STORE_UID_KEY; the
    /// separate constants differ only in name, not in the field they match.
    /// </summary>
    public const string AVATARS_UID_KEY = "uid";

    public const string PROFILE_LEVELS_KEY = "levels";
    public const string PROFILE_REWARDS_KEY = "rewards";
    public const string PROFILE_REWARDS_ITEMS_KEY = "items";
    public const string PROFILE_REWARDS_ITEMS_KIND_KEY = "kind";
    public const string PROFILE_REWARD_FACTION_KEY = "faction";

    public const string TRANSLATIONS_KEY = "translations";
    /// <summary>
    /// The value is the literal word key; the first KEY in the constant's name is the field's own
    /// name.
    /// </summary>
    public const string TRANSLATIONS_KEY_KEY = "key";
    public const string TRANSLATIONS_KEYS_KEY = "keys";
    public const string TRANSLATIONS_MESSAGE_KEY = "message";
    /// <summary>
    /// The constant name is singular but the value is plural: the field matched is locales.
    /// </summary>
    public const string TRANSLATIONS_LOCALE_KEY = "locales";

    public const string ADDRESS_KEY = "address";  

    public const string SUBSCRIBE_KEY = "subscribe";  
    
    public const string CUSTOMIZABLE_KEY = "customizable";

    public const string BASIC_KEY = "basic";
    
    public const string MARKET_KEY = "market";

    public const string TYPE_KEY_SHORT = "short";

    /// <summary>
    /// Field key distinct from DEFAULT_COMPRESSION_TYPE, which holds a value rather than a field
    /// name.
    /// </summary>
    public const string COMPRESSOR_KEY = "compressor";

    //DLC

    public const string IN_UNLOCK_DLC = "in.dlcunlock";
    public const string OUT_UNLOCK_DLC = "out.dlcunlock";
    public const string CHECK_UNLOCKED_DLC = "in.dlccheck";
    public const string DLC_ID_KEY = "dlc_id";

    // tutorial

    public const string IN_TUTORIAL_NEXT_STEP = "in.tutorialnextstep";
    /// <summary>
    /// Tutorial scenario names from here through OUT_ENABLE_UI_ELEMENT have no direction prefix
    /// even though their constants start with OUT_. The constant-name prefix and the value prefix
    /// are independent, so neither can be derived from the other.
    /// </summary>
    public const string OUT_TUTORIAL_NEXT_STEP = "out.tutorialnextstep";

    public const string OUT_INIT_SCENARIO = "init_scenario";
    public const string OUT_SHOW_ELEMENT = "show_element";
    public const string OUT_SCENARION_MESSAGES = "scenario_messages";
    public const string OUT_SCENARION_MESSAGE = "scenario_message";
    public const string OUT_SCENARION_MESSAGE_CALLBACK = "scenario_message_callback";
    public const string OUT_HIGHLIGHT_ARROW = "highlight_arrow";
    public const string OUT_HIGHLIGHT_FRAME = "highlight_frame";
    /// <summary>
    /// The constant's name and its value diverge here, and only the value text_pulse is compared.
    /// </summary>
    public const string OUT_HIGHLIGHT_TEXT = "text_pulse";
    public const string OUT_VALID_MULLIGAN = "valid_mulligan";
    public const string OUT_CARDS_ON_HANDS_LIMITER = "cardsonhandslimiter";
    public const string OUT_ENERGY_GAIN = "addenergy";
    public const string OUT_ENABLE_UI_ELEMENT = "ui_enable";

    // user authorization

    public const string IN_USE_PROMO_CODE = "in.usepromocode";
    public const string OUT_USE_PROMO_CODE = "out.usepromocode";
    public const string TYPE_KEY_PROMOCODE = "promocode";

    /// <summary>
    /// The authorization error name is a bare string beside the prefixed pair, and matching it
    /// needs its own comparison.
    /// </summary>
    public const string IN_AUTHORIZATION_TYPE_KEY = "in.authorization";
    public const string OUT_AUTHORIZATION_TYPE_KEY = "out.authorization";
    public const string AUTHORIZATION_ERROR = "authorizationerror";

    public const string IN_ROOM_AUTHORIZATION_TYPE_KEY = "in.roomauthorization";
    public const string OUT_ROOM_AUTHORIZATION_TYPE_KEY = "out.roomauthorization";

    public const string IN_ROOM_SPECTATOR_TYPE_KEY = "in.spectatorconnect";
    public const string OUT_ROOM_SPECTATOR_TYPE_KEY = "out.spectatorconnect";

    public const string IN_GET_SPECTATOR_KEY_TYPE_KEY = "in.getspectatorkey";
    public const string OUT_GET_SPECTATOR_KEY_TYPE_KEY = "out.getspectatorkey";

    /// <summary>
    /// Reconnect uses a dotted form with in., out. and event. variants on one shared path; this
    /// event. form is the only event.-prefixed value in the class.
    /// </summary>
    public const string IN_RECONNECT_REQUEST = "in.server.socket.main.reconnect";
    public const string OUT_RECONNECT_REQUEST = "out.server.socket.main.reconnect";
    public const string EVENT_RECONNECT_REQUEST = "event.server.socket.main.reconnect";

    public const string OUT_SCPECTATOR_COUNT_UPDATE = "out.updatespectatorcount";


    //log

    public const string LOG_DEPLOY = "log.deploy";
    /// <summary>
    /// Log entry kinds use a log. prefix, separate from in. and out. LOG_RESULT further down is the
    /// bare string result and equals OUT_RESULT.
    /// </summary>
    public const string LOG_DAMAGE = "log.damage";
    public const string LOG_ATTACK = "log.attack";
    public const string LOG_SKILL = "log.skill";
    public const string LOG_COMMON = "log.common";
    public const string LOG_TACTIC = "log.tactic";
    public const string LOG_HEAL = "log.heal";
    public const string LOG_PUTCARD = "log.putcard";
    public const string LOG_DESTROY = "log.destroy";

    public const string IS_FIRST_LOGIN = "first_login";

    public const string OUT_FIREPOWER = "firepower";
    public const string OUT_EFFECTACTION = "castpositive";
    public const string OUT_SOAK = "soak";


    public const string LAST_ROOM_ID = "last_room_id";
    public const string LAST_USER_ID = "last_user_id";

    public const string MESSAGE = "message";
    public const string FROM_USER = "from_user";

    //game relation place

    public const string OUT_USERSTATE = "userstate";
    /// <summary>
    /// Game-state names in this group carry no direction prefix, unlike the in./out. pairs that
    /// follow them.
    /// </summary>
    public const string OUT_GAME_OPPONENTS = "gameopponents";
    public const string OUT_GAME_VARIANTS = "variants";
    public const string OUT_GAME_ACTION_INFO = "actioninfo";
    public const string OUT_SELECTION_EVENT = "selection";

    public const string IN_PLAYER_CARDS = "in.mycards";
    public const string OUT_PLAYER_CARDS = "out.mycards";

    public const string IN_PLAYER_HEROES = "in.myheroes";
    public const string OUT_PLAYER_HEROES = "out.availableheroes";

    public const string IN_AVAILABLE_HEROES = "in.availableheroes";
    public const string OUT_AVAILABLE_HEROES = "out.myheroes";

    public const string IN_AVAILABLE_HERO_SKILLS = "in.availableheroskills";
    public const string OUT_AVAILABLE_HERO_SKILLS = "out.availableheroskills";

    public const string IN_AVAILABLE_OBJECTS = "in.availableobjects";
    public const string OUT_AVAILABLE_OBJECTS = "out.availableobjects";

    public const string OUT_AFFECTEDOBJECT = "affectedobjects";

    public const string IN_GAME_MAKE_ACTION = "in.makeaction";
    public const string OUT_GAME_MAKE_ACTION = "out.makeaction";

    public const string IN_GAME_NEXT_TURN = "in.nextstep";
    public const string OUT_GAME_NEXT_TURN = "out.nextstep";

    public const string IN_GAME_PUT_CARD = "in.putcard";
    public const string OUT_GAME_PUT_CARD = "out.putcard";

    public const string IN_RENAME_COLLECTION = "in.renamecollection";
    public const string OUT_RENAME_COLLECTION = "out.renamecollection";

    //lobby place

    public const string IN_SEARCH_GAME = "in.searchgame";
    public const string IN_PLAY = "in.play";
    /// <summary>
    /// This message name differs from the mode string PRACTICE_MODE_KEY; the two are separate
    /// strings, and one cannot stand in for the other.
    /// </summary>
    public const string IN_SEARCH_GAME_WITH_BOT = "in.playbot";
    public const string IN_SEARCH_TUTORIAL = "in.playtutorial";
    public const string OUT_SEARCH_GAME = "out.searchgame";
    public const string OUT_PLAY = "out.play";

    public const string IN_STOP_SEARCH_GAME = "in.stopsearchinggame";
    public const string OUT_STOP_SEARCH_GAME = "out.stopsearchinggame";

    public const string OUT_ACHIEVEMENT_CALL = "achievementcall";

    public const string IN_SELECT_CARD = "in.select";
    public const string OUT_SELECT_CARD = "out.select";

    public const string IN_READY_GAME = "in.ready";
    public const string OUT_READY_GAME = "out.ready";

    public const string IN_MY_FACTIONS = "in.myfactions";
    /// <summary>
    /// The reply string does not repeat the request's suffix, so it cannot be derived from
    /// IN_MY_FACTIONS; the same holds for OUT_MY_MODES.
    /// </summary>
    public const string OUT_MY_FACTIONS = "factionlist";
    public const string OUT_UNLOCK_FACTION = "out.factionunlocked";

    public const string IN_MY_MODES = "in.mymodes";
    public const string OUT_MY_MODES = "modeslist";
    public const string OUT_UNLOCK_MODE = "out.modesunlocked";

    //new profile
    public const string IN_MY_AVATARS = "in.user.profile.avatar_list";
    public const string OUT_MY_AVATARS = "out.user.profile.avatar_list";

    /// <summary>
    /// Profile names use dotted paths under user.profile, and the direction marker stays as the
    /// first segment.
    /// </summary>
    public const string IN_CHANGE_AVATAR = "in.user.profile.change_avatar";
    public const string OUT_CHANGE_AVATAR = "out.user.profile.change_avatar";

    public const string IN_PROFILE_HERO_LEVELS = "in.user.profile.hero_levels";
    public const string OUT_PROFILE_HERO_LEVELS = "out.user.profile.hero_levels";

    //i18n

    public const string IN_I18_N_TRANSLATIONS = "in.i18n.translations";
    public const string OUT_I18_N_TRANSLATIONS = "out.i18n.translations";

    /// <summary>
    /// The full variant extends the plain name with .full, so a prefix test for the plain name
    /// would also match it; only exact comparison keeps the two apart.
    /// </summary>
    public const string IN_I18_N_TRANSLATIONS_FULL = "in.i18n.translations.full";
    public const string OUT_I18_N_TRANSLATIONS_FULL = "out.i18n.translations.full";

    public const string IN_PING = "in.ping";
    public const string OUT_PING = "out.ping";

    public const string IN_CHANGE_CARDS_GAME = "in.changemycardsandstart";
    public const string OUT_CHANGE_CARDS_GAME = "out.changemycardsandstart";

    public const string IN_AVAILABLE_CARDS = "in.availablecards";
    public const string OUT_AVAILABLE_CARDS = "out.availablecards";

    public const string IN_AVAILABLE_SHIRTS = "in.availableshirts";
    public const string OUT_AVAILABLE_SHIRTS = "out.availableshirts";

    public const string IN_SET_SHIRT = "in.setshirt";
    public const string OUT_SET_SHIRT = "out.setshirt";

    public const string IN_DEFAULT_COLLECTIONS = "in.defaultcollections";
    public const string OUT_DEFAULT_COLLECTIONS = "out.defaultcollections";

    public const string IN_ACTIVE_USERS = "in.getonline";
    public const string OUT_ACTIVE_USERS = "out.getonline";

    public const string IN_ADD_BAN = "in.addban";
    public const string OUT_ADD_BAN = "out.addban";

    public const string IN_DELETE_BAN = "in.deleteban";
    public const string OUT_DELETE_BAN = "out.deleteban";

    public const string IN_GET_BAN_USERS = "in.getbanusers";
    public const string OUT_GET_BAN_USERS = "out.getbanusers";

    public const string OUT_SHORT_USERSTATE = "shortuserstate";

    /// <summary>
    /// Deck constants carry the word collection in their values, as do IN_CREATE_DECK,
    /// IN_DELETE_DECK and IN_RENAME_COLLECTION.
    /// </summary>
    public const string IN_AVAILABLE_DECKS = "in.availablecollections";
    public const string OUT_AVAILABLE_DECKS = "out.availablecollections";

    public const string IN_AVAILABLE_SKILLS = "in.availableskills";
    public const string OUT_AVAILABLE_SKILLS = "out.availableskills";

    public const string IN_REPORT_BUG = "in.sendreport";
    public const string OUT_REPORT_BUG = "out.sendreport";

    public const string IN_LEAVE_FEEDBACK = "in.sendfeedback";
    public const string OUT_LEAVE_FEEDBACK = "out.sendfeedback";

    public const string IN_CREATE_DECK = "in.newcollection";
    public const string OUT_CREATE_DECK = "out.newcollection";

    public const string IN_DELETE_DECK = "in.deletecollection";
    public const string OUT_DELETE_DECK = "out.deletecollection";

    /// <summary>
    /// There are three forms here: the in. and out. pair plus the bare tacticactivity, which is a
    /// separate string that matches neither. The unit activity group below follows the same shape.
    /// </summary>
    public const string IN_TACTIC_ACTIVITY = "in.tacticactivity";
    public const string OUT_TACTIC_ACTIVITY = "out.tacticactivity";
    public const string OUT_TACTIC_ACTIVITY_MESSAGE = "tacticactivity";

    public const string IN_UNIT_ACTIVITY = "in.unitactivity";
    public const string OUT_UNIT_ACTIVITY = "out.unitactivity";
    public const string OUT_UNIT_ACTIVITY_MESSAGE = "unitactivity";

    public const string IN_LEADERBOARD = "in.leaderboard";
    public const string OUT_LEADERBOARD = "out.leaderboard";

    public const string IN_GET_FRIENDS = "in.getfriends";
    public const string OUT_GET_FRIENDS = "out.getfriends";

    public const string REGISTRATION_SEASON_KEY = "registration_season";
    public const string CURRENT_SEASON_KEY = "current_season";

    public const string OUT_FRIEND_OFFLINE = "friendoffline";
    /// <summary>
    /// Holds the same value as OUT_UPDATE_FRIEND_NAME, so anything keyed on the string cannot tell
    /// the two constants apart.
    /// </summary>
    public const string OUT_FRIEND_UPDATE = "friendupdate";
    public const string OUT_FRIEND_ONLINE = "friendonline";
    public const string OUT_ABUSER_UPDATE = "abuserupdate";

    public const string IN_FRIEND_REQUEST = "in.friendrequest";
    public const string OUT_FRIEND_REQUEST = "out.friendrequest";

    public const string IN_ADD_FRIEND = "in.addfriend";
    public const string OUT_ADD_FRIEND = "out.addfriend";

    public const string IN_REMOVE_FRIEND = "in.deletefriend";
    public const string OUT_REMOVE_FRIEND = "out.deletefriend";

    public const string IN_DECLINE_FRIEND = "in.deletefriendrequest";
    public const string OUT_DECLINE_FRIEND = "out.deletefriendrequest";

    public const string IN_SEARCH_USER = "in.searchuser";
    public const string OUT_SEARCH_USER = "out.searchuser";

    public const string IN_SEND_MESSAGE = "in.sendmessage";
    public const string OUT_SEND_MESSAGE = "out.sendmessage";

    public const string IN_VIEW_COLLECTIONS = "in.viewcollections";
    public const string OUT_VIEW_COLLECTIONS = "out.viewcollections";

    public const string IN_BUY_BOOSTER = "in.buybooster";
    public const string IN_OPEN_BOOSTER = "in.openbooster";
    public const string IN_GRANT_EMAIL = "in.grantemail";
    public const string OUT_GRANT_EMAIL = "out.grantemail";

    public const string IN_BUY_ITEM = "in.buyitem";
    public const string OUT_BUY_ITEM = "out.buyitem";

    public const string IN_BUY_OFFER = "in.buyoffer";
    public const string OUT_BUY_OFFER = "out.buyoffer";

    /// <summary>
    /// These two are declared apart from IN_BUY_BOOSTER and IN_OPEN_BOOSTER but share their
    /// suffixes.
    /// </summary>
    public const string OUT_BUY_BOOSTER = "out.buybooster";
    public const string OUT_OPEN_BOOSTER = "out.openbooster";

    public const string IN_REQUEST_BATTLE = "in.requestbattle";
    public const string OUT_REQUEST_BATTLE = "out.requestbattle";

    public const string IN_REFUSE_BATTLE = "in.refusebattle";
    public const string OUT_REFUSE_BATTLE = "out.refusebattle";

    public const string CALL_TO_BATTLE = "calltobattle";
    public const string CANCEL_BATTLE = "cancelbattle";

    /// <summary>
    /// The singular quest is a bare string, while the plural daily quests use a prefixed pair.
    /// </summary>
    public const string OUT_DAILYQUEST = "quest";
    public const string IN_DAILYQUESTS = "in.dailyquests";
    public const string OUT_DAILYQUESTS = "out.dailyquests";

    public const string IN_CHANGEQUEST = "in.changequest";
    public const string OUT_CHANGEQUEST = "out.changequest";

    public const string IN_COMPLETEQUEST = "in.completequest";
    public const string OUT_COMPLETEQUEST = "out.completequest";

    /// <summary>
    /// Unlike the quest names above, this value keeps an underscore inside the suffix.
    /// </summary>
    public const string IN_SEEN_QUESTS = "in.seen_quests";
    public const string OUT_SEEN_QUESTS = "out.seen_quests";

    public const string OUT_NEWQUEST = "newquest";
    public const string OUT_UPDATEQUEST = "updatequest";

    public const string OBJLOG = "objlog";
    public const string OBJLOG_UNKNOWN = "unknowncard";

    public const string MUTATE = "mutation";
    #region Refund

    public const string OUT_PROCEED_REFUND = "refundproceed";

    #endregion

    #region PlayerColor

    public const string COLOR_WHITE = "white";
    public const string COLOR_RED = "red";
    public const string COLOR_GREEN = "green";
    public const string COLOR_YELLOW = "yellow";

    #endregion

    //common

    public const string NEW_MESSAGE = "newmessage";
    public const string NEW_FRIEND_REQUEST = "newfriendrequest";
    public const string NEW_FRIEND = "newfriend";

    //init

    public const string IN_GET_ROOMS = "in.getrooms";
    /// <summary>
    /// Getting rooms uses a prefixed pair, while room additions and removals use the bare names
    /// addrooms and deleterooms.
    /// </summary>
    public const string OUT_GET_ROOMS = "out.getrooms";
    public const string OUT_ADD_ROOMS = "addrooms";
    public const string OUT_REMOVE_ROOMS = "deleterooms";

    /// <summary>
    /// This socket message pair for crash reports is independent of the address built by
    /// SEND_CRASH_URL; the two share no string.
    /// </summary>
    public const string IN_SEND_CRASH = "in.sendcrash";
    public const string OUT_SEND_CRASH = "out.sendcrash";

    public const string IN_GET_LOCALIZATION_TEXTS = "in.localization_texts";
    public const string OUT_GET_LOCALIZATION_TEXTS = "out.localization_texts";

    /// <summary>
    /// Recovery and merge values mix upper- and lowercase letters, and ordinal comparison treats
    /// any case-shifted variant as a different name.
    /// </summary>
    public const string IN_START_RECOVERY = "in.startRecoveryPassword";
    public const string IN_FINISH_RECOVERY = "in.finishRecoveryPassword";
    public const string OUT_START_RECOVERY = "out.startRecoveryPassword";
    public const string OUT_FINISH_RECOVERY = "out.finishRecoveryPassword";

    public const string IN_START_MERGE_TO_STEAM = "in.startMergeEmailProfile";
    public const string IN_FINISH_MERGE_TO_STEAM = "in.finishMergeEmailProfile";
    public const string OUT_START_MERGE_TO_STEAM = "out.startMergeEmailProfile";
    public const string OUT_FINISH_MERGE_TO_STEAM = "out.finishMergeEmailProfile";
    public const string IN_MERGE_STEAM_PROFILE = "in.mergeSteamProfile";
    public const string OUT_MERGE_STEAM_PROFILE = "out.mergeSteamProfile";
    public const string IN_REGISTER_NEW_USER = "in.registerUser";
    public const string OUT_REGISTER_NEW_USER = "out.registerUser";
    /// <summary>
    /// This is the only numeric constant in the class. As a const int it is inlined into callers at
    /// compile time, so changing it needs the code that uses it rebuilt.
    /// </summary>
    public const int MAX_CONNECTION_ATTEMPTS_COUNT = 5;

    public const string TOKEN = "token";

    public const string NEW_PASSWORD = "new_password";

    public const string MERGE_STEAM_PROFILE_CALLBACK_SUCCES = "sc_merge_success";
    public const string MERGE_STEAM_PROFILE_CALLBACK_FAILURE = "sc_merge_fail";
    public const string NEED_MERGE_WITH_STEAM_KEY = "need_merge";
    public const string CHANGE_NAME_COOLDOWN_TIME = "nickname_cooldown_time";

    public const string OUT_UPDATE_FRIEND_NAME = "friendupdate";

    public const string OUT_USER_REFERAL_CODE_EVENT = "out.usereferralcode";

    // Mentorship
    public const string OUT_REFERRAL_TRAINING_END_EVENT = "out.trainingfinished";
    public const string OUT_REFERRAL_TRAINING_END_FOR_MENTOR_EVENT = "out.traineefinished";
    public const string OUT_REFERRAL_TRAINING_FAILED_EVENT = "out.trainingfailed";

    public const string IN_REFERRAL_PARAMS = "in.referralparams";
    public const string OUT_REFERRAL_PARAMS = "out.referralparams";
    // reffereral parameters
    public const string REFERRAL_PARAMS_TARGET_LEVEL_KEY = "target_level";
    public const string REFERRAL_PARAMS_TRAINING_TIME_KEY = "training_time";
    /// <summary>
    /// The constant name says rewards, but the value matched is trainee_awards.
    /// </summary>
    public const string REFERRAL_PARAMS_TRAINEE_REWARDS_KEY = "trainee_awards";

    public const string IN_CHECK_REFERRAL_STATUS = "in.referralstatus";
    public const string OUT_REFERRAL_STATUS = "referalstatus";
    // newbie status
    public const string OUT_REFERRAL_STATUS_NEWBIE = "newbiestatus";
    // trainee status
    public const string OUT_REFERRAL_STATUS_TRAINEE = "traineestatus";
    // trainee status fields
    public const string REFERRAL_TRAINEE_NAME_KEY = "trainee_name";
    public const string REFERRAL_TRAINEE_RANK_KEY = "rank";
    public const string REFERRAL_TRAINEE_MENTOR_NAME_KEY = "mentor_name";
    public const string REFERRAL_TRAINEE_DEADLINE_KEY = "training_deadline";
    /// <summary>
    /// Holds the same string as REFERRAL_PARAMS_TARGET_LEVEL_KEY, so the parameters and the trainee
    /// status use one field name for the target.
    /// </summary>
    public const string REFERRAL_TRAINEE_TARGET_KEY = "target_level";
    // professional status
    public const string OUT_REFERRAL_STATUS_PROFESSIONAL = "professionalstatus";
    // professional status fields
    public const string REFERRAL_PROFESSIONAL_CODE_KEY = "referral_code";
    public const string REFERRAL_PROFESSIONAL_SLOTS_COUNT_KEY = "slots_count";
    public const string REFERRAL_PROFESSIONAL_TRAINEES_KEY = "trainees";
    public const string MENTORSHIP_TRAINEE_STATUS_KEY = "referral_status";

    // video tutorials
    public const string IN_GET_VIDEO_TUTORIALS = "in.videotutorial";
    /// <summary>
    /// This is shorter than LANGUAGE_KEY; the two are different field names and are not
    /// interchangeable.
    /// </summary>
    public const string VIDEO_TUTORIALS_LANGUAGE_KEY = "lang";
    public const string OUT_GET_VIDEO_TUTORIALS = "out.videotutorial";
    // videos
    public const string VIDEO_TUTORIALS_VIDEO_KEY = "videos";
    /// <summary>
    /// It shares the value uid with other id keys; only the structure being read distinguishes
    /// them.
    /// </summary>
    public const string VIDEO_TUTORIALS_ID_KEY = "uid";
    public const string VIDEO_TUTORIALS_TITLE_KEY = "title";
    public const string VIDEO_TUTORIALS_DESCRIPTION_KEY = "description";
    public const string VIDEO_TUTORIALS_LINK_KEY = "link";
    public const string VIDEO_TUTORIALS_TAG_KEY = "tag";
    public const string VIDEO_TUTORIALS_CARD_NAME_KEY = "card_name";
    public const string VIDEO_TUTORIALS_HASH_KEY = "hash";

    // achievements
    public const string IN_GET_ACHIEVEMENTS_LIST = "in.achievement.list";
    public const string OUT_GET_ACHIEVEMENTS_LIST = "out.achievement.list";
    /// <summary>
    /// Achievement names use dotted segments after the direction marker, like the profile names.
    /// </summary>
    public const string OUT_UPDATE_ACHIEVEMENT_STATE = "out.achievement.state";

    //lobby

    public const string IN_SHOW_MERGE = "in.showmerge";
    public const string OUT_SHOW_MERGE = "out.showmerge";

    public const string IN_PREPARE_ROOM = "in.preparelobbyroom";
    public const string OUT_PREPARE_ROOM = "out.preparelobbyroom";
    /// <summary>
    /// The lobby room notice is a bare name, separate from the prepare-room pair above it.
    /// </summary>
    public const string OUT_LOBBY_ROOM = "lobbyroom";

    public const string OUT_USER_INFO = "userinfo";

    public const string IN_SET_NAME = "in.setname";
    public const string OUT_SET_NAME = "out.setname";

    public const string IN_SURRENDER = "in.surrender";
    public const string OUT_SURRENDER = "out.surrender";

    //store

    public const string IN_GETSTORE = "in.getstore";
    public const string OUT_GETSTORE = "out.getstore";
    public const string IN_GETOFFERS = "in.getoffers";
    public const string OUT_GETOFFERS = "out.getoffers";
    /// <summary>
    /// The update notice reverses the word order of the offers pair, so it shares no suffix with
    /// IN_GETOFFERS.
    /// </summary>
    public const string OUT_UPDATEOFFERS = "out.offersupdated";

    // game

    public const string OUT_CARD_ACTIVATE = "cardactivated";
    /// <summary>
    /// Game events from the card activation through OUT_CYPHER_LIST all carry no direction prefix.
    /// </summary>
    public const string OUT_MODULE_ACTIVATE = "moduleactivated";
    public const string OUT_MODULE_TRIGGER = "moduletrigger";
    public const string OUT_CYPHER_ACTIVATE = "cypheractivated";
    public const string OUT_CANCEL_ATTACK = "cancelattack";
    public const string OUT_MESSAGES = "listofmessages";
    public const string OUT_TUTORIAL_MESSAGE = "tutorialmessage";
    public const string OUT_TUTORIAL_ANIMATION = "tutorialanimation";
    public const string OUT_TUTORIAL_STEP = "tutorialstep";
    public const string OUT_DEPLOY = "deploy";
    public const string OUT_STARTFAILED = "startfailed";
    public const string OUT_BOARD = "boardstate";
    /// <summary>
    /// A separate string from OUT_BOARD; a test for boardstate by suffix would also match this one.
    /// </summary>
    public const string OUT_BOARDLIGHT = "updateboardstate";

    public const string OUT_ROOM_READY = "roomready";
    public const string OUT_ROOM_START = "startroom";

    public const string OUT_START_HAND = "starthand";
    public const string OUT_FOLD_HAND = "foldhand";
    public const string OUT_HAND = "cardsonhands";
    public const string OUT_TURN = "steptime";
    public const string OUT_PULL_CARDS = "pullcards";

    public const string OUT_DAMAGE = "damage";
    public const string OUT_SE_ACTION = "se_action";
    /// <summary>
    /// Single and multi forms of damage and heal are distinct strings, each needing its own match.
    /// </summary>
    public const string OUT_DAMAGE_MULTI = "multidamage";
    public const string OUT_HEAL = "heal";
    public const string OUT_HEAL_MULTI = "multiheal";

    public const string OUT_RESULT = "result";

    public const string OUT_ACTION = "action";
    public const string OUT_ATTACK = "attack";

    public const string OUT_OVERLOAD = "overload";
    public const string OUT_TRANSFORMATION = "transformation";

    public const string OUT_DESTROY = "destroy";
    public const string OUT_WEAPON_ADD = "addweapon";
    public const string OUT_RETURN = "return";
    public const string OUT_DISCARD = "discard";

    /// <summary>
    /// The constant is named POINT, but the value matched is coordinates.
    /// </summary>
    public const string OUT_POINT = "coordinates";
    public const string OUT_ADJUST_CONTROL = "adjustcontrol";
    public const string OUT_HERO_SKILL = "heroskill";
    public const string OUT_HERO_SKILLS = "hero_skills";
    public const string OUT_HERO_WEAPON = "weapon";
    public const string OUT_WEAPON_BUFF = "buffweapon";
    public const string OUT_PSY_CHARGE_SHIFT = "psycharge";

    public const string OUT_CYPHER_LIST = "cypherlist";

    //common connection in game
    public const string IN_RECCONECT = "in.activegames";
    /// <summary>
    /// The request value in.activegames and its paired constant reconnected share no common part.
    /// </summary>
    public const string OUT_RECCONECT = "reconnected";
    public const string OUT_OPENED_CONNECTION = "openedconnection";

    public const string OUT_FRIEND_REMOVED = "exfriend";

    public const string OUT_RESET_ACHIEVEMENTS = "out.reset_achievements";

    #region raiding

    //raildkeys
    public const string OUT_RAIDKEYS = "out.raidkeys";

    //client messages
    public const string IN_START_RAID = "in.startraid";
    public const string IN_STOP_RAID = "in.stopraid";
    public const string IN_RAID_CHOICE = "in.raidchoice";
    /// <summary>
    /// The constant name spells CHOSE, but its value is raidmakechoice, matching
    /// OUT_RAID_MAKE_CHOICE.
    /// </summary>
    public const string IN_MAKE_RAID_CHOSE = "in.raidmakechoice";
    public const string IN_FINALIZE_RAID_CHOISE = "in.finalizechoice";
    public const string IN_GET_RAID_COLLECTION = "in.getraidcollection";
    public const string IN_RAID_MAP = "in.raidmap";


    //server messages
    public const string OUT_FINALIZE_RAID_CHOISE = "out.finalizechoice";

    public const string OUT_STARTRAID = "out.startraid";
    public const string OUT_STOPRAID = "out.stopraid";
    public const string OUT_RAID_CHOICE = "out.raidchoice";
    public const string OUT_RAID_MAKE_CHOICE = "out.raidmakechoice";
    public const string OUT_RAID_MAP = "out.raidmap";
    public const string OUT_RAID_SYSTEM = "raidsystem";
    /// <summary>
    /// The compact form is the short generic string system, which can collide with any other use of
    /// that word.
    /// </summary>
    public const string OUT_RAID_SYSTEM_COMPACT = "system";
    public const string OUT_GET_RAID_COLLECTION = "out.getraidcollection";
    //common
    public const string RAID_RESTART = "raidrestartsearch";
    public const string RAID_REMOVE_FROM_QUEUE = "raidremovedfromqueue";
    /// <summary>
    /// Raid and normal queue notices are parallel strings, the raid ones prefixed with raid, so
    /// code serving both modes matches each set separately.
    /// </summary>
    public const string NORMAL_RESTART = "restartsearch";
    public const string NORMAL_REMOVE_FROM_QUEUE = "removedfromqueue";

    //moving
    public const string IN_RAID_MOVE = "in.raidmove";
    public const string OUT_RAID_MOVE = "out.raidmove";
    public const string OUT_RAID_RETURN = "raidreturnto";

    //raid search
    public const string IN_RAID_SEARCH_GAME = "in.raidsearchgame";
    public const string OUT_RAID_SEARCH_GAME = "out.raidsearchgame";

    //searching progress
    public const string RAID_BATTLE = "raidbattle";
    /// <summary>
    /// The normal battle notice is the bare word battle, which is a suffix of raidbattle above;
    /// suffix matching would confuse them.
    /// </summary>
    public const string NORMAL_BATTLE = "battle";

    public const string RAID_LOSS = "raidloss";
    public const string RAID_WIN = "raidwin";

    public const string UPDATERAIDSYSTEM = "updateraidsystem";
    public const string UPDATERAIDFLEETS = "updateraidfleets";

    /// <summary>
    /// IN_PING is a prefix of this value, so only exact comparison keeps in.pingraid from being
    /// taken for a plain ping.
    /// </summary>
    public const string IN_RAIDPING = "in.pingraid";
    public const string OUT_RAIDPING = "out.pingraid";

    public const string OUT_SCRAPRIZE = "scrapprize";
    public const string OUT_MONEYPRIZE = "moneyprize";
    public const string OUT_CARDPRIZE = "cardprize";
    public const string OUT_FLEETSPRIZE = "fleetsprize";
    /// <summary>
    /// The individual prize names and the combined raidprizes are distinct bare strings.
    /// </summary>
    public const string OUT_RAIDPRIZES = "raidprizes";

    #endregion

    public const string IN_PRICELIST = "in.pricelist";
    public const string OUT_PRICELIST = "out.pricelist";

    public const string IN_CONFIG = "in.config";
    public const string OUT_CONFIG = "out.config";

    #region steam store
    /// <summary>
    /// The value orderid is shared by three store regions' order-id keys, and purchaseneeded by two
    /// regions; each region still keeps its own constant.
    /// </summary>
    public const string STEAM_ORDER_ID = "orderid";
    public const string IN_FINALIZE_STEAM_TXN = "in.finalizetxn";
    public const string OUT_FINALIZE_STEAM_TXN = "out.finalizetxn";
    #endregion

    #region IOS store
    /// <summary>
    /// Holds the same value as AMAZON_STORE_RECEIPT_KEY below.
    /// </summary>
    public const string IOS_STORE_RECEIPT = "receipt";
    public const string IN_FINALIZE_IOS_STORE_TXN = "in.iosfinalize";
    public const string OUT_FINALIZE_IOS_STORE_TXN = "out.iosfinalize";
    public const string NEED_TO_SHOW_IOS_PURCHASE = "purchaseneeded";
    #endregion

    #region WSA store
    /// <summary>
    /// The receipt field for this store is named xml, not receipt.
    /// </summary>
    public const string WSA_STORE_RECEIPT = "xml";
    public const string WSA_STORE_ORDER_ID = "orderid";
    public const string IN_FINALIZE_WSA_STORE_TXN = "in.winstorefinalize";
    public const string OUT_FINALIZE_WSA_STORE_TXN = "out.winstorefinalize";
    public const string NEED_TO_SHOW_WSA_PURCHASE = "purchaseneeded";
    #endregion

    #region Android store
    public const string IN_FINALIZE_ANDROID_STORE_TXN = "in.androidfinalize";
    public const string OUT_FINALIZE_ANDROID_STORE_TXN = "out.androidfinalize";
    public const string ANDROID_STORE_ORDER_ID_KEY = "orderid";
    public const string ANDROID_STORE_SIGNATURE_KEY = "sig";
    /// <summary>
    /// The value keeps its mixed case, originalJson, and ordinal comparison depends on that.
    /// </summary>
    public const string ANDROID_STORE_JSON_KEY = "originalJson";
    #endregion

    #region Amazon store
    public const string IN_FINALIZE_AMAZON_STORE_TXN = "in.amazonfinalize";
    public const string OUT_FINALIZE_AMAZON_STORE_TXN = "out.amazonfinalize";
    public const string AMAZON_STORE_UID_KEY = "uid";
    public const string AMAZON_STORE_RECEIPT_KEY = "receipt";
    #endregion

    #region MAINTENCE
    /// <summary>
    /// Start and stop maintenance are bare names, while the future maintenance query uses a
    /// prefixed pair.
    /// </summary>
    public const string OUT_START_MAINTENANCE = "startmaintenance";
    public const string OUT_STOP_MAINTENANCE = "stopmaintenance";

    public const string IN_FUTURE_MAINTENANCE = "in.futuremaintenance";
    public const string OUT_FUTURE_MAINTENANCE = "out.futuremaintenance";
    #endregion

    #region profile settings

    public const string IN_MY_PRIVACY_SETTINGS = "in.user.myprivacysettings";
    public const string OUT_MY_PRIVACY_SETTINGS = "out.user.myprivacysettings";
    public const string IN_CHANGE_PRIVACY_SETTINGS = "in.user.changemyprivacysettings";
    public const string OUT_CHANGE_PRIVACY_SETTINGS = "out.user.changemyprivacysettings";
    public const string IN_USER_MAKE_SECURE_ACCOUNT = "in.user.makesecureaccount";
    public const string OUT_USER_MAKE_SECURE_ACCOUNT = "out.user.makesecureaccount";
    public const string IN_USER_PROFILE_AUTH_ADD = "in.user.profile.auth.add";
    /// <summary>
    /// The constant name includes MAKE, unlike IN_USER_PROFILE_AUTH_ADD, but the two values share
    /// the suffix user.profile.auth.add.
    /// </summary>
    public const string OUT_USER_MAKE_PROFILE_AUTH_ADD = "out.user.profile.auth.add";
    

    public const string USER_MAKE_SECURE_ACCOUNT_ANONYMOUS_UID_KEY = "anonymous_uid";
    /// <summary>
    /// Holds the same values as EMAIL_KEY and REGISTRATION_PASSWORD_KEY respectively, reused here
    /// under separate names.
    /// </summary>
    public const string USER_MAKE_SECURE_ACCOUNT_EMAIL_KEY = "email";
    public const string USER_MAKE_SECURE_ACCOUNT_PASSWORD_KEY = "password";
    public const string USER_MAKE_SECURE_ACCOUNT_NICKNAME_KEY = "nickname";
    
    public const string PROFILE_AUTH_ADD_CODE_KEY = "code";
    /// <summary>
    /// Provider keys are lowercase words joined by underscores and are distinct from the short
    /// authorize/ path segments above.
    /// </summary>
    public const string PROFILE_AUTH_GPGS_KEY = "google_play_game_service";
    public const string PROFILE_AUTH_APPLE_GC_KEY = "apple_game_center";
    
    #endregion

    #region notifications

    public const string IN_NOTIFICATIONS_LIST = "in.getnotifications";
    public const string OUT_NOTIFICATIONS_LIST = "out.getnotifications";
    /// <summary>
    /// The update notice is bare, unlike the get and read pairs around it.
    /// </summary>
    public const string UPDATE_NOTIFICATIONS_LIST = "updatenotifications";

    public const string IN_READ_NOTICE = "in.readnotice";
    public const string OUT_READ_NOTICE = "out.readnotice";

    #endregion

    #region craft/disenchant

    public const string IN_CREATE_CARD = "in.createcard";
    public const string IN_DISENCHANT_CARD = "in.disenchantcard";

    /// <summary>
    /// Auto-disenchant has its own pair, separate from the per-card disenchant pair.
    /// </summary>
    public const string IN_AUTODISENCHANT = "in.autodisenchant";

    public const string OUT_CREATE_CARD = "out.createcard";
    public const string OUT_DISENCHANT_CARD = "out.disenchantcard";

    public const string OUT_AUTODISENCHANT = "out.autodisenchant";

    #endregion

    #region tutorial

    public const string IN_COMPLETE_TUTORIAL = "in.completetutorial";
    public const string OUT_COMPLETE_TUTORIAL = "out.completetutorial";
    public const string OUT_EFFECT = "effect";
    public const string OUT_POISON = "poison";

    /// <summary>
    /// Equals OUT_RESULT; both constants hold the same string.
    /// </summary>
    public const string LOG_RESULT = "result";

    #endregion

    #region review popup

    /// <summary>
    /// The rate and feedback forms only have out. values here, while the user responses come as
    /// pairs below.
    /// </summary>
    public const string OUT_RATE_US = "out.showrateform";
    public const string OUT_FEEDBACK = "out.showfeedbackform";

    public const string IN_RATE_US_CANCEL = "in.cancelrate";
    public const string OUT_RATE_US_CANCEL = "out.cancelrate";

    public const string IN_RATE_US_OK = "in.rategame";
    public const string OUT_RATE_US_OK = "out.rategame";

    /// <summary>
    /// The value contains the digit 2 in place of a word.
    /// </summary>
    public const string IN_RATE_FEEDBACK_OK = "in.navigate2store";
    public const string OUT_RATE_FEEDBACK_OK = "out.navigate2store";

    #endregion

    #region Compression/Decompression protocol

    public const string OUT_COMPRESSED_CARD = "compressedcard";
    public const string OUT_CARD = "card";
    public const string OUT_HERO = "hero";
    /// <summary>
    /// The value is collection, not deck, matching the deck naming used by the collection messages.
    /// </summary>
    public const string OUT_DECK = "collection";
    public const string OUT_CARDS = "cards";
    public const string OUT_HEROES = "heroes";
    public const string OUT_DECKS = "collections";
    public const string OUT_HERO_UNIT = "herounit";
    public const string OUT_UNIT = "unit";
    public const string OUT_SKILL_DESCRIPTION = "availableskill";
    /// <summary>
    /// The hero description constant holds compressedhero, while OUT_HERO is the plain hero.
    /// </summary>
    public const string OUT_HERO_DESCRIPTION = "compressedhero";
    public const string OUT_COMPRESSOR_EVENT = "out.compressed.event";

    public const string IN_MY_HERO_SKILLS = "in.myheroskills";
    public const string OUT_MY_HERO_SKILLS = "out.myheroskills";
    #endregion
    #region app version
    /// <summary>
    /// VERSION and OUT_VERSION hold the same string, and PLATFORM equals REGISTRATION_PLATFORM_KEY.
    /// </summary>
    public const string VERSION = "version";
    public const string PLATFORM = "platform";
    public const string OUT_VERSION = "version";
    #endregion
    public const string OUT_DISCONNECT_EVENT = "dieevent";
    public const string IN_HEROMESSAGE = "in.heromessage";
    public const string OUT_HEROMESSAGE = "out.heromessage";
    /// <summary>
    /// A bare name beside the prefixed pair, forming three distinct strings around one word.
    /// </summary>
    public const string HEROMESSAGE = "heromessage";

    public const string UPDATE_MODE_COUNTER = "updatemodecounter";

    public const string BET_KEY = "bet";

    public const string GID_KEY = "gid";
    public const string ID_KEY = "id";
    public const string USER_KEY = "user";
    public const string USER_ID_KEY = "user_id";
    public const string ROOM_ID = "room_id";

    public const string MESSAGE_ID = "message_id";

    public const string MOVE_KEY = "move";
    public const string MOVES_KEY = "moves";
    public const string NUMBER_KEY = "number";
    public const string POSITION_KEY = "position";
    public const string INDEX_ATTACK_KEY = "attack_index";

    public const string PRIVATE = "private";

    /// <summary>
    /// Holds the same string as ROOM_TYPE_KEY. The mode values that follow differ from the message
    /// names for the same modes, for example PRACTICE_MODE_KEY versus IN_SEARCH_GAME_WITH_BOT.
    /// </summary>
    public const string MODE_KEY = "mode";
    public const string CASUAL_MODE_KEY = "casual";
    public const string RATING_MODE_KEY = "rating";
    public const string PRACTICE_MODE_KEY = "play_with_bot";
    public const string TUTORIAL_MODE_KEY = "tutorial";
    public const string RAID_MODE_KEY = "raid";

    public const string CARDS_LIST_KEY = "open_cards";

    /// <summary>
    /// This value is written in PascalCase, unlike the lowercase keys around it, so its case must
    /// be kept exactly.
    /// </summary>
    public const string ACCEPT_GAME_SIGNATURE = "AcceptGame";

    /// <summary>
    /// The key for the room list is games, not rooms.
    /// </summary>
    public const string ROOMS_LIST_KEY = "games";
    public const string ROOM_TYPE_KEY = "mode";
    public const string UNIQUE_HID_KEY = "hid";
    public const string UNIQUE_ID_KEY = "uid";
    public const string UNIQUE_ROOM_KEY = "rid";
    public const string NETWORK_KEY = "network";
    public const string SIGNATURE_KEY = "signature";
    public const string AUTHORIZATION_SIGNATURE_KEY = "auth";

    /// <summary>
    /// This value is written in PascalCase, unlike the lowercase field keys nearby, and is compared
    /// with its case unchanged.
    /// </summary>
    public const string UID_PLAYER_PREFS_KEY = "RegistrationControllerUid";
    public const string REGISTRATION_FIRST_NAME_KEY = "first_name";
    public const string REGISTRATION_LAST_NAME_KEY = "last_name";
    public const string REGISTRATION_DEVICE_ID_KEY = "device_id";
    public const string REGISTRATION_PASSWORD_KEY = "password";
    public const string REGISTRATION_PLATFORM_KEY = "platform";
    public const string REGISTRATION_LOGIN_KEY = "login";
    public const string REGISTRATION_STEAM_URL_KEY = "steam_url";

    /// <summary>
    /// The response code key is the two-letter string rc.
    /// </summary>
    public const string RESPONSE_CODE_KEY = "rc";
    public const string BUYED_KEY = "buyed";
  }
}
