// Stand-in for the game's server: the main socket's replies after sign-in (the userstate push and the GetPlayerInfo burst), built from the account and the catalogue.
using System.IO.Compression;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>What a reply is computed from: the request, its account and the server state.</summary>
public sealed record RequestContext(ServerState State, Account Account, JsonObject Request, string Language)
{
    public Catalogue Catalogue => State.Catalogue;
}

/// <summary>
/// The replies of the main socket, by request type. Each reply has the shape that the handler
/// class the client registers for the reply type reads in its Init. Called under the state lock.
/// </summary>
public static class LobbyReplies
{
    /// <summary>The compressor the client may ask for: zlib, then base64, of the JSON text.</summary>
    public const string Compressor = "zip/base64/json";

    /// <summary>
    /// The reply to each request type: the lobby's own, plus those of every other static class of this program
    /// that has a public static <c>Register(IDictionary&lt;string, Func&lt;RequestContext, JsonObject?&gt;&gt;)</c>
    /// (one class per area, e.g. the shop's).
    /// </summary>
    public static readonly IReadOnlyDictionary<string, Func<RequestContext, JsonObject?>> Table = WithAreaReplies(
        new Dictionary<string, Func<RequestContext, JsonObject?>>
        {
            ["in.ping"] = c => Reply("out.ping", c),
            ["in.server.socket.main.reconnect"] = c => Reply("out.server.socket.main.reconnect", c),
            ["in.localization_texts"] = LocalizationTexts,
            ["in.availableobjects"] = c => CompressIfAsked(c, AvailableObjects(c)),
            ["in.i18n.translations.full"] = c => CompressIfAsked(c, FullTranslations(c)),
            ["in.config"] = Config,
            ["in.availableshirts"] = AvailableShirts,
            ["in.referralparams"] = ReferralParams,
            ["in.referralstatus"] = c => SocialReplies.ReferralStatus(c.State, c.Account),
            ["in.achievement.list"] = Achievements,
            ["in.getstore"] = Store,
            ["in.getoffers"] = Offers,
            ["in.getrooms"] = c => new JsonObject { ["type"] = "out.getrooms", ["rooms"] = new JsonArray() },
            ["in.getonline"] = Online,
            ["in.leaderboard"] = Leaderboard,
            ["in.getfriends"] = Friends,
            ["in.dailyquests"] = DailyQuests,
            ["in.pricelist"] = PriceList,
            ["in.user.myprivacysettings"] = c => Reply("out.user.myprivacysettings", c, ("show_hand", c.Account.ShowHand)),
            ["in.getnotifications"] = c => new JsonObject { ["type"] = "out.getnotifications", ["sys_notifications"] = Copy(c.Account.Notifications) },
            ["in.mymodes"] = Modes,
            ["in.myfactions"] = Factions,
            ["in.mycards"] = c => new JsonObject { ["type"] = "out.mycards", ["cards"] = Counts(c.Account.Cards) },
            ["in.myheroskills"] = c => new JsonObject { ["type"] = "out.myheroskills", ["hero_skills"] = Counts(c.Account.HeroSkills) },
            ["in.myheroes"] = MyHeroes,
            ["in.availablecollections"] = MyDecks,
            ["in.getbanusers"] = c => new JsonObject { ["type"] = "out.getbanusers", ["users"] = Users(c.State, c.Account.Banned) },
            ["in.user.profile.hero_levels"] = c => Reply("out.user.profile.hero_levels", c, ("levels", c.Catalogue.HeroLevels)),
            ["in.videotutorial"] = Videos,
            ["in.activegames"] = ActiveGames,
        });

    /// <summary>A string field's text; null when it is missing or not a string.</summary>
    private static Dictionary<string, Func<RequestContext, JsonObject?>> WithAreaReplies(Dictionary<string, Func<RequestContext, JsonObject?>> table)
    {
        foreach (Type area in typeof(LobbyReplies).Assembly.GetTypes())
        {
            System.Reflection.MethodInfo? register = area.GetMethod("Register", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, new[] { typeof(IDictionary<string, Func<RequestContext, JsonObject?>>) });
            register?.Invoke(null, new object[] { table });
        }
        return table;
    }

    public static string? Text(JsonNode? node)
    {
        return node is JsonValue value && value.TryGetValue(out string? text) ? text : null;
    }

