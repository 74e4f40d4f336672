/*
 * Defines the shared base for server responses. It holds a catalogue of JSON field names used when
 * reading server messages, and a prototype-style factory. In that factory, a registered instance's
 * Create reads the response type, gets a fresh object through CreateInstance, lets that object
 * parse the JSON in Init, and then stamps the type and source JSON onto it. Subclasses must supply
 * CreateInstance and Perfom. The remaining hooks (timing, damage, card id, sound key, readiness)
 * return neutral defaults that subclasses can override.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using UnityEngine;
using Assets.Scripts.Events;
using Assets.Dependencies;

namespace Assets.Scripts.Game.Data {
    /// <summary>
    /// Concrete subclasses play two roles: a registered instance acts as the factory through
    /// Create, and the instance it returns carries the parsed data and is executed through Perfom.
    /// </summary>
    public abstract class BaseResponse : IResponse {
        /// <summary>
        /// The JSON this object was built from; Create assigns it both on the factory instance and
        /// on the response it returns.
        /// </summary>
        private JSONObject _responseJson;
        /// <summary>
        /// Protected so that subclass Init overrides can fill it with the same GetField call the
        /// base Init uses.
        /// </summary>
        protected string _type;
        /// <summary>
        /// Filled from the anim_id field, not from animation_id.
        /// </summary>
        private string _animId;

        /// <summary>
        /// Тип действия
        /// </summary>
        public const string TYPE_KEY_TAG = "tag";

        /// <summary>
        /// The constants below are field names looked up in server JSON. Several share one string
        /// value, so either constant of such a pair reads the same field.
        /// </summary>
        public const string TYPE_KEY_NAME = "name";
        public const string TYPE_KEY_AVAILABLE = "available";
        /// <summary>
        /// Ключ для счетчиков
        /// </summary>
        public const string TYPE_KEY_COUNTER = "left";

        public const string TYPE_KEY_NEXT = "next";
        public const string TYPE_KEY_BONUSES = "bonuses";
        public const string TYPE_KEY_END_TURN = "end_turn";
        public const string TYPE_KEY_HERO_ABILITY = "hero_ability";
        public const string TYPE_KEY_DESCRIPTION = "description";
        /// <summary>
        /// Ключ для параметров тика бонуса(например yourple на итерации(тике) получает урон 1)
        /// </summary>
        public const string TYPE_KEY_PARAMS = "params";

        public const string TYPE_KEY_SOURCE = "source";
        public const string TYPE_KEY_ID = "id";
        public const string TYPE_KEY_SLEEP = "sleep";
        public const string TYPE_KEY_CAN_ATTACK = "can_attack";
        public const string TYPE_KEY_HID = "hid";
        public const string TYPE_KEY_UID = "uid";
        public const string TYPE_KEY_UIDS = "uids";
        public const string TYPE_KEY_EFFECT_ID = "effect_id";
        public const string TYPE_KEY_BOT_ID = "bot_id";
        public const string TYPE_KEY_ELEMENT = "element";
        public const string TYPE_KEY_UNIQUE_STRING_ID = "uniquestringid";
        public const string TYPE_KEY_HEALTH_DELTA = "health_delta";
        public const string TYPE_KEY_USERS = "users";
        public const string TYPE_KEY_USER = "user";
        public const string TYPE_KEY_LOSER = "loser";
        public const string TYPE_KEY_DATA = "data";
        public const string TYPE_KEY_FRIENDS = "friends";
        public const string TYPE_KEY_ENABLE = "enable";
        public const string TYPE_KEY_FRIEND = "friend";
        public const string TYPE_KEY_SENDER = "sender";
        public const string TYPE_KEY_REQUESTS = "requests";
        public const string TYPE_KEY_ROOMS = "rooms";
        public const string TYPE_KEY_SUBJECT = "subject";
        /// <summary>
        /// Same string as TYPE_KEY_UNIQUE_STRING_ID, so both constants address one field.
        /// </summary>
        public const string TYPE_KEY_CARD_ID = "uniquestringid";
        public const string TYPE_KEY_CARD_PARENT_ID = "parent_uniquestringid";
        public const string TYPE_KEY_CARD_TYPE = "card_type";
        public const string TYPE_KEY_CARD_GROUP = "group";
        public const string TYPE_KEY_FACTION = "faction";
        public const string TYPE_KEY_FACTIONS = "factions";
        public const string TYPE_KEY_MODES = "modes";
        public const string TYPE_KEY_CALLBACK = "callback";
        // т.к. новые скилы могут быть не только теккущего героя, а так же планировались трейты у карт(равные спосособностям как в игре)
        public const string TYPE_KEY_KEY_ABILITY = "key_abilities";

        public const string TYPE_KEY_GAME_FOCUS = "gameplay_focus";
        public const string TYPE_KEY_COMBO = "backlight";
        public const string TYPE_KEY_START_EFFECTS = "start_effects";
        public const string TYPE_KEY_HEROES = "heroes";
        public const string TYPE_KEY_CYPHERS = "cyphers";
        public const string TYPE_KEY_ENCHANTMENT = "enchantment";
        public const string TYPE_KEY_MONEY = "money";
        /// <summary>
        /// Shares the value boosters with DLC_REWARDS_BOOSTERS_KEY.
        /// </summary>
        public const string TYPE_KEY_BOOSTERS_COUNT = "boosters";
        public const string TYPE_KEY_RAID_TIKETS_COUNT = "raid_tickets";
        public const string TYPE_KEY_RAITING = "raiting";
        public const string TYPE_KEY_CARDS = "cards";
        public const string TYPE_KEY_SKILLS = "skills";
        public const string TYPE_KEY_HEALTH = "health";
        public const string TYPE_KEY_HEALTH_MAX = "max_health";
        public const string TYPE_KEY_ATTACK = "attack";
        public const string TYPE_KEY_MANA = "mana";
        public const string TYPE_KEY_ENERGY = "energy";
        public const string TYPE_KEY_ENERGY_MAX = "max_energy";
        public const string TYPE_KEY_MANA_MAX = "max_mana";
        public const string TYPE_KEY_DECKS = "collections"; // в первоначальной ветке используетчя ключ decks, для стима collections
        public const string TYPE_KEY_USERID = "user_id";
        public const string TYPE_KEY_ACCESS_KEY = "access_key";
        public const string TYPE_KEY_ROOMID = "room_id";
        public const string TYPE_KEY_CARDID = "card_id";
        public const string TYPE_KEY_LEFT_TIME = "left_time";
        public const string TYPE_KEY_CARD = "card";
        public const string TYPE_KEY_MODULE = "module";
        public const string TYPE_KEY_HERO = "hero";
        public const string TYPE_KEY_SKILL = "skill";
        public const string TYPE_KEY_WEAPON = "weapon";
        public const string TYPE_KEY_RANK = "rank";
        public const string TYPE_KEY_OLD_RANK = "old_rank";
        public const string TYPE_KEY_NEW_RANK = "new_rank";
        public const string TYPE_KEY_MERGE_STATUS = "merge_status";
        public const string TYPE_KEY_STARS = "stars";
        public const string TYPE_KEY_STARS_MAX = "stars_max";
        public const string TYPE_KEY_ELO = "elo";
        /// <summary>
        /// The value list is also used by TYPE_KEY_MOBILE_ACHIEVEMENTS_LIST.
        /// </summary>
        public const string TYPE_KEY_LIST = "list";
        public const string TYPE_KEY_ON_CLICK_MESSAGE = "on_click_message";
        /// <summary>
        /// animation_id is a different field from the anim_id key that Init reads into AnimId.
        /// </summary>
        public const string TYPE_KEY_ANIMATION_ID = "animation_id";
        public const string TYPE_KEY_CHOICE = "choice";
        /// <summary>
        /// This is the key the base Init reads into AnimId.
        /// </summary>
        public const string TYPE_KEY_ANIM_ID = "anim_id";
        public const string TYPE_AVAILABLE_SHIRTS = "available_shirts";
        public const string TYPE_AVAILABLE_HERO_SKILLS = "hero_skills";
        public const string TYPE_BASE_HERO_SKILLS = "base_hero_skills";
        public const string TYPE_CURRENT_SHIRT = "current_shirt";
        public const string TYPE_KEY_SCORE = "score";
        public const string TYPE_LORE_DESCRIPTION = "lore";
        public const string TYPE_KEY_IS_ACTIVE = "is_active";
        public const string TYPE_KEY_IS_ENABLED = "is_enabled";

        /// <summary>
        /// Lacks the TYPE_KEY_ prefix but holds a field name like its neighbours.
        /// </summary>
        public const string SHOW_HAND_INDEX = "show_hand";

        /// <summary>
        /// The constant's name and its value card_name differ; go by the value when matching server
        /// JSON.
        /// </summary>
        public const string TYPE_KEY_CARD_ID_DISPERSION = "card_name";
        /// <summary>
        /// Тип мода, в каком ключе пришел данный ответ
        /// </summary>
        public const string TYPE_KEY_MODE = "mode";

        /// <summary>
        /// Shares the string raid with TYPE_KEY_RAID_PRICE.
        /// </summary>
        public const string KEY_MODE_RAID = "raid";
        public const string TYPE_KEY_ITEM_ID = "itemid";
        /// <summary>
        /// Result code field; the ban list responses read the same rc string as a literal and treat
        /// a missing value as 0.
        /// </summary>
        public const string TYPE_KEY_RESULT_CODE = "rc";
        public const string TYPE_KEY_RECEIPT = "receipt";
        public const string TYPE_KEY_TRANSACTION_ID = "transactionid";
        public const string TYPE_KEY_VICTORIES = "victories";
        public const string TYPE_KEY_DEFEATS = "defeats";
        public const string TYPE_KEY_LIBERATED_PLANETS = "liberated_planets";
        public const string TYPE_KEY_FLEETS = "fleets";
        public const string TYPE_KEY_DIFFICULTY = "difficulty";
        public const string TYPE_KEY_START = "start";
        public const string TYPE_KEY_FINISH = "finish";
        public const string TYPE_KEY_CURRENT = "current";
        public const string TYPE_KEY_SYSTEMS = "systems";
        public const string TYPE_KEY_SYSTEM = "system";
        public const string TYPE_KEY_BATTLES = "battles";
        public const string TYPE_KEY_STATISTIC = "statistic";
        public const string TYPE_KEY_SYS_NOTICE = "sysnotice";
        public const string TYPE_KEY_SYS_NOTIFICATIONS = "sys_notifications";
        public const string TYPE_KEY_BALANCE = "balance";
        public const string TYPE_KEY_EXP = "exp";
        public const string TYPE_KEY_CUR_EXP = "current_exp";
        public const string TYPE_KEY_LEVEL = "level";
        public const string TYPE_KEY_OLD_LEVEL = "old_level";
        public const string TYPE_KEY_RESULT = "result";
        public const string TYPE_KEY_ODD_MONEY = "odd_money";
        public const string TYPE_KEY_ODD_BOOSTERS = "odd_boosters";
        public const string TYPE_KEY_DECK = "collection";
        public const string TYPE_KEY_ONLINE = "online";
        public const string TYPE_KEY_TOTAL = "total";
        public const string TYPE_KEY_LOOKING_RANKING = "looking_rating";
        public const string TYPE_KEY_LOOKING_RAID = "looking_raid";
        public const string TYPE_KEY_STEAM_FRIEND = "steam_friend_to_me";
        public const string TYPE_KEY_SKIP = "skipped";
        public const string TYPE_KEY_TUTORIALS = "tutorial_state";
        public const string TYPE_KEY_TUTORIAL_ID = "tutorial_id";
        public const string TYPE_KEY_COMPLETED = "completed";
        public const string TYPE_KEY_OPENED = "opened";
        public const string TYPE_KEY_ENEMY = "enemy";
        public const string TYPE_KEY_DAMAGE = "damage";
        public const string TYPE_KEY_FREEZE = "freeze";
        public const string TYPE_KEY_INVISIBLE = "invisible";
        public const string TYPE_KEY_ACTIVE = "active";
        public const string TYPE_KEY_PASSIVE = "is_passive";
        public const string TYPE_KEY_BLOCK = "block";
        public const string TYPE_KEY_SHIELD = "shield";
        public const string TYPE_KEY_ABILITY_STATUS = "skill_status";//используется для отображения на кнопке скилов(ультов) - активный скил, 
        public const string TYPE_KEY_POWER = "power";
        /// <summary>
        /// Same value as KEY_MODE_RAID, so both constants address one field.
        /// </summary>
        public const string TYPE_KEY_RAID_PRICE = "raid";
        public const string TYPE_KEY_PSYCHARGE = "psy_charge";
        public const string TYPE_KEY_CUR_OVERLOAD = "current_overload";
        public const string TYPE_KEY_NEXT_OVERLOAD = "next_overload";
        public const string TYPE_KEY_MIN_CARDS_IN_DECK = "min_card_collection";
        public const string TYPE_KEY_MAX_CARDS_IN_DECK = "max_card_collection";
        public const string TYPE_KEY_COLLECTION_LIMIT = "collection_limit";
        public const string TYPE_KEY_REWARDS = "rewards";
        public const string TYPE_KEY_FACTION_REWARDS = "faction_rewards";
        public const string TYPE_KEY_COLLECTION_ID = "collection_id";
        public const string TYPE_KEY_STEP = "step";
        public const string TYPE_KEY_UNITS = "units";
        public const string TYPE_KEY_UNIT = "unit";
        public const string TYPE_KEY_PLAYER_INDEX = "player_index";
        public const string TYPE_KEY_PLAYERS = "players";
        public const string TYPE_KEY_AVATARS = "avatars";
        public const string TYPE_KEY_SHIRTS = "shirts";
        public const string TYPE_KEY_POSITION = "position";
        public const string TYPE_KEY_INDEX = "index";
        public const string TYPE_KEY_PLANET = "planet";
        public const string TYPE_KEY_SHIFT = "shift";
        public const string TYPE_KEY_CHANGEABLE = "changeable";
        public const string TYPE_KEY_TIME = "time";
        public const string TYPE_KEY_MAX_TIME = "max_time";
        public const string TYPE_KEY_SHOW_CARDS = "show_cards";
        public const string TYPE_KEY_CARDS_LEFT = "in_deck";
        public const string TYPE_KEY_DEAD = "dead";
        public const string TYPE_KEY_DEAD_INITIATOR = "idead";
        public const string TYPE_KEY_ATTACKER = "attacker";
        public const string TYPE_KEY_DEFENDER = "defender";
        public const string TYPE_KEY_ATTACKER_POS = "a_pos";
        public const string TYPE_KEY_DEFENDER_POS = "d_pos";
        public const string TYPE_KEY_ACTIONS = "actions";
        public const string TYPE_KEY_STATE = "state";
        public const string TYPE_KEY_MESSAGES = "messages";
        public const string TYPE_KEY_MESSAGE = "message";
        public const string TYPE_KEY_ANIMATIONS = "animations";
        public const string TYPE_KEY_EVENTS = "events";
        public const string TYPE_KEY_MESSAGEID = "message_id";
        public const string TYPE_KEY_COUNT = "count";
        public const string TYPE_KEY_HIDE = "hide";
        public const string TYPE_KEY_SHOW = "show";
        public const string TYPE_KEY_SPECTATOR_COUNT = "spectator_count";
        public const string TYPE_KEY_FIRED = "fired";
        public const string TYPE_KEY_MAX_COUNT = "max_count";
        public const string TYPE_KEY_STANDALONE = "standalone";
        public const string TYPE_KEY_NUMBER = "number";
        public const string TYPE_KEY_OBJECTS = "objects";
        public const string TYPE_KEY_OBJECT_ID_LIST = "object_ids";
        public const string TYPE_KEY_EFFECTS = "effects";
        public const string TYPE_KEY_GLOSSARY = "glossary";
        public const string TYPE_KEY_DISENCHANT_COST = "disenchant_cost";
        public const string TYPE_KEY_CREATE_COST = "create_cost";
        public const string TYPE_KEY_PRODUCTS = "products";
        public const string TYPE_KEY_CHARGE_TYPE = "charge_type";
        public const string TYPE_KEY_PRICE = "price";
        public const string TYPE_KEY_BASE_COST = "base_cost";
        public const string TYPE_KEY_QUANTITY = "quantity";
        public const string TYPE_KEY_CURRENCY = "currency";
        public const string TYPE_KEY_ACCESSIBLE = "accessible";
        /// <summary>
        /// The DLC_ keys repeat some values used elsewhere: boosters, module and card match
        /// TYPE_KEY_BOOSTERS_COUNT, TYPE_KEY_MODULE and TYPE_KEY_CARD.
        /// </summary>
        public const string DLC_OWNED_KEY = "owned";
        public const string DLC_ITEM_KEY = "item";
        public const string DLC_ITEMS_KEY = "items"; // сейчас(26.04.2017) используется в тех_запйрос(продукты магазина не включающие в себя данные о кол-во щавиуд бустеров и игровой валюты)
        public const string DLC_STUFF_TYPE_KEY = "stuff_type";
        public const string DLC_REWARDS_BOOSTERS_KEY = "boosters";
        public const string DLC_REWARDS_SHIRT_KEY = "shirt";
        public const string DLC_REWARDS_SHIRT_NAME_KEY = "shirt_name";
        public const string DLC_REWARDS_SCRAP_KEY = "scraps";
        public const string DLC_REWARDS_UNLOCK_HEROES_KEY = "unlock_heroes";
        public const string DLC_REWARDS_UNLOCK_HEROES_LEVEL_KEY = "target_lvl";
        public const string DLC_REWARDS_UNLOCK_HEROES_OPEN_LEVEL_KEY = "open_lvl";
        public const string DLC_REWARDS_RANDOM_STUFF_KEY = "random_stuff";
        public const string DLC_REWARDS_RANDOM_STUFF_ITEM_TYPE_KEY = "item_type";
        public const string DLC_REWARDS_RANDOM_STUFF_MODULE_KEY = "module";
        public const string DLC_REWARDS_RANDOM_STUFF_CARD_KEY = "card";
        public const string DLC_REWARDS_ADDITIONAL_INFO_KEY = "additional_info";
        public const string DLC_REWARDS_UNIQUE_STRING_IDS_KEY = "uniquestringids";
        public const string DLC_STARTER_PACK_NAME_KEY = "dlc_name";
        public const string DLC_STARTER_PACK_ID = "dlc_id";
        public const string DLC_NON_STEAM_BASIC_GOODS_KEY = "basic_goods";
        public const string DLC_NON_STEAM_BONUS_GOODS_KEY = "first_purchase_bonus";
        public const string TYPE_KEY_QUALITY = "quality";
        public const string TYPE_KEY_MODULE_TYPE = "module_type";

        /// <summary>
        /// Ключ для текста; на сервере он же транслируется для клиента
        /// </summary>
        public const string TYPE_KEY_TEXT = "text";
        // время между анимациями (задержка)
        public const string TYPE_KEY_DELAY = "delay";
        public const string TYPE_KEY_OLD_NAME = "old_name";
        public const string TYPE_KEY_NEW_NAME = "new_name";
        public const string TYPE_KEY_ACTION = "action";
        /// <summary>
        /// The side and position from/to keys are the single letters x, n, y and m; JSON must use
        /// exactly these strings.
        /// </summary>
        public const string TYPE_KEY_SIDE_FROM = "x";
        public const string TYPE_KEY_SIDE_TO = "n";
        public const string TYPE_KEY_SIDE = "side";
        public const string TYPE_KEY_POSITION_FROM = "y";
        public const string TYPE_KEY_POSITION_TO = "m";
        /// <summary>
        /// These two values begin with an underscore, as does TYPE_KEY_OBJECT.
        /// </summary>
        public const string TYPE_KEY_TARGET_FROM = "_from";
        public const string TYPE_KEY_TARGET_TO = "_to";
        /// <summary>
        /// target is shared with TYPE_KEY_QUEST_TARGET and
        /// TYPE_KEY_MOBILE_ACHIEVEMENTS_TARGET_VALUE.
        /// </summary>
        public const string TYPE_KEY_TARGET = "target";
        public const string TYPE_KEY_TARGETS = "targets";
        /// <summary>
        /// Same value as TYPE_KEY_APPLE_AUTH_SIGNATURE.
        /// </summary>
        public const string TYPE_KEY_SIGNATURE = "signature";
        public const string TYPE_KEY_PLATFORM = "platform";
        public const string TYPE_KEY_DIRECTION = "direction";
        public const string TYPE_KEY_OFFSET = "offset";
        public const string TYPE_KEY_SIZE = "size";
        //для хелпов, закрывать по клику или нет
        public const string TYPE_KEY_HIDE_ON_CLICK = "hide_on_click";
        public const string TYPE_KEY_MOBILE = "mobile";
        public const string TYPE_KEY_BUTTON = "button";
        public const string TYPE_KEY_PREVIEW = "preview";
        public const string TYPE_KEY_CARDS_IN_DECK = "cards_in_deck";
        /// <summary>
        /// Тру - если способность пришла из героической (new tag `key_abilities`). false - если из обычной(legacy tag `skill`)
        /// </summary>
        public const string IS_HERO_ABILITY = "is_hero";

        public const string TYPE_KEY_QUEST_REWARD = "reward";
        public const string TYPE_KEY_QUEST_TARGET = "target";
        public const string TYPE_KEY_QUEST_PROGRESS = "progress";
        public const string TYPE_KEY_CHANGES = "changes";
        public const string TYPE_KEY_QUESTS = "quests";
        public const string TYPE_KEY_QUEST = "quest";
        public const string TYPE_KEY_NEXT_QUEST = "next_quest";
        public const string TYPE_KEY_IS_DAILY_QUEST = "daily";
        public const string TYPE_KEY_QUEST_PREPARATION = "preparation";
        public const string TYPE_KEY_QUEST_NEED_TO_SHOW = "is_new";
        public const string TYPE_KEY_START_KEY = "can_start";
        public const string TYPE_KEY_OBJECT = "_object";
        public const string TYPE_KEY_ACTUAL_DAMAGE = "actual_damage";
        public const string TYPE_KEY_ACTUAL_HEAL = "actual_heal";
        public const string TYPE_KEY_TACTIC_HIT = "tactic_hit";
        public const string TYPE_KEY_DESTROYED = "destroyed";
        public const string TYPE_KEY_ORDER = "order";
        public const string TYPE_KEY_OFFER_ID = "offer_id";
        public const string TYPE_KEY_ITEMS_TYPE = "items_type";
        /// <summary>
        /// The field that Init and Create read to fill Type.
        /// </summary>
        public const string TYPE_KEY_TYPE = "type";
        /// <summary>
        /// The mobile achievement keys reuse the strings list, uid, current and target that other
        /// constants here also hold.
        /// </summary>
        public const string TYPE_KEY_MOBILE_ACHIEVEMENTS_LIST = "list";
        public const string TYPE_KEY_MOBILE_ACHIEVEMENTS_UID = "uid";
        public const string TYPE_KEY_MOBILE_ACHIEVEMENTS_IS_FINISHED = "is_finished";
        public const string TYPE_KEY_MOBILE_ACHIEVEMENTS_CURRENT_VALUE = "current";
        public const string TYPE_KEY_MOBILE_ACHIEVEMENTS_TARGET_VALUE = "target";
        public const string TYPE_KEY_MOBILE_ACHIEVEMENTS_ALIASES_VALUE = "aliases";
        public const string TYPE_KEY_MOBILE_ACHIEVEMENTS_ALIASES_STEAM_VALUE = "steam";
        public const string TYPE_KEY_MOBILE_ACHIEVEMENTS_ALIASES_GOOGLE_VALUE = "google";
        public const string TYPE_KEY_MOBILE_ACHIEVEMENTS_ALIASES_APPLE_VALUE = "apple";
        /// <summary>
        /// Apple authentication fields; signature coincides with TYPE_KEY_SIGNATURE.
        /// </summary>
        public const string TYPE_KEY_APPLE_AUTH_PLAYER_ID = "player_id";
        public const string TYPE_KEY_APPLE_AUTH_PUBLIC_KEY_URL = "public_key_url";
        public const string TYPE_KEY_APPLE_AUTH_TIMESTAMP = "timestamp";
        public const string TYPE_KEY_APPLE_AUTH_SALT = "salt";
        public const string TYPE_KEY_APPLE_AUTH_SIGNATURE = "signature";

        #region Свойства

        /// <summary>
        /// Plain auto-property with no logic; no code in these classes reads or writes it.
        /// </summary>
        public bool InProgress { get; set; }
        /// <summary>
        /// Тип ответа(действия)
        /// </summary>
        public string Type {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Set by Create, either to the incoming JSONObject itself or to a reparsed copy of it.
        /// </summary>
        public JSONObject ResponseJson {
            get { return _responseJson; }
            set { _responseJson = value; }
        }

        /// <summary>
        /// Идентификатор анимации, если будет не нуль, то надо будет найти аниматор по этому айдишнику и завершить его
        /// </summary>
        public string AnimId {
            get { return _animId; }
            set { _animId = value; }
        }

        /// <summary>
        /// Resolved through GlobalRoot.Instance on every access rather than cached, so it follows
        /// whichever events manager GlobalRoot holds at that moment.
        /// </summary>
        protected IEventsManager EventsManager {
            get { return GlobalRoot.Instance.EventsManager; }
        }

        #endregion

        /// <summary>
        /// Инициализация ответа
        /// </summary>
        /// <param name="json">Json который пришел с сервера</param>
        /// <returns></returns>
        public virtual IResponse Init(JSONObject json) {
            // GetField's fail callback runs when the field cannot be read, leaving _type null
            // instead of keeping an earlier value.
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });
            json.GetField(ref _animId, TYPE_KEY_ANIM_ID, delegate(string s) { _animId = null; });
            // Create discards this return value, so an override returning a different object would
            // not replace the response Create hands out.
            return this;
        }

        public virtual IResponse Create(JSONObject json, bool recreateResponseJson = false) {
            // Assigned on the factory instance itself, before the new response object exists.
            _responseJson = json;

            // Starts empty but becomes null when the JSON has no type field.
            string type = string.Empty;
            json.GetField(ref type, TYPE_KEY_TYPE, delegate(string s) { type = null; });

            // CreateInstance yields a new subclass object; parsing happens on it, not on the
            // factory.
            IResponse response = CreateInstance();
            response.Init(json);
            // Overwrites whatever Init put into Type, so subclasses whose Init skips the type key
            // still get it. For JSON without a type field, Type ends up null.
            response.Type = type;

            // When recreateResponseJson is true, the JSON is serialized and parsed again, giving
            // the response its own tree that later edits to the caller's object do not reach.
            // Otherwise both share the same JSONObject.
            response.ResponseJson = recreateResponseJson ? new JSONObject(json.ToString()) : json;

            return response;
        }

        /// <summary>
        /// The default of null means the response has no sound key.
        /// </summary>
        public virtual string GetSoundKey() {
            return null;
        }

        #region Обязательные методы

        /// <summary>
        /// Must return a new object of the concrete type; Create relies on it so parsing never
        /// lands in the factory instance.
        /// </summary>
        public abstract IResponse CreateInstance();

        /// <summary>
        /// Carries out the response's effect; nothing in this base class calls it.
        /// </summary>
        public abstract void Perfom();
        #endregion
        
        #region Дополнительные методы
        /// <summary>
        /// Выполнен ли ответ в данный момент
        /// </summary>
        /// <returns></returns>
        public virtual bool IsReadyForPerform() {
            // By default a response is ready to perform at once.
            return true;
        }

        /// <summary>
        /// Default damage is zero for responses that deal none.
        /// </summary>
        public virtual int GetDamage() {
            return 0;
        }

        /// <summary>
        /// Default null means the response refers to no card.
        /// </summary>
        public virtual string GetCardId() {
            return null;
        }

        /// <summary>
        /// Количество времени, занятое ответом
        /// </summary>
        public virtual float GetTime() {
            // Zero means no time is reserved for this response.
            return 0;
        }

        /// <summary>
        /// Time needed before the response, also zero by default.
        /// </summary>
        public virtual float GetTimeBefore() {
            return 0;
        }

        public virtual string GetDescription() {
            // Falls back to the runtime type's full name, e.g.
            // Assets.Scripts.Game.Data.BeginTurnResponse for a begin-turn response.
            return GetType().FullName;
        }
        #endregion
    }
}
