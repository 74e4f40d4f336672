// Stand-in for the game's server: a room of the game socket that two players share (a matchmaking pair, a duel), waiting for its second player; its spectators (the spectate socket).
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>
/// A room made by a search or a duel challenge waits for its second player (see <see cref="MatchReplies"/>):
/// until then in.ready is answered with out.ready only (the client shows the search); when the second player
/// comes the match starts for those that are ready. The second player takes the second side (name, commander,
/// deck) and plays it from its own game socket: each client gets its own view (its side in roomready, its start
/// hand and hand, its moves), the turns alternate between the two, and each one's moves are relayed to the other.
/// </summary>
public sealed partial class GameRoom
{
    private readonly List<MainSocket> _waiting = new();

    /// <summary>The account that joined the room second; null while it waits (and against the bot).</summary>
    public string? SecondUserId { get; private set; }

    public bool Waiting { get; private set; }

    public bool Closed { get; private set; }

    /// <summary>The key a spectator of the room shows on the spectate socket.</summary>
    public string SpectatorKey { get; } = Guid.NewGuid().ToString("N");

    public static GameRoom CreateWaiting(ServerState state, Account account, DeckState deck, string mode)
    {
        GameRoom room = Create(state, account, deck, null);
        room.Mode = mode;
        room.Waiting = true;
        return room;
    }

    /// <summary>The rooms of a server open now (waiting or in a match).</summary>
    public static IEnumerable<GameRoom> OpenIn(ServerState state) => Rooms.Values.Where(r => r._state == state && !r.Closed && !r.Finished);

    private bool Admits(string? userId)
    {
        return userId != null && (userId == UserId || userId == SecondUserId);
    }

    private List<JsonObject> Wait(MainSocket socket)
    {
        _waiting.Add(socket);
        return new List<JsonObject> { Rc("out.ready", 0) };
    }

    /// <summary>
    /// The second player comes with a deck: it takes the second side (its name, commander and cards in place of the
    /// bot's) and the match starts for the sockets that are ready.
    /// </summary>
    public void Meet(Account account, DeckState deck)
    {
        var sends = new List<(MainSocket Socket, List<JsonObject> Replies)>();
        lock (_sync)
        {
            SecondUserId = account.Uid;
            Waiting = false;
            var side = new Side(1, account.Uid, account.Name, account.Avatar, account.CurrentShirt, account.Rank, deck.Hero, deck.Skills.FirstOrDefault()) { Collection = deck.Uid };
            Catalogue catalogue = _state.Catalogue;
            foreach (string card in deck.Cards)
            {
                side.Deck.Add(NewCard(catalogue, card));
            }
            if (side.Skill != null)
            {
                side.SkillInfo = catalogue.HeroSkills.FirstOrDefault(k => (string?)k!["uniquestringid"] == side.Skill)?.AsObject();
                side.SkillPower = (int?)catalogue.Skills.FirstOrDefault(k => (string?)k!["uniquestringid"] == side.Skill)?["params"]?["power"] ?? 0;
            }
            _sides[1] = side;
            _mulliganDone[1] = false;
            for (int i = 0; i < StartHand; i++)
            {
                Draw(side);
            }
            foreach (MainSocket socket in _waiting.Where(s => Array.IndexOf(_sockets, s) >= 0))
            {
                _viewer = Array.IndexOf(_sockets, socket);
                sends.Add((socket, Answer("in.ready", new JsonObject())));
            }
            _waiting.Clear();
        }
        foreach ((MainSocket socket, List<JsonObject> replies) in sends)
        {
            foreach (JsonObject reply in replies)
            {
                socket.SendAsync(reply, CancellationToken.None).GetAwaiter().GetResult();
            }
        }
        MatchReplies.RoomsChanged(_state, "addrooms", this);
    }

    /// <summary>The search or the challenge ended before the match: the room is gone.</summary>
    public void Close()
    {
        Closed = true;
        Rooms.TryRemove(RoomId, out _);
    }
    private int _spectators;

    /// <summary>The spectate sockets and the side each watches; they get each move's pushes (see <see cref="Watched"/>).</summary>
    private readonly List<(MainSocket Socket, int Side)> _watching = new();