    /// <summary>A reply that changed the account's money or name: when it succeeded it is sent, then the account's userstate (the client's panels refresh on it).</summary>
    public static JsonObject WithUserState(RequestContext context, JsonObject reply)
    {
        if ((int?)reply["rc"] != 0)
        {
            return reply;
        }
        context.State.Push(context.Account.Uid, reply);
        return UserState(context.State, context.Account);
    }

    /// <summary>The account as the "userstate" push describes it to its owner.</summary>
    public static JsonObject UserState(ServerState state, Account account)
    {
        JsonObject user = User(state, account);
        var money = new JsonObject();
        foreach (KeyValuePair<string, int> currency in account.Money)
        {
            money[currency.Key] = currency.Value;
        }
        var tutorials = new JsonArray();
        foreach (TutorialState tutorial in account.Tutorials)
        {
            tutorials.Add(new JsonObject { ["tutorial_id"] = tutorial.Id, ["opened"] = tutorial.Opened, ["completed"] = tutorial.Completed });
        }
        user["money"] = money;
        user["boosters"] = account.Boosters;
        user["raid_tickets"] = account.RaidTickets;
        user["tutorial_state"] = tutorials;
        user["merge_status"] = account.MergeStatus;
        user["have_email"] = !string.IsNullOrEmpty(account.Email);
        // UserState saves a non-empty email as the login, so only the owner's own state carries it.
        if (!string.IsNullOrEmpty(account.Email))
        {
            user["email"] = account.Email;
        }
        user["google_pgs_uid"] = account.GooglePlayUid;
        user["apple_gc_uid"] = account.GameCenterUid;
        return user;
    }

    /// <summary>Another player as lists (friends, leaderboard, black list, online) show them: the userstate shape without the private parts.</summary>
    public static JsonObject User(ServerState state, Account account)
    {
        return new JsonObject
        {
            ["type"] = "userstate",
            ["uid"] = account.Uid,
            ["name"] = account.Name,
            ["rank"] = account.Rank,
            ["stars"] = account.Stars,
            ["stars_max"] = account.StarsMax,
            ["elo"] = account.Elo,
            ["online"] = state.IsOnline(account.Uid),
            ["avatar"] = account.Avatar,
            ["registration_season"] = account.RegistrationSeason,
            ["steam_friend_to_me"] = false,
        };
    }

    private static JsonObject Reply(string type, RequestContext context, params (string Key, JsonNode? Value)[] fields)
    {
        var reply = new JsonObject { ["type"] = type, ["rc"] = 0 };
        foreach ((string key, JsonNode? value) in fields)
        {
            reply[key] = value;
        }
        return reply;
    }

    private static JsonObject LocalizationTexts(RequestContext context)
    {
        return new JsonObject { ["type"] = "out.localization_texts", ["texts"] = context.Catalogue.LocalizationTexts };
    }

    /// <summary>
    /// The catalogue as nested messages, in the order their handlers need one another: skill
    /// descriptions before hero skills, hero skills and heroes before the decks that name them.
    /// </summary>
    private static JsonObject AvailableObjects(RequestContext context)
    {
        Catalogue catalogue = context.Catalogue;
        var baseSkills = new JsonArray();
        foreach (string skill in catalogue.BaseHeroSkills)
        {
            baseSkills.Add(skill);
        }
        var objects = new JsonArray
        {
            new JsonObject { ["type"] = "out.availableskills", ["skills"] = catalogue.Skills },
            new JsonObject { ["type"] = "out.availableheroskills", ["hero_skills"] = catalogue.HeroSkills, ["base_hero_skills"] = baseSkills },
            new JsonObject { ["type"] = "out.availableheroes", ["heroes"] = catalogue.Heroes },
            new JsonObject { ["type"] = "out.availablecards", ["cards"] = catalogue.Cards },
            new JsonObject { ["type"] = "out.defaultcollections", ["version"] = catalogue.Version, ["collections"] = DefaultCollections(catalogue) },
        };
        return new JsonObject { ["type"] = "out.availableobjects", ["version"] = catalogue.Version, ["objects"] = objects };
    }

