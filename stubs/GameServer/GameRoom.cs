// Stand-in for the game's server: one match on the game socket ("/room") between an account and a bot that passes its turns (or two accounts, see MatchRoom.cs), in the message shapes the client's game handlers read.
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>
/// A room made by a match search (see <see cref="GameReplies"/>): the player is side 0, the bot side 1 (or a second
/// player, see <see cref="Meet"/>: each socket's replies are made in its side's view, <see cref="Me"/>).
/// The game socket authorizes with in.roomauthorization {user_id, room_id}; in.ready starts the match
/// (opponents, room ready, board state, start hand); in.changemycardsandstart replaces the chosen start cards
/// and starts the first turn once both sides have kept theirs; in.putcard, in.makeaction, in.select, in.nextstep and in.surrender are answered
/// with their replies and the pushes that show what they did (deploy, attack, damage, destroy, board state,
/// hand, turn time, the moves now possible). No game rules beyond that: a card costs its supply, a unit
/// deals its damage and takes the target's, a tactic deals its power to its target (or destroys it when it
/// has none; one that heals heals a unit or a hero), a unit that draws a card offers the next three of the deck to choose
/// from (selection, in.select), a hero at 0 health loses, the bot only passes (and answers an emote in kind).
/// A socket that comes back to a match under way is told "reconnected" before the state that in.ready sends.
/// </summary>
public sealed partial class GameRoom
{
    public const int HeroHealth = 30;
    public const int StartHand = 4;
    public const int TurnTime = 90;
    public const int WinCredits = 10;

    private static readonly ConcurrentDictionary<string, GameRoom> Rooms = new();
    private static readonly ConditionalWeakTable<MainSocket, GameRoom> BySocket = new();

    private readonly object _sync = new();
    private readonly ServerState _state;
    private readonly Side[] _sides = new Side[2];
    private int _nextId;
    private int _stage = 3;
    private int _step;
    private int _current;
    /// <summary>Whether each side has kept its start hand (the bot's always has).</summary>
    private readonly bool[] _mulliganDone = { false, true };
    /// <summary>The game socket of each side's client (the bot's stays null).</summary>
    private readonly MainSocket?[] _sockets = new MainSocket?[2];
    /// <summary>The side whose view the replies being made are for (the side whose socket asked).</summary>
    private int _viewer;
    /// <summary>The result of a finished match for each side that has an account.</summary>
    private readonly JsonObject?[] _results = new JsonObject?[2];
    private bool _finished;
    private List<CardState>? _selection;

    private GameRoom(ServerState state, string roomId, string userId)
    {
        _state = state;
        RoomId = roomId;
        UserId = userId;
    }

    public string RoomId { get; }

    public string UserId { get; }

    public string Mode { get; private set; } = "play_with_bot";

    /// <summary>The account's side.</summary>
    public Side Player => _sides[0];

    public Side Bot => _sides[1];

    public bool Finished => _finished;

    /// <summary>The game socket the player's client authorized last.</summary>
    public MainSocket? Socket => _sockets[0];

    /// <summary>The side of the client whose replies are being made, and the other side.</summary>
    private Side Me => _sides[_viewer];

    private Side Foe => _sides[1 - _viewer];

    /// <summary>Both sides are players' clients (a matchmaking pair, a duel), none a bot.</summary>
    private bool Paired => _sides[1].Uid != null;

    /// <summary>Closes the player's game socket (a dropped link, as the client sees it); the room stays.</summary>
    public Task DropAsync() => Socket?.DropAsync() ?? Task.CompletedTask;

    /// <summary>The room a test's own call looks at.</summary>
    public static GameRoom? Find(string roomId) => Rooms.GetValueOrDefault(roomId);

    public static GameRoom Create(ServerState state, Account account, DeckState deck, string? faction)
    {
        Catalogue catalogue = state.Catalogue;
        var room = new GameRoom(state, "r" + Guid.NewGuid().ToString("N")[..12], account.Uid);
        room._sides[0] = new Side(0, account.Uid, account.Name, account.Avatar, account.CurrentShirt, account.Rank, deck.Hero, deck.Skills.FirstOrDefault()) { Collection = deck.Uid };
        foreach (string card in deck.Cards)
        {
            room.Player.Deck.Add(room.NewCard(catalogue, card));
        }
        JsonObject botDeck = catalogue.DefaultCollections.Select(d => d!.AsObject())
            .FirstOrDefault(d => faction != null && (string?)catalogue.FindHero((string)d["hero"]!)?["faction"] == faction)
            ?? catalogue.DefaultCollections.Select(d => d!.AsObject()).FirstOrDefault(d => (string)d["hero"]! != deck.Hero)
            ?? catalogue.DefaultCollections[0]!.AsObject();
        room._sides[1] = new Side(1, null, "Bot", "", (string)catalogue.Starter["shirts"]![0]!, account.Rank,
            (string)botDeck["hero"]!, botDeck["skills"]!.AsArray().Select(s => (string?)s).FirstOrDefault());
        foreach (JsonNode? card in botDeck["cards"]!.AsArray())
        {
            room.Bot.Deck.Add(room.NewCard(catalogue, (string)card!));
        }
        foreach (Side side in room._sides.Where(s => s.Skill != null))
        {
            side.SkillInfo = catalogue.HeroSkills.FirstOrDefault(k => (string?)k!["uniquestringid"] == side.Skill)?.AsObject();
            side.SkillPower = (int?)catalogue.Skills.FirstOrDefault(k => (string?)k!["uniquestringid"] == side.Skill)?["params"]?["power"] ?? 0;
        }
        for (int i = 0; i < StartHand; i++)
        {
            room.Draw(room.Player);
            room.Draw(room.Bot);
        }
        Rooms[room.RoomId] = room;
        return room;
    }

