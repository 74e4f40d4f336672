// Stand-in for the game's server: its whole state in memory (accounts by login, sessions by sid, who is online, the lock flag).
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>
/// Accounts and sessions of one server instance. Every method takes the one lock, so the HTTP
/// requests, the sockets and a test's own calls may use it from any thread. A test changes an
/// account with <see cref="Update"/> and reads with <see cref="Read{T}"/>.
/// </summary>
public sealed class ServerState
{
    private readonly object _sync = new();
    private readonly Dictionary<string, Account> _accounts = new();
    private readonly Dictionary<(string Kind, string Login), string> _byLogin = new();
    private readonly Dictionary<string, string> _sessions = new();
    private readonly Dictionary<string, int> _online = new();
    private int _nextAccount;
    private int _nextConnection;
    private int _nextDeck;
    private int _nextQuest;
    private bool _locked;

    public ServerState(Catalogue catalogue, bool locked)
    {
        Catalogue = catalogue;
        _locked = locked;
        Season = catalogue.CurrentSeason;
    }

    public Catalogue Catalogue { get; }

    /// <summary>When set (by a test's own call), every socket authorization is answered with this rc.</summary>
    public int? AuthorizationRc { get; set; }

    /// <summary>When set (by a test's own call or --tutorials), new accounts start with every tutorial still to play.</summary>
    public bool TutorialsPending { get; set; }

    /// <summary>
    /// The season the server is in (out.authorization's current_season): the catalogue's, unless a test or --season N
    /// sets a later one; accounts register in the catalogue's season, so theirs is then over.
    /// </summary>
    public int Season { get; set; }

    /// <summary>The main socket of each signed-in account.</summary>
    public System.Collections.Concurrent.ConcurrentDictionary<string, MainSocket> Sockets { get; } = new();

    /// <summary>Sends a message to the account's main socket, as the server's own pushes do.</summary>
    public bool Push(string uid, System.Text.Json.Nodes.JsonObject message)
    {
        if (!Sockets.TryGetValue(uid, out MainSocket? socket))
        {
            return false;
        }
        socket.SendAsync(message, CancellationToken.None).GetAwaiter().GetResult();
        return true;
    }

    /// <summary>What <c>lock</c> answers: true gives rc 1 (maintenance), false rc 0.</summary>
    public bool Locked
    {
        get { lock (_sync) { return _locked; } }
        set { lock (_sync) { _locked = value; } }
    }

    /// <summary>A copy of the list of accounts (the accounts themselves are the live objects).</summary>
    public IReadOnlyList<Account> Accounts
    {
        get { lock (_sync) { return _accounts.Values.ToList(); } }
    }

    /// <summary>Runs a change on an account under the lock; false when there is no such account.</summary>
    public bool Update(string uid, Action<Account> change)
    {
        lock (_sync)
        {
            if (!_accounts.TryGetValue(uid, out Account? account))
            {
                return false;
            }
            change(account);
            return true;
        }
    }

    /// <summary>Reads something from the state under the lock.</summary>
    public T Read<T>(Func<ServerState, T> read)
    {
        lock (_sync)
        {
            return read(this);
        }
    }

    public Account? FindByUid(string uid)
    {
        lock (_sync)
        {
            return _accounts.GetValueOrDefault(uid);
        }
    }

    public Account? FindByLogin(string kind, string login)
    {
        lock (_sync)
        {
            return _byLogin.TryGetValue((kind, Key(kind, login)), out string? uid) ? _accounts[uid] : null;
        }
    }

    /// <summary>Finds the account for a login of this kind, making a new one when there is none.</summary>
    public Account FindOrCreate(string kind, string login, string? name)
    {
        lock (_sync)
        {
            return FindByLogin(kind, login) ?? Create(kind, login, name);
        }
    }