    /// <summary>
    /// Default decks carry their hero as a hero object: they arrive before the player's heroes do. They carry no uid
    /// (the catalogue's names them for the starter): a deck made from one is a new deck, not one of the player's.
    /// </summary>
    private static JsonArray DefaultCollections(Catalogue catalogue)
    {
        var collections = new JsonArray();
        foreach (JsonObject deck in catalogue.DefaultCollections.OfType<JsonObject>())
        {
            JsonObject copy = (JsonObject)deck.DeepClone();
            copy["hero"] = HeroJson(catalogue, new HeroState { Id = (string)deck["hero"]! });
            copy.Remove("uid");
            collections.Add(copy);
        }
        return collections;
    }

    /// <summary>Translations newer than the time the client sent (0 asks for all).</summary>
    private static JsonObject FullTranslations(RequestContext context)
    {
        JsonObject translations = context.Catalogue.Translations;
        double since = context.Request["time"] is JsonValue time && time.TryGetValue(out double value) ? value : 0;
        var list = new JsonArray();
        foreach (JsonObject entry in translations["list"]!.AsArray().OfType<JsonObject>())
        {
            if ((long)entry["time"]! > since)
            {
                list.Add(new JsonObject { ["keys"] = entry["keys"]!.DeepClone(), ["message"] = (string?)entry["message"], ["locales"] = entry["locales"]!.DeepClone() });
            }
        }
        return Reply("out.i18n.translations.full", context, ("time", (long)translations["time"]!), ("translations", list));
    }

    private static JsonObject Config(RequestContext context)
    {
        JsonObject reply = Reply("out.config", context);
        foreach (KeyValuePair<string, JsonNode?> field in context.Catalogue.Config.ToList())
        {
            reply[field.Key] = field.Value?.DeepClone();
        }
        return reply;
    }

    public static JsonObject AvailableShirts(RequestContext context)
    {
        var shirts = new JsonArray();
        foreach (string shirt in context.Catalogue.Shirts)
        {
            shirts.Add(new JsonObject { ["uid"] = shirt, ["opened"] = context.Account.Shirts.Contains(shirt) });
        }
        return new JsonObject { ["type"] = "out.availableshirts", ["available_shirts"] = shirts, ["current_shirt"] = context.Account.CurrentShirt };
    }

    private static JsonObject ReferralParams(RequestContext context)
    {
        JsonObject reply = Reply("out.referralparams", context);
        foreach (KeyValuePair<string, JsonNode?> field in context.Catalogue.Referral.ToList())
        {
            reply[field.Key] = field.Value?.DeepClone();
        }
        return reply;
    }

    private static JsonObject Achievements(RequestContext context)
    {
        var list = new JsonArray();
        foreach (JsonObject achievement in context.Catalogue.Achievements.OfType<JsonObject>())
        {
            string uid = (string)achievement["uid"]!;
            int target = (int)achievement["target"]!;
            int current = Math.Min(context.Account.Achievements.GetValueOrDefault(uid), target);
            list.Add(new JsonObject { ["uid"] = uid, ["is_finished"] = current >= target, ["current"] = current, ["target"] = target });
        }
        return Reply("out.achievement.list", context, ("list", list));
    }

    /// <summary>The account's weekly card offers; they run until the next Monday, 00:00 UTC (expires_in, in seconds).</summary>
    private static JsonObject Offers(RequestContext context)
    {
        DateTime now = DateTime.UtcNow;
        int expiresIn = (int)(now.Date.AddDays(((int)DayOfWeek.Monday - (int)now.DayOfWeek + 6) % 7 + 1) - now).TotalSeconds;
        JsonArray offers = Copy(context.Account.Offers);
        foreach (JsonObject offer in offers.OfType<JsonObject>())
        {
            offer["expires_in"] = expiresIn;
        }
        return new JsonObject { ["type"] = "out.getoffers", ["offers"] = offers };
    }

    /// <summary>Store items; an item that lists "markets" is offered only on those markets.</summary>
    private static JsonObject Store(RequestContext context)
    {
        string? market = Text(context.Request["market"]);
        var accessible = new JsonObject();
        foreach (KeyValuePair<string, JsonNode?> item in context.Catalogue.Store.ToList())
        {
            JsonArray? markets = item.Value?["markets"] as JsonArray;
            if (markets == null || (market != null && markets.Any(m => (string?)m == market)))
            {
                accessible[item.Key] = item.Value?.DeepClone();
            }
        }
        return Reply("out.getstore", context, ("accessible", accessible));
    }