    /// <summary>A raid battle: the raid's drafted deck against the bot; its result carries the raid's rewards.</summary>
    public static GameRoom CreateRaid(ServerState state, Account account, RaidRun raid)
    {
        var deck = new DeckState { Uid = "raid", Hero = raid.Hero ?? "" };
        deck.Cards.AddRange(raid.Cards);
        deck.Skills.AddRange(raid.Skills);
        GameRoom room = Create(state, account, deck, null);
        room.Mode = "raid";
        return room;
    }

    /// <summary>A message received on the game socket: answers it (and pushes what follows) on that socket.</summary>
    public static async Task HandleAsync(ServerState state, MainSocket socket, string type, JsonObject message, CancellationToken stopping)
    {
        List<JsonObject> replies;
        List<JsonObject> relayed = new();
        MainSocket? other = null;
        var watchers = new List<(MainSocket Socket, List<JsonObject> Messages)>();
        if (type == "in.roomauthorization")
        {
            GameRoom? found = Find(LobbyReplies.Text(message["room_id"]) ?? "");
            bool ok = found != null && found.Admits(LobbyReplies.Text(message["user_id"])) && !found.Finished;
            // A player coming back to a match already under way (a new socket after sign-in, a dropped link).
            bool reentry = ok && found!._stage == 4;
            if (ok)
            {
                BySocket.AddOrUpdate(socket, found!);
                found!._sockets[LobbyReplies.Text(message["user_id"]) == found.UserId ? 0 : 1] = socket;
            }
            replies = new List<JsonObject>
            {
                new JsonObject
                {
                    ["type"] = "out.roomauthorization",
                    ["rc"] = ok ? 0 : 1,
                    ["mode"] = found?.Mode,
                    ["signature"] = found?.RoomId,
                    ["collection_id"] = found?._sides[LobbyReplies.Text(message["user_id"]) == found.UserId ? 0 : 1].Collection,
                    ["first_login"] = false,
                },
            };
            if (reentry)
            {
                // The client drops the start hand's choice and rebuilds the board from the state that in.ready sends.
                replies.Add(new JsonObject { ["type"] = "reconnected" });
            }
        }
        else if (BySocket.TryGetValue(socket, out GameRoom? room) && Array.IndexOf(room._sockets, socket) is int index and >= 0)
        {
            lock (room._sync)
            {
                room._viewer = index;
                // A room waiting for its second player answers only the wait (and the ping); a move is refused.
                replies = !room.Waiting || type == "in.ping" ? room.Scripted(type, room.Answer(type, message))
                    : type == "in.ready" ? room.Wait(socket) : new List<JsonObject> { Rc("out." + (type.StartsWith("in.") ? type[3..] : type), 1) };
                other = room.Paired && type != "in.ready" ? room._sockets[1 - index] : null;
                relayed = other == null ? new List<JsonObject>() : room.Relay(replies, type, message);
                watchers.AddRange(room._watching.Select(w => (w.Socket, room.Watched(replies, w.Side))));
                replies = room.View(replies, false);
            }
        }
        else
        {
            replies = new List<JsonObject>();
        }
        foreach (JsonObject reply in replies)
        {
            await socket.SendAsync(reply, stopping);
        }
        foreach (JsonObject reply in relayed)
        {
            await other!.SendAsync(reply, stopping);
        }
        foreach ((MainSocket watcher, List<JsonObject> messages) in watchers)
        {
            foreach (JsonObject reply in messages)
            {
                await watcher.SendAsync(reply, stopping);
            }
        }
    }

    /// <summary>
    /// What the other player of a paired room sees of a move: the pushes that follow it (not the mover's replies,
    /// start hand or choice of cards), in the other's view (see <see cref="View"/>), and an emote as the mover's.
    /// </summary>
    private List<JsonObject> Relay(List<JsonObject> replies, string type, JsonObject message)
    {
        int mover = _viewer;
        _viewer = 1 - mover;
        List<JsonObject> relayed = View(replies.Where(r => (string?)r["type"] is { } t && !t.StartsWith("out.") && t is not ("starthand" or "selection" or "heromessage")).ToList(), true);
        if (type == "in.heromessage")
        {
            relayed.Add(new JsonObject { ["type"] = "heromessage", ["message_id"] = LobbyReplies.Text(message["message_id"]), ["index"] = mover });
        }
        _viewer = mover;
        return relayed;
    }