    /// <summary>
    /// A message of the spectate socket: in.spectatorconnect {room_id, user_id, access_key} with the room's key
    /// answers out.spectatorconnect {rc, index, spectator_count, show_cards, planet} and the match as it stands
    /// (opponents, room, board); rc 1 for a room not running, a wrong key or a player not in the room.
    /// </summary>
    public static async Task SpectateAsync(MainSocket socket, string type, JsonObject message, CancellationToken stopping)
    {
        var replies = new List<JsonObject>();
        var players = new List<MainSocket>();
        if (type == "in.spectatorconnect")
        {
            GameRoom? room = Find(LobbyReplies.Text(message["room_id"]) ?? "");
            string? userId = LobbyReplies.Text(message["user_id"]);
            if (room == null || room.Waiting || room.Finished || LobbyReplies.Text(message["access_key"]) != room.SpectatorKey
                || userId == null || (userId != room.UserId && userId != room.SecondUserId))
            {
                replies.Add(Rc("out.spectatorconnect", 1));
            }
            else
            {
                lock (room._sync)
                {
                    room._spectators++;
                    room._viewer = userId == room.UserId ? 0 : 1;
                    room._watching.Add((socket, room._viewer));
                    players.AddRange(room._sockets.OfType<MainSocket>());
                    replies.Add(new JsonObject
                    {
                        ["type"] = "out.spectatorconnect",
                        ["rc"] = 0,
                        ["index"] = userId == room.UserId ? room.Player.Index : room.Bot.Index,
                        ["spectator_count"] = room._spectators,
                        ["show_cards"] = false,
                        ["planet"] = "planet_1",
                    });
                    replies.AddRange(room.Answer("in.ready", new JsonObject()).Where(r => (string?)r["type"] is not ("out.ready" or "starthand" or "steptime")));
                }
            }
        }
        else if (type == "in.ping")
        {
            replies.Add(Rc("out.ping", 0));
        }
        foreach (JsonObject reply in replies)
        {
            await socket.SendAsync(reply, stopping);
        }
        // The players see how many watch them.
        foreach (MainSocket player in players)
        {
            await player.SendAsync(new JsonObject { ["type"] = "out.updatespectatorcount", ["count"] = replies.Count > 0 ? (int?)replies[0]["spectator_count"] : 0 }, stopping);
        }
    }

    /// <summary>What each side's moves did, for its quests when the match ends: units deployed, damage dealt to the enemy commander.</summary>
    private readonly Dictionary<(int Side, string Counts), int> _counted = new();

    private void Counted(List<JsonObject> replies)
    {
        foreach (JsonObject message in replies.Where(r => (string?)r["type"] == "listofmessages").SelectMany(r => r["messages"]!.AsArray().OfType<JsonObject>()))
        {
            if ((string?)message["type"] == "deploy" && (int?)message["_to"]?["y"] == Me.Index)
            {
                _counted[(Me.Index, "units")] = _counted.GetValueOrDefault((Me.Index, "units")) + 1;
            }
            else if ((string?)message["type"] == "damage" && (string?)message["target"] == Foe.HeroId)
            {
                _counted[(Me.Index, "hero_damage")] = _counted.GetValueOrDefault((Me.Index, "hero_damage")) + ((int?)message["power"] ?? 0);
            }
        }
    }

    /// <summary>
    /// The match ends (before the results, which tell the money): each player's moves count for its quests; a won game
    /// (not a raid's or a tutorial's battle) for the winner's quests and achievements (and those of its commander's faction's
    /// wins), and may ask it for a rating; a two-player room leaves the games list.
    /// </summary>
    private void Ended(Side loser)
    {
        foreach (Side side in _sides.Where(s => s.Uid != null))
        {
            foreach (KeyValuePair<(int Side, string Counts), int> counted in _counted.Where(c => c.Key.Side == side.Index))
            {
                SocialReplies.Advance(_state, side.Uid!, counted.Key.Counts, counted.Value);
            }
        }
        foreach (Side side in _sides.Where(s => s.Uid != null && s != loser && Mode != "raid" && Mode != "tutorial"))
        {
            SocialReplies.Advance(_state, side.Uid!, "wins", 1);
            SocialReplies.Advance(_state, side.Uid!, "wins_" + (string?)_state.Catalogue.FindHero(side.Hero)?["faction"], 1);
            HomeReplies.Won(_state, side.Uid!);
        }
        if (Paired)
        {
            MatchReplies.RoomsChanged(_state, "deleterooms", this);
        }
    }

    /// <summary>What a spectator of a side sees of a move: the pushes that follow it in that side's view, without its moves.</summary>
    private List<JsonObject> Watched(List<JsonObject> replies, int side)
    {
        int mover = _viewer;
        _viewer = side;
        List<JsonObject> watched = View(replies.Where(r => (string?)r["type"] is { } t && !t.StartsWith("out.") && t is not ("starthand" or "selection" or "heromessage" or "variants")).ToList(), true);
        _viewer = mover;
        return watched;
    }
}