    /// <summary>The store's prices by item name, each a number at the reply's top level (the shape PriceList reads).</summary>
    private static JsonObject PriceList(RequestContext context)
    {
        JsonObject reply = Reply("out.pricelist", context);
        foreach (KeyValuePair<string, JsonNode?> item in context.Catalogue.Store.ToList())
        {
            reply[item.Key] = item.Value?["price"]?.DeepClone();
        }
        return reply;
    }

    /// <summary>Who is online: the handler (ActiveLobbyUsers) is not in the client code; it exposes Users, SteamUsers, Online, Raid and Ranking.</summary>
    private static JsonObject Online(RequestContext context)
    {
        var users = new JsonArray();
        foreach (string uid in context.State.OnlineUids.Where(u => u != context.Account.Uid))
        {
            Account? other = context.State.FindByUid(uid);
            if (other != null)
            {
                users.Add(User(context.State, other));
            }
        }
        return Reply("out.getonline", context, ("online", context.State.OnlineUids.Count), ("raid", 0), ("ranking", 0), ("users", users));
    }

    private static JsonObject Leaderboard(RequestContext context)
    {
        int count = context.Request["count"] is JsonValue value && value.TryGetValue(out int n) ? n : 100;
        IEnumerable<Account> best = context.State.Accounts
            .OrderBy(a => a.Rank)
            .ThenByDescending(a => a.Elo)
            .ThenBy(a => a.Uid, StringComparer.Ordinal)
            .Take(Math.Max(count, 0));
        var users = new JsonArray();
        foreach (Account account in best)
        {
            users.Add(User(context.State, account));
        }
        return new JsonObject { ["type"] = "out.leaderboard", ["users"] = users };
    }

    private static JsonObject Friends(RequestContext context)
    {
        return new JsonObject
        {
            ["type"] = "out.getfriends",
            ["friends"] = Users(context.State, context.Account.Friends),
            ["requests"] = Users(context.State, context.Account.FriendRequests),
        };
    }

    private static JsonObject DailyQuests(RequestContext context)
    {
        var quests = new JsonArray();
        foreach (QuestState quest in context.Account.Quests)
        {
            JsonObject? template = context.Catalogue.FindQuest(quest.QuestId);
            if (template == null)
            {
                continue;
            }
            quests.Add(new JsonObject
            {
                ["type"] = "quest",
                ["uid"] = quest.Uid,
                ["uniquestringid"] = quest.QuestId,
                ["description"] = template["description"]?.DeepClone(),
                ["params"] = template["params"]?.DeepClone(),
                ["reward"] = template["reward"]?.DeepClone(),
                ["target"] = template["target"]?.DeepClone(),
                ["progress"] = quest.Progress,
                ["daily"] = template["daily"]?.DeepClone(),
                ["preparation"] = template["preparation"]?.DeepClone(),
                ["is_new"] = quest.IsNew,
            });
        }
        // The next daily quest comes at the next midnight (UTC), counted in seconds.
        DateTime now = DateTime.UtcNow;
        int nextQuest = (int)(now.Date.AddDays(1) - now).TotalSeconds;
        return new JsonObject { ["type"] = "out.dailyquests", ["changes"] = context.Account.QuestChanges, ["next_quest"] = nextQuest, ["quests"] = quests };
    }

    private static JsonObject Modes(RequestContext context)
    {
        var modes = new JsonArray();
        foreach (string mode in context.Catalogue.Modes)
        {
            modes.Add(new JsonObject { ["name"] = mode, ["available"] = context.Account.Modes.Contains(mode), ["left"] = context.Account.ModeCounters.GetValueOrDefault(mode) });
        }
        return new JsonObject { ["type"] = "modeslist", ["modes"] = modes };
    }

    private static JsonObject Factions(RequestContext context)
    {
        var factions = new JsonArray();
        foreach (string faction in context.Catalogue.Factions)
        {
            factions.Add(new JsonObject { ["name"] = faction, ["available"] = context.Account.Factions.Contains(faction) });
        }
        return new JsonObject { ["type"] = "factionlist", ["factions"] = factions };
    }