    /// <summary>
    /// The messages as the viewer's client gets them: its result, the cards drawn by the other side hidden; when
    /// they were made for the other side (<paramref name="other"/>), its own hand and the moves it can make now.
    /// </summary>
    private List<JsonObject> View(List<JsonObject> messages, bool other)
    {
        var view = new List<JsonObject>();
        foreach (JsonObject message in messages)
        {
            switch ((string?)message["type"])
            {
                case "cardsonhands" when other:
                    view.Add(Hand());
                    break;
                case "variants" when other:
                    view.Add(Variants());
                    break;
                case "result":
                    view.Add(_results[_viewer]?.DeepClone().AsObject() ?? message);
                    break;
                case "listofmessages":
                    JsonObject copy = message.DeepClone().AsObject();
                    foreach (JsonObject pull in copy["messages"]!.AsArray().OfType<JsonObject>().Where(m => (string?)m["type"] == "pullcards" && (int?)m["n"] != _viewer))
                    {
                        pull["cards"] = null;
                    }
                    view.Add(copy);
                    break;
                default:
                    view.Add(message);
                    break;
            }
        }
        return view;
    }

    private List<JsonObject> Answer(string type, JsonObject message)
    {
        var replies = new List<JsonObject>();
        switch (type)
        {
            case "in.ready":
                replies.Add(Rc("out.ready", 0));
                replies.Add(new JsonObject
                {
                    ["type"] = "gameopponents",
                    ["players"] = new JsonArray(_sides.Select(s => (JsonNode)new JsonObject { ["index"] = s.Index, ["name"] = s.Name }).ToArray()),
                });
                replies.Add(new JsonObject { ["type"] = "roomready", ["index"] = Me.Index, ["planet"] = "planet_1" });
                replies.Add(BoardState());
                if (_stage == 4)
                {
                    replies.Add(Rc("startroom", 0));
                    replies.AddRange(TurnStart());
                }
                else
                {
                    replies.Add(new JsonObject { ["type"] = "starthand", ["cards"] = Cards(Me.Hand), ["index"] = Me.Index, ["changeable"] = !_mulliganDone[_viewer] });
                    replies.Add(StepTime());
                }
                break;
            case "in.changemycardsandstart":
                if (_mulliganDone[_viewer])
                {
                    replies.Add(Rc("out.changemycardsandstart", 1));
                    break;
                }
                _mulliganDone[_viewer] = true;
                foreach (int index in Ints(message["cards"]).Where(i => i >= 0 && i < Me.Hand.Count).Distinct().OrderByDescending(i => i))
                {
                    CardState card = Me.Hand[index];
                    Me.Deck.Add(card);
                    Me.Hand[index] = Me.Deck[0];
                    Me.Deck.RemoveAt(0);
                }
                replies.Add(Rc("out.changemycardsandstart", 0));
                // The match starts when both sides have kept their start hands.
                if (_mulliganDone.All(done => done))
                {
                    _stage = 4;
                    replies.Add(Rc("startroom", 0));
                    replies.AddRange(BeginTurn(0));
                }
                break;
            case "in.putcard":
                replies.AddRange(PutCard(message));
                break;
            case "in.makeaction":
                replies.AddRange(MakeAction(message));
                break;
            case "in.select":
                replies.AddRange(Select(message));
                break;
            case "in.nextstep":
                if (_current != Me.Index || _finished)
                {
                    replies.Add(Rc("out.nextstep", 1));
                    break;
                }
                // The bot's turn: it passes at once. The reply carries no player index (a signature): the client
                // would give the turn times queued behind it, both turns', to that player.
                replies.Add(Rc("out.nextstep", 0));
                replies.AddRange(BeginTurn(Foe.Index));
                if (!Paired)
                {
                    replies.AddRange(BeginTurn(Me.Index));
                }
                break;
            case "in.surrender":
                replies.Add(Rc("out.surrender", 0));
                if (!_finished)
                {
                    replies.AddRange(Finish(Me));
                }
                break;
            case "in.heromessage":
                replies.Add(Rc("out.heromessage", 0));
                // The bot answers a phrase with the same phrase (another player sees it, see Relay).
                if (!Paired)
                    replies.Add(new JsonObject { ["type"] = "heromessage", ["message_id"] = LobbyReplies.Text(message["message_id"]), ["index"] = Foe.Index });
                break;
            case "in.tacticactivity":
            case "in.unitactivity":
                replies.Add(Rc("out." + type[3..], 0));
                break;
            case "in.ping":
                replies.Add(Rc("out.ping", 0));
                break;
        }
        return replies;
    }