    /// <summary>Makes a new account that starts with the catalogue's starter kit.</summary>
    public Account Create(string kind, string login, string? name, string password = "", string email = "")
    {
        lock (_sync)
        {
            string uid = "u" + (++_nextAccount);
            JsonObject starter = Catalogue.Starter;
            var account = new Account
            {
                Uid = uid,
                Kind = kind,
                Login = login,
                Password = password,
                Email = email,
                Name = string.IsNullOrEmpty(name) ? (string)starter["name_prefix"]! + _nextAccount : name,
                Avatar = (string)starter["avatar"]!,
                Boosters = (int)starter["boosters"]!,
                RaidTickets = (int)starter["raid_tickets"]!,
                Rank = (int)starter["rank"]!,
                Stars = (int)starter["stars"]!,
                StarsMax = (int)starter["stars_max"]!,
                Elo = (int)starter["elo"]!,
                RegistrationSeason = Catalogue.CurrentSeason,
                QuestChanges = (int)starter["quest_changes"]!,
                CurrentShirt = (string)starter["shirts"]![0]!,
            };
            foreach (KeyValuePair<string, JsonNode?> money in starter["money"]!.AsObject())
            {
                account.Money[money.Key] = (int)money.Value!;
            }
            // A new account has finished the tutorials: the client's plain start (the whole
            // GetPlayerInfo burst, then the home scene) is the one for finished tutorials. With
            // TutorialsPending it has them all still to play, as a new player has.
            foreach (string tutorial in Catalogue.Tutorials)
            {
                account.Tutorials.Add(new TutorialState { Id = tutorial, Opened = true, Completed = !TutorialsPending });
            }
            // Every card in cards_each copies, but those that the starter's "cards" counts otherwise.
            int copies = (int)starter["cards_each"]!;
            foreach (string card in Catalogue.CardIds)
            {
                account.Cards[card] = (int?)starter["cards"]?[card] ?? copies;
            }
            foreach (KeyValuePair<string, JsonNode?> skill in starter["hero_skills"]!.AsObject())
            {
                account.HeroSkills[skill.Key] = (int)skill.Value!;
            }
            foreach (JsonNode? hero in starter["heroes"]!.AsArray())
            {
                account.Heroes.Add(new HeroState { Id = (string)hero! });
            }
            AddAll(account.Factions, starter["factions"]!);
            AddAll(account.Modes, starter["modes"]!);
            foreach (KeyValuePair<string, JsonNode?> counter in starter["mode_counters"]!.AsObject())
            {
                account.ModeCounters[counter.Key] = (int)counter.Value!;
            }
            AddAll(account.Shirts, starter["shirts"]!);
            foreach (JsonNode? deckUid in starter["decks"]!.AsArray())
            {
                JsonObject? template = Catalogue.FindDefaultCollection((string)deckUid!);
                if (template != null)
                {
                    account.Decks.Add(DeckFrom(template));
                }
            }
            foreach (JsonNode? quest in starter["quests"]!.AsArray())
            {
                account.Quests.Add(new QuestState { Uid = "q" + (++_nextQuest), QuestId = (string)quest! });
            }
            account.Offers.AddRange(Catalogue.Offers.OfType<JsonObject>());
            _accounts[uid] = account;
            _byLogin[(kind, Key(kind, login))] = uid;
            return account;
        }
    }

    /// <summary>Moves an account to another login of a kind (e-mail merge); the old login no longer finds it.</summary>
    public void Relink(Account account, string kind, string login)
    {
        lock (_sync)
        {
            _byLogin[(kind, Key(kind, login))] = account.Uid;
        }
    }

    /// <summary>Forgets a login (the account stays, reachable by uid).</summary>
    public void Unlink(string kind, string login)
    {
        lock (_sync)
        {
            _byLogin.Remove((kind, Key(kind, login)));
        }
    }

    /// <summary>Starts a session for an account and returns its sid.</summary>
    public string NewSession(Account account)
    {
        string sid = "s-" + Convert.ToHexString(RandomNumberGenerator.GetBytes(12)).ToLowerInvariant();
        lock (_sync)
        {
            _sessions[sid] = account.Uid;
        }
        return sid;
    }

    public Account? FindBySid(string? sid)
    {
        if (string.IsNullOrEmpty(sid))
        {
            return null;
        }
        lock (_sync)
        {
            return _sessions.TryGetValue(sid, out string? uid) ? _accounts.GetValueOrDefault(uid) : null;
        }
    }

    /// <summary>Ends every session of an account (its sids then read as expired).</summary>
    public void EndSessions(string uid)
    {
        lock (_sync)
        {
            foreach (string sid in _sessions.Where(s => s.Value == uid).Select(s => s.Key).ToList())
            {
                _sessions.Remove(sid);
            }
        }
    }

    public string NewConnectionId()
    {
        lock (_sync)
        {
            return "c" + (++_nextConnection);
        }
    }

    public string NewDeckUid()
    {
        lock (_sync)
        {
            return "d" + (++_nextDeck);
        }
    }

    /// <summary>Counts an authorized main socket of the account.</summary>
    public void SetOnline(string uid, bool online)
    {
        lock (_sync)
        {
            int count = _online.GetValueOrDefault(uid) + (online ? 1 : -1);
            if (count > 0)
            {
                _online[uid] = count;
            }
            else
            {
                _online.Remove(uid);
            }
        }
    }

    public bool IsOnline(string uid)
    {
        lock (_sync)
        {
            return _online.ContainsKey(uid);
        }
    }

    public IReadOnlyList<string> OnlineUids
    {
        get { lock (_sync) { return _online.Keys.ToList(); } }
    }

    private DeckState DeckFrom(JsonObject template)
    {
        var deck = new DeckState
        {
            Uid = NewDeckUid(),
            Name = (string)template["name"]!,
            Hero = (string)template["hero"]!,
            Basic = false,
            Customizable = true,
        };
        deck.Cards.AddRange(template["cards"]!.AsArray().Select(c => (string)c!));
        deck.Skills.AddRange(template["skills"]!.AsArray().Select(s => (string)s!));
        return deck;
    }

    private static void AddAll(HashSet<string> target, JsonNode list)
    {
        foreach (JsonNode? item in list.AsArray())
        {
            target.Add((string)item!);
        }
    }

    /// <summary>E-mail logins are case-insensitive; the others are compared as sent.</summary>
    private static string Key(string kind, string login) => kind == "mail" ? login.ToLowerInvariant() : login;
}