    private static JsonObject MyHeroes(RequestContext context)
    {
        var heroes = new JsonArray();
        foreach (HeroState hero in context.Account.Heroes)
        {
            heroes.Add(HeroJson(context.Catalogue, hero));
        }
        return new JsonObject { ["type"] = "out.myheroes", ["heroes"] = heroes };
    }

    /// <summary>A hero in the "hero" shape: its faction and base skill (a heroskill object) come from the catalogue.</summary>
    private static JsonObject HeroJson(Catalogue catalogue, HeroState hero)
    {
        JsonObject? template = catalogue.FindHero(hero.Id);
        string? skillId = (string?)template?["skill"];
        JsonObject skill = (skillId == null ? null : catalogue.FindHeroSkill(skillId)) ?? new JsonObject { ["targets"] = new JsonArray() };
        return new JsonObject
        {
            ["type"] = "hero",
            ["uniquestringid"] = hero.Id,
            ["faction"] = (string?)template?["faction"],
            ["exp"] = hero.Exp,
            ["current_exp"] = hero.CurrentExp,
            ["level"] = hero.Level,
            ["skill"] = skill,
        };
    }

    /// <summary>The player's decks; the hero is named by id (out.myheroes comes before this reply in the burst).</summary>
    private static JsonObject MyDecks(RequestContext context)
    {
        var collections = new JsonArray();
        foreach (DeckState deck in context.Account.Decks)
        {
            collections.Add(new JsonObject
            {
                ["type"] = "collection",
                ["uid"] = deck.Uid,
                ["name"] = deck.Name,
                ["hero"] = deck.Hero,
                ["cards"] = new JsonArray(deck.Cards.Select(c => (JsonNode?)c).ToArray()),
                ["skills"] = new JsonArray(deck.Skills.Select(s => (JsonNode?)s).ToArray()),
                ["basic"] = deck.Basic,
                ["customizable"] = deck.Customizable,
            });
        }
        return new JsonObject { ["type"] = "out.availablecollections", ["collections"] = collections };
    }

    /// <summary>Video tutorials; an entry with a "lang" is only sent for that language.</summary>
    private static JsonObject Videos(RequestContext context)
    {
        string language = Text(context.Request["lang"]) ?? context.Language;
        var videos = new JsonArray();
        foreach (JsonObject video in context.Catalogue.Videos.OfType<JsonObject>())
        {
            string? lang = (string?)video["lang"];
            if (lang == null || lang == language)
            {
                videos.Add(video.DeepClone());
            }
        }
        return Reply("out.videotutorial", context, ("videos", videos));
    }

    /// <summary>The match the account may reconnect to: the handler (OpenedConnection) is not in the client code; it exposes RoomId and UserId.</summary>
    private static JsonObject ActiveGames(RequestContext context)
    {
        JsonObject reply = Reply("openedconnection", context);
        if (context.Account.OpenedRoom is { } room)
        {
            reply["room_id"] = room.RoomId;
            reply["user_id"] = room.UserId;
        }
        return reply;
    }

    /// <summary>Wraps a reply in out.compressed.event when the request asked for the compressor.</summary>
    private static JsonObject CompressIfAsked(RequestContext context, JsonObject reply)
    {
        if (Text(context.Request["compressor"]) != Compressor)
        {
            return reply;
        }
        byte[] text = Encoding.UTF8.GetBytes(reply.ToJsonString(MainSocket.JsonOptions));
        using var packed = new MemoryStream();
        using (var zlib = new ZLibStream(packed, CompressionLevel.Optimal))
        {
            zlib.Write(text);
        }
        return new JsonObject { ["type"] = "out.compressed.event", ["data"] = Convert.ToBase64String(packed.ToArray()) };
    }

    private static JsonArray Users(ServerState state, IEnumerable<string> uids)
    {
        var users = new JsonArray();
        foreach (string uid in uids)
        {
            Account? account = state.FindByUid(uid);
            if (account != null)
            {
                users.Add(User(state, account));
            }
        }
        return users;
    }

    private static JsonObject Counts(Dictionary<string, int> counts)
    {
        var result = new JsonObject();
        foreach (KeyValuePair<string, int> count in counts)
        {
            result[count.Key] = count.Value;
        }
        return result;
    }

    private static JsonArray Copy(IEnumerable<JsonObject> items)
    {
        return new JsonArray(items.Select(i => (JsonNode?)i.DeepClone()).ToArray());
    }
}