    /// <summary>
    /// in.putcard {card, position, target, choice, signature}: a card of the hand whose supply the hero has.
    /// A unit goes to the board at the position; a tactic, or a unit that deals damage when deployed, hits its
    /// target (its power as damage, or destroys a unit when it has no power).
    /// </summary>
    private List<JsonObject> PutCard(JsonObject message)
    {
        var replies = new List<JsonObject>();
        string? signature = LobbyReplies.Text(message["signature"]);
        string? id = LobbyReplies.Text(message["card"]);
        CardState? card = Me.Hand.FirstOrDefault(c => c.Id == id);
        string? target = LobbyReplies.Text(message["target"]);
        bool isUnit = card?.CardType == "unit";
        bool targetOk = target == null || Targets(Me).Contains(target);
        if (_finished || _current != Me.Index || card == null || card.Cost > Me.Mana || !targetOk || (isUnit && Me.Units.Count >= 7))
        {
            replies.Add(new JsonObject { ["type"] = "out.putcard", ["rc"] = 1, ["signature"] = signature });
            replies.Add(Hand());
            return replies;
        }
        Me.Hand.Remove(card);
        Me.Mana -= card.Cost;
        var messages = new JsonArray();
        JsonObject log = Log("log.putcard", CardJson(card));
        messages.Add(log);
        if (isUnit)
        {
            int position = Math.Clamp((int?)message["position"] ?? Me.Units.Count, 0, Me.Units.Count);
            var unit = new UnitState(card);
            Me.Units.Insert(position, unit);
            messages.Add(new JsonObject
            {
                ["type"] = "deploy",
                ["_from"] = new JsonObject { ["y"] = Me.Index, ["x"] = 0 },
                ["_to"] = new JsonObject { ["y"] = Me.Index, ["x"] = position },
                ["card_id"] = card.Id,
                ["unit"] = UnitJson(unit),
                ["source"] = "hand",
            });
            // A unit that draws a card lets the player choose it among the next cards of the deck.
            if (card.Description.Contains("Draws a card") && Me.Deck.Count > 0)
            {
                _selection = Me.Deck.Take(3).ToList();
            }
        }
        if (target != null)
        {
            int power = card.Power;
            int taken = 0;
            if (power > 0 && card.Description.StartsWith("Heals"))
            {
                messages.Add(Heal(card.Id, target, power));
            }
            else if (power > 0)
            {
                messages.Add(Damage(card.Id, target, power));
                taken = power;
            }
            else if (FindUnit(target) is { } hit)
            {
                hit.Unit.Health = 0;
            }
            log["result"] = new JsonArray(ObjLog(ObjectJson(target), taken));
            AddDeaths(messages);
        }
        replies.Add(new JsonObject { ["type"] = "out.putcard", ["rc"] = 0, ["signature"] = signature });
        replies.Add(new JsonObject { ["type"] = "listofmessages", ["messages"] = messages });
        Counted(replies);
        replies.AddRange(AfterMove());
        if (_selection != null && !_finished)
        {
            replies.Add(new JsonObject { ["type"] = "selection", ["objects"] = Cards(_selection), ["number"] = 1 });
        }
        return replies;
    }

    /// <summary>
    /// in.makeaction {_from, _to}: a unit of the player that can attack hits an enemy unit or hero (both
    /// deal their damage to each other), or the hero's module hits its target with the skill's power.
    /// </summary>
    private List<JsonObject> MakeAction(JsonObject message)
    {
        var replies = new List<JsonObject>();
        string? from = LobbyReplies.Text(message["_from"]);
        string? to = LobbyReplies.Text(message["_to"]);
        string? signature = LobbyReplies.Text(message["signature"]);
        var messages = new JsonArray();
        bool ok = false;
        if (!_finished && _current == Me.Index && to != null)
        {
            UnitState? attacker = Me.Units.FirstOrDefault(u => u.Id == from);
            if (attacker != null && Actions().Any(a => a.From == from && a.To == to))
            {
                ok = true;
                attacker.Attacks--;
                messages.Add(new JsonObject { ["type"] = "attack", ["uid"] = NextId("a"), ["_from"] = from, ["_to"] = to });
                messages.Add(Damage(from!, to, attacker.Damage));
                if (FindUnit(to) is { } defender)
                {
                    messages.Add(Damage(to, from!, defender.Unit.Damage));
                }
                messages.Add(Log("log.attack", UnitJson(attacker), null, ObjectJson(to), FindUnit(to)?.Unit.Damage ?? 0, attacker.Damage));
            }
            else if (from == Me.SkillId && Me.Skill != null && !Me.SkillUsed && Me.SkillCost <= Me.Mana
                && SkillTargets(Me).Contains(to))
            {
                ok = true;
                Me.SkillUsed = true;
                Me.Mana -= Me.SkillCost;
                int power = Me.SkillPower;
                messages.Add(to == Me.HeroId ? Heal(from, to, power) : Damage(from, to, power));
                messages.Add(Log("log.skill", HeroJson(Me), SkillJson(Me)));
            }
            AddDeaths(messages);
        }
        replies.Add(new JsonObject { ["type"] = "out.makeaction", ["rc"] = ok ? 0 : 1, ["signature"] = signature });
        if (ok)
        {
            replies.Add(new JsonObject { ["type"] = "listofmessages", ["messages"] = messages });
            Counted(replies);
        }
        replies.AddRange(AfterMove());
        return replies;
    }

    /// <summary>in.select {object_ids}: the chosen card of the offered ones goes from the deck to the hand.</summary>
    private List<JsonObject> Select(JsonObject message)
    {
        var replies = new List<JsonObject>();
        string? id = message["object_ids"] is JsonArray ids && ids.Count > 0 ? LobbyReplies.Text(ids[0]) : null;
        CardState? chosen = _selection?.FirstOrDefault(c => c.Id == id);
        replies.Add(Rc("out.select", chosen == null ? 1 : 0));
        if (chosen == null)
        {
            return replies;
        }
        _selection = null;
        Me.Deck.Remove(chosen);
        Me.Hand.Add(chosen);
        replies.Add(new JsonObject
        {
            ["type"] = "listofmessages",
            ["messages"] = new JsonArray(new JsonObject
            {
                ["type"] = "pullcards",
                ["cards"] = Cards(new[] { chosen }),
                ["count"] = 1,
                ["n"] = Me.Index,
                ["cards_in_deck"] = Me.Deck.Count,
            }),
        });
        replies.AddRange(AfterMove());
        return replies;
    }

    /// <summary>What follows every move: the board, the hand, and either the moves now possible or the result.</summary>
    private IEnumerable<JsonObject> AfterMove()
    {
        Side? loser = _sides.FirstOrDefault(s => s.Health <= 0);
        if (loser != null && !_finished)
        {
            return Finish(loser).Prepend(BoardState());
        }
        return new[] { BoardState(), Hand(), Variants() };
    }

    /// <summary>A side's turn: its supply grows by one (to 10) and refills, its units wake, it draws a card; its clock starts.</summary>
    private IEnumerable<JsonObject> BeginTurn(int index)
    {
        Side side = _sides[index];
        _current = index;
        _step++;
        side.MaxMana = Math.Min(10, side.MaxMana + 1);
        side.Mana = side.MaxMana;
        side.SkillUsed = false;
        StartClock();
        foreach (UnitState unit in side.Units)
        {
            unit.Sleep = false;
            unit.Attacks = 1;
        }
        var replies = new List<JsonObject> { StepTime() };
        CardState? drawn = Draw(side);
        if (drawn != null)
        {
            replies.Add(new JsonObject
            {
                ["type"] = "listofmessages",
                ["messages"] = new JsonArray(new JsonObject
                {
                    ["type"] = "pullcards",
                    ["cards"] = Cards(new[] { drawn }),
                    ["count"] = 1,
                    ["n"] = index,
                    ["cards_in_deck"] = side.Deck.Count,
                }),
            });
        }
        replies.AddRange(TurnStart());
        return replies;
    }

    private IEnumerable<JsonObject> TurnStart()
    {
        return new[] { BoardState(), Hand(), StepTime(), Variants() };
    }

    /// <summary>The match ends: each side with an account gets its result (the viewer's is returned; see View for the other's).</summary>
    private List<JsonObject> Finish(Side loser)
    {
        _finished = true;
        Ended(loser);
        foreach (Side side in _sides.Where(s => s.Uid != null))
        {
            string uid = side.Uid!;
            string? enemy = _sides.First(s => s != side).Uid;
            bool won = loser != side;
            int credits = won ? WinCredits : 0;
            JsonObject? raidRewards = Mode == "raid" ? RaidReplies.BattleFinished(_state, uid, won) : null;
            _state.Update(uid, account =>
            {
                account.OpenedRoom = null;
                account.Money["credits"] = account.Money.GetValueOrDefault("credits") + credits;
                _results[side.Index] = new JsonObject
                {
                    ["type"] = "result",
                    ["state"] = won ? "winner" : "loser",
                    ["money"] = new JsonObject(account.Money.Select(m => KeyValuePair.Create(m.Key, (JsonNode?)m.Value))),
                    ["faction_rewards"] = new JsonObject { ["credits"] = credits },
                    ["rewards"] = raidRewards ?? new JsonObject(),
                    ["raiting"] = account.Elo,
                    ["old_rank"] = new JsonObject { ["rank"] = account.Rank, ["stars"] = account.Stars, ["stars_max"] = account.StarsMax },
                    ["new_rank"] = new JsonObject { ["rank"] = account.Rank, ["stars"] = account.Stars, ["stars_max"] = account.StarsMax },
                    ["enemy"] = enemy == null ? null : LobbyReplies.User(_state, _state.FindByUid(enemy)!),
                };
            });
            if (won && Mode != "raid" && Mode != "tutorial")
            {
                // A won game (not a raid's or a tutorial's battle) counts down the wins that each locked mode still asks for.
                foreach (KeyValuePair<string, int> counter in _state.Read(s => s.FindByUid(uid)!.ModeCounters.Where(c => c.Value > 0).ToList()))
                {
                    SocialReplies.ModeCounter(_state, uid, counter.Key, counter.Value - 1);
                }
            }
        }
        Rooms.TryRemove(RoomId, out _);
        return new List<JsonObject> { _results[_viewer]!.DeepClone().AsObject() };
    }

    /// <summary>Destroys the units at 0 health, and tells of it.</summary>
    private void AddDeaths(JsonArray messages)
    {
        foreach (Side side in _sides)
        {
            foreach (UnitState dead in side.Units.Where(u => u.Health <= 0).ToList())
            {
                side.Units.Remove(dead);
                messages.Add(new JsonObject { ["type"] = "destroy", ["target"] = UnitJson(dead) });
            }
        }
    }

    private JsonObject Damage(string from, string target, int power)
    {
        if (FindUnit(target) is { } hit)
        {
            hit.Unit.Health -= power;
        }
        else if (_sides.FirstOrDefault(s => s.HeroId == target) is { } hero)
        {
            hero.Health -= power;
        }
        return new JsonObject { ["type"] = "damage", ["power"] = power, ["target"] = target, ["uid"] = NextId("d"), ["_from"] = from };
    }

    private JsonObject Heal(string from, string target, int power)
    {
        if (FindUnit(target) is { } hit)
        {
            hit.Unit.Health = Math.Min(hit.Unit.MaxHealth, hit.Unit.Health + power);
        }
        else if (_sides.FirstOrDefault(s => s.HeroId == target) is { } hero)
        {
            hero.Health = Math.Min(HeroHealth, hero.Health + power);
        }
        return new JsonObject { ["type"] = "heal", ["power"] = power, ["target"] = target, ["_from"] = from };
    }

    /// <summary>A history entry: what acted (an object log of the card, unit or hero), the module used, what it hit; each with the damage it took.</summary>
    private static JsonObject Log(string type, JsonObject subject, JsonObject? module = null, JsonObject? target = null, int subjectTaken = 0, int targetTaken = 0)
    {
        var log = new JsonObject
        {
            ["type"] = type,
            ["subject"] = ObjLog(subject, subjectTaken),
            ["result"] = target == null ? new JsonArray() : new JsonArray(ObjLog(target, targetTaken)),
        };
        if (module != null)
        {
            log["module"] = module;
        }
        return log;
    }

    /// <summary>An object in a history entry: its health after the move and the damage it took are read from the entry itself.</summary>
    private static JsonObject ObjLog(JsonObject subject, int taken)
    {
        return new JsonObject { ["type"] = "objlog", ["_object"] = subject, ["health"] = subject["health"]?.DeepClone(), ["actual_damage"] = taken };
    }

    /// <summary>A unit or hero of the board as the messages describe it.</summary>
    private JsonObject ObjectJson(string id)
    {
        return FindUnit(id) is { } hit ? UnitJson(hit.Unit) : HeroJson(_sides.First(s => s.HeroId == id));
    }

    private (Side Side, UnitState Unit)? FindUnit(string id)
    {
        foreach (Side side in _sides)
        {
            UnitState? unit = side.Units.FirstOrDefault(u => u.Id == id);
            if (unit != null)
            {
                return (side, unit);
            }
        }
        return null;
    }

    /// <summary>The attacks the player can make now: each awake unit with an attack left, at each enemy unit and the enemy hero.</summary>
    private List<(string From, string To)> Actions()
    {
        var actions = new List<(string, string)>();
        if (_current != Me.Index || _finished)
        {
            return actions;
        }
        foreach (UnitState unit in Me.Units.Where(u => !u.Sleep && u.Attacks > 0 && u.Damage > 0))
        {
            actions.AddRange(Foe.Units.Select(e => (unit.Id, e.Id)));
            actions.Add((unit.Id, Foe.HeroId));
        }
        return actions;
    }

    /// <summary>What a tactic of the side can aim at: every unit and both heroes.</summary>
    private List<string> Targets(Side side)
    {
        return _sides.SelectMany(s => s.Units.Select(u => u.Id).Append(s.HeroId)).ToList();
    }

    /// <summary>The catalogue's target kinds of the side's module (own_hero, enemy_hero, enemy_unit) as object ids.</summary>
    private List<string> SkillTargets(Side side)
    {
        Side enemy = _sides[1 - side.Index];
        var kinds = side.SkillInfo?["targets"]?.AsArray().Select(t => (string?)t).ToList() ?? new List<string?>();
        var targets = new List<string>();
        if (kinds.Contains("own_hero"))
        {
            targets.Add(side.HeroId);
        }
        if (kinds.Contains("enemy_unit"))
        {
            targets.AddRange(enemy.Units.Select(u => u.Id));
        }
        if (kinds.Contains("enemy_hero"))
        {
            targets.Add(enemy.HeroId);
        }
        return targets;
    }

    private JsonObject Variants()
    {
        return new JsonObject
        {
            ["type"] = "variants",
            ["actions"] = new JsonArray(Actions().Select(a => (JsonNode)new JsonObject
            {
                ["type"] = "action",
                ["_from"] = a.From,
                ["_to"] = a.To,
                ["dead"] = FindUnit(a.To) is { } t && t.Unit.Health <= Me.Units.First(u => u.Id == a.From).Damage,
                ["idead"] = FindUnit(a.To) is { } d && Me.Units.First(u => u.Id == a.From).Health <= d.Unit.Damage,
            }).ToArray()),
        };
    }

    private JsonObject StepTime()
    {
        return new JsonObject { ["type"] = "steptime", ["time"] = TurnTime, ["max_time"] = TurnTime, ["player_index"] = _current };
    }

    private JsonObject Hand()
    {
        return new JsonObject { ["type"] = "cardsonhands", ["cards"] = Cards(Me.Hand), ["index"] = Me.Index, ["show_cards"] = true };
    }

    private JsonObject BoardState()
    {
        return new JsonObject
        {
            ["type"] = "boardstate",
            ["in_deck"] = new JsonArray(_sides.Select(s => (JsonNode)s.Deck.Count).ToArray()),
            ["cards"] = new JsonArray(_sides.Select(s => (JsonNode)s.Hand.Count).ToArray()),
            ["players"] = new JsonArray(_sides.Select(s => (JsonNode)s.Name).ToArray()),
            ["avatars"] = new JsonArray(_sides.Select(s => (JsonNode)s.Avatar).ToArray()),
            ["shirts"] = new JsonArray(_sides.Select(s => (JsonNode)s.Shirt).ToArray()),
            ["rank"] = new JsonArray(_sides.Select(s => (JsonNode)s.Rank).ToArray()),
            ["step"] = _step,
            ["stage"] = _stage,
            ["heroes"] = new JsonArray(_sides.Select(s => (JsonNode)HeroJson(s)).ToArray()),
            ["units"] = new JsonArray(_sides.Select(s => (JsonNode)new JsonArray(s.Units.Select(u => (JsonNode)UnitJson(u)).ToArray())).ToArray()),
        };
    }

    private JsonObject HeroJson(Side side)
    {
        Catalogue catalogue = _state.Catalogue;
        JsonObject hero = catalogue.FindHero(side.Hero)!;
        var skills = new JsonArray();
        if (side.SkillInfo != null)
        {
            skills.Add(SkillJson(side));
        }
        string? heroSkill = (string?)hero["skill"];
        JsonObject? heroSkillInfo = heroSkill == null ? null : catalogue.HeroSkills.FirstOrDefault(s => (string?)s!["uniquestringid"] == heroSkill)?.DeepClone().AsObject();
        if (heroSkillInfo != null)
        {
            heroSkillInfo["targets"] = new JsonArray();
        }
        return new JsonObject
        {
            ["type"] = "herounit",
            ["id"] = side.HeroId,
            ["health"] = side.Health,
            ["max_health"] = HeroHealth,
            ["mana"] = side.Mana,
            ["max_mana"] = side.MaxMana,
            ["energy"] = 0,
            ["max_energy"] = 0,
            ["power"] = 0,
            ["psy_charge"] = 0,
            ["current_overload"] = 0,
            ["next_overload"] = 0,
            ["damage"] = 0,
            ["bot_id"] = side.Uid == null ? "bot" : null,
            ["hero"] = new JsonObject
            {
                ["type"] = "hero",
                ["uniquestringid"] = side.Hero,
                ["faction"] = (string?)hero["faction"],
                ["exp"] = 0,
                ["cur_exp"] = 0,
                ["level"] = 1,
                ["skill"] = heroSkillInfo ?? new JsonObject { ["targets"] = new JsonArray() },
            },
            ["skills"] = skills,
            ["weapon"] = null,
            ["effects"] = new JsonArray(),
            ["cyphers"] = new JsonObject { ["type"] = "cypherlist", ["cards"] = new JsonArray() },
            ["enchantment"] = new JsonObject { ["type"] = "cypherlist", ["cards"] = new JsonArray() },
            ["skill_status"] = side.Skill != null && !side.SkillUsed,
        };
    }

    /// <summary>The side's module: usable on its own turn, once, with the supply; aimed at its target kinds' objects.</summary>
    private JsonObject SkillJson(Side side)
    {
        JsonObject skill = side.SkillInfo!.DeepClone().AsObject();
        skill["id"] = side.SkillId;
        skill["active"] = side.Index == _current && !side.SkillUsed && side.SkillCost <= side.Mana && _stage == 4;
        skill["targets"] = new JsonArray(SkillTargets(side).Select(t => (JsonNode)t).ToArray());
        return skill;
    }

    private JsonObject UnitJson(UnitState unit)
    {
        return new JsonObject
        {
            ["type"] = "unit",
            ["id"] = unit.Id,
            ["health"] = unit.Health,
            ["max_health"] = unit.MaxHealth,
            ["damage"] = unit.Damage,
            ["sleep"] = unit.Sleep,
            ["can_attack"] = unit.Attacks,
            ["card"] = CardJson(unit.Card),
            ["effects"] = new JsonArray(),
            ["glossary"] = new JsonArray(),
        };
    }

    private JsonArray Cards(IEnumerable<CardState> cards)
    {
        return new JsonArray(cards.Select(c => (JsonNode)CardJson(c)).ToArray());
    }

    private JsonObject CardJson(CardState card)
    {
        bool targeted = card.CardType != "unit" || card.Description.StartsWith("Deals");
        return new JsonObject
        {
            ["type"] = "card",
            ["uniquestringid"] = card.Info["uniquestringid"]!.DeepClone(),
            ["id"] = card.Id,
            ["params"] = card.Info["params"]?.DeepClone() ?? new JsonObject(),
            ["card_type"] = card.CardType,
            ["targets"] = targeted ? new JsonArray(Targets(Me).Select(t => (JsonNode)t).ToArray()) : null,
            ["mana"] = card.Cost,
            ["energy"] = 0,
            ["effects"] = new JsonArray(),
            ["damage"] = card.Info["damage"]?.DeepClone(),
            ["health"] = card.Info["health"]?.DeepClone(),
        };
    }

    private CardState? Draw(Side side)
    {
        if (side.Deck.Count == 0)
        {
            return null;
        }
        CardState card = side.Deck[0];
        side.Deck.RemoveAt(0);
        side.Hand.Add(card);
        return card;
    }

    private CardState NewCard(Catalogue catalogue, string id)
    {
        return new CardState(NextId("c"), catalogue.FindCard(id)!);
    }

    private string NextId(string prefix) => prefix + (++_nextId);

    private static JsonObject Rc(string type, int rc) => new JsonObject { ["type"] = type, ["rc"] = rc };

    private static IEnumerable<int> Ints(JsonNode? node)
    {
        return node is JsonArray array ? array.Select(i => (int?)i ?? -1) : Enumerable.Empty<int>();
    }

    /// <summary>One side of the match: its hero, module, supply, deck, hand and units.</summary>
    public sealed class Side
    {
        public Side(int index, string? uid, string name, string avatar, string shirt, int rank, string hero, string? skill)
        {
            Index = index;
            Uid = uid;
            Name = name;
            Avatar = avatar;
            Shirt = shirt;
            Rank = rank;
            Hero = hero;
            Skill = skill;
        }

        public int Index { get; }
        public string? Uid { get; }
        public string Name { get; }
        public string Avatar { get; }
        public string Shirt { get; }
        public int Rank { get; }
        public string Hero { get; }
        public string? Skill { get; }
        /// <summary>The deck (collection) the side's player plays.</summary>
        public string? Collection { get; init; }
        public string HeroId => "hero" + Index;
        public string SkillId => "skill" + Index;
        public JsonObject? SkillInfo { get; set; }
        public int SkillCost => (int?)SkillInfo?["mana"] ?? 0;
        public int SkillPower { get; set; }
        public bool SkillUsed { get; set; }
        public int Health { get; set; } = HeroHealth;
        public int Mana { get; set; }
        public int MaxMana { get; set; }
        public List<CardState> Deck { get; } = new();
        public List<CardState> Hand { get; } = new();
        public List<UnitState> Units { get; } = new();
    }

    public sealed class CardState
    {
        public CardState(string id, JsonObject info)
        {
            Id = id;
            Info = info;
        }

        public string Id { get; }
        public JsonObject Info { get; }
        public string CardType => (string?)Info["card_type"] ?? "unit";
        public int Cost => (int?)Info["max_mana"] ?? 0;
        public int Power => (int?)Info["params"]?["power"] ?? 0;
        public string Description => (string?)Info["description"]?["en"] ?? "";
    }

    public sealed class UnitState
    {
        public UnitState(CardState card)
        {
            Card = card;
            Health = MaxHealth = (int?)card.Info["health"] ?? 1;
            Damage = (int?)card.Info["damage"] ?? 0;
        }

        /// <summary>A unit keeps the id of the card it was played from (the client matches the two).</summary>
        public string Id => Card.Id;
        public CardState Card { get; }
        public int Health { get; set; }
        public int MaxHealth { get; }
        public int Damage { get; }
        public bool Sleep { get; set; } = true;
        public int Attacks { get; set; }
    }
}
