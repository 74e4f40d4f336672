// Stand-in for the game's server: the main socket's matchmaking (casual and ranked queues), duels between friends, lobby rooms and spectators.
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>
/// in.play {signature, mode, collection}: out.play {rc, signature}, then the "battle" push {user_id, room_id}
/// of a room of the game socket (see <see cref="GameRoom.CreateWaiting"/>): the first search of a mode makes a
/// room that waits in the queue, the next search of that mode by another account joins it and the match
/// starts. rc 404: no such deck; rc 4: too few cards; rc 1: a mode the account has not unlocked.
/// in.stopsearchinggame: leaves the queue (the waiting room closes). in.requestbattle {uid, collection}: a
/// duel room waiting for the friend, out.requestbattle {rc, room_id, user_id, signature} and the
/// "calltobattle" push {user, room_id} to the friend (rc 1: the friend is not online). in.preparelobbyroom
/// {room_id, collection}: joins a waiting room, out.preparelobbyroom {rc, room_id, user_id}.
/// in.refusebattle {uid}: the invited player declines (or the challenger, with no uid, cancels); the other
/// gets "cancelbattle" {loser}. in.getrooms lists the open rooms (a two-player room's start and end are pushed as addrooms and deleterooms);
/// in.getspectatorkey gives a key to watch one.
/// </summary>
public static class MatchReplies
{
    private sealed class Queues
    {
        /// <summary>The room that waits in each mode's queue.</summary>
        public readonly Dictionary<string, GameRoom> Searching = new();

        /// <summary>Duel rooms by the challenger's uid, with the invited friend's uid.</summary>
        public readonly Dictionary<string, (GameRoom Room, string Friend)> Duels = new();
    }

    private static readonly ConditionalWeakTable<ServerState, Queues> States = new();

    public static void Register(IDictionary<string, Func<RequestContext, JsonObject?>> table)
    {
        table["in.play"] = Play;
        table["in.stopsearchinggame"] = StopSearching;
        table["in.requestbattle"] = RequestBattle;
        table["in.preparelobbyroom"] = PrepareLobbyRoom;
        table["in.refusebattle"] = RefuseBattle;
        table["in.getrooms"] = Rooms;
        table["in.getspectatorkey"] = SpectatorKey;
    }

    private static Queues Of(ServerState state) => States.GetValue(state, _ => new Queues());

    /// <summary>The deck of the request's collection (the first deck when it names none), or the reply code that refuses it (404 none, 4 too few cards).</summary>
    private static (DeckState? Deck, int Rc) DeckOf(RequestContext context)
    {
        string? collection = LobbyReplies.Text(context.Request["collection"]);
        DeckState? deck = collection != null
            ? context.Account.Decks.FirstOrDefault(d => d.Uid == collection)
            : context.Account.Decks.FirstOrDefault();
        if (deck == null)
        {
            return (null, 404);
        }
        int minimum = (int?)context.Catalogue.Config["min_card_collection"] ?? 0;
        return deck.Cards.Count < minimum ? (null, 4) : (deck, 0);
    }

    private static JsonObject Battle(GameRoom room, string userId)
    {
        return new JsonObject { ["type"] = "battle", ["user_id"] = userId, ["room_id"] = room.RoomId };
    }

    private static JsonObject? Play(RequestContext context)
    {
        Account account = context.Account;
        string mode = LobbyReplies.Text(context.Request["mode"]) ?? "casual";
        string? signature = LobbyReplies.Text(context.Request["signature"]);
        (DeckState? deck, int rc) = DeckOf(context);
        if (deck != null && mode != "casual" && !account.Modes.Contains(mode))
        {
            rc = 1;
        }
        var reply = new JsonObject { ["type"] = "out.play", ["rc"] = rc, ["signature"] = signature };
        if (deck == null || rc != 0)
        {
            return reply;
        }
        Queues queues = Of(context.State);
        LeaveQueue(queues, account.Uid);
        GameRoom room;
        if (queues.Searching.TryGetValue(mode, out GameRoom? waiting) && !waiting.Closed && !context.State.IsOnline(waiting.UserId))
        {
            // Its player left the game while searching: the room leaves the queue.
            LeaveQueue(queues, waiting.UserId);
            context.State.FindByUid(waiting.UserId)!.OpenedRoom = null;
        }
        if (waiting != null && !waiting.Closed)
        {
            queues.Searching.Remove(mode);
            room = waiting;
            room.Meet(account, deck);
        }
        else
        {
            room = GameRoom.CreateWaiting(context.State, account, deck, mode);
            queues.Searching[mode] = room;
        }
        account.OpenedRoom = (room.RoomId, account.Uid);
        // The search's reply comes before the room it found.
        context.State.Push(account.Uid, reply);
        return Battle(room, account.Uid);
    }

    /// <summary>Closes the account's room waiting in a queue; true when there was one.</summary>
    private static bool LeaveQueue(Queues queues, string uid)
    {
        foreach (KeyValuePair<string, GameRoom> entry in queues.Searching.Where(e => e.Value.UserId == uid).ToList())
        {
            entry.Value.Close();
            queues.Searching.Remove(entry.Key);
            return true;
        }
        return false;
    }

    private static JsonObject StopSearching(RequestContext context)
    {
        Account account = context.Account;
        if (LeaveQueue(Of(context.State), account.Uid))
        {
            account.OpenedRoom = null;
        }
        return new JsonObject { ["type"] = "out.stopsearchinggame", ["rc"] = 0 };
    }

    private static JsonObject RequestBattle(RequestContext context)
    {
        Account account = context.Account;
        string? friendUid = LobbyReplies.Text(context.Request["uid"]);
        var reply = new JsonObject { ["type"] = "out.requestbattle", ["signature"] = LobbyReplies.Text(context.Request["signature"]) };
        (DeckState? deck, int rc) = DeckOf(context);
        Account? friend = friendUid == null ? null : context.State.FindByUid(friendUid);
        if (deck != null && (friend == null || friend.Uid == account.Uid || !context.State.IsOnline(friend.Uid)))
        {
            rc = 1;
        }
        else if (deck != null && friend!.Banned.Contains(account.Uid))
        {
            rc = 13;
        }
        reply["rc"] = rc;
        if (rc != 0)
        {
            return reply;
        }
        Queues queues = Of(context.State);
        CancelDuel(context.State, queues, account);
        GameRoom room = GameRoom.CreateWaiting(context.State, account, deck!, "lobby");
        queues.Duels[account.Uid] = (room, friend!.Uid);
        reply["room_id"] = room.RoomId;
        reply["user_id"] = account.Uid;
        context.State.Push(friend.Uid, new JsonObject
        {
            ["type"] = "calltobattle",
            ["user"] = LobbyReplies.User(context.State, account),
            ["room_id"] = room.RoomId,
        });
        return reply;
    }

    private static JsonObject PrepareLobbyRoom(RequestContext context)
    {
        Account account = context.Account;
        string? roomId = LobbyReplies.Text(context.Request["room_id"]);
        var reply = new JsonObject { ["type"] = "out.preparelobbyroom", ["room_id"] = roomId };
        Queues queues = Of(context.State);
        GameRoom? room = roomId == null ? null : GameRoom.Find(roomId);
        (DeckState? deck, int rc) = DeckOf(context);
        if (room == null || !room.Waiting || room.UserId == account.Uid)
        {
            rc = 2;
        }
        reply["rc"] = rc;
        if (rc != 0)
        {
            return reply;
        }
        foreach (KeyValuePair<string, (GameRoom Room, string Friend)> duel in queues.Duels.Where(d => d.Value.Room == room).ToList())
        {
            queues.Duels.Remove(duel.Key);
        }
        foreach (KeyValuePair<string, GameRoom> entry in queues.Searching.Where(e => e.Value == room).ToList())
        {
            queues.Searching.Remove(entry.Key);
        }
        room!.Meet(account, deck!);
        account.OpenedRoom = (room.RoomId, account.Uid);
        reply["user_id"] = account.Uid;
        return reply;
    }

    private static JsonObject RefuseBattle(RequestContext context)
    {
        Account account = context.Account;
        string? challenger = LobbyReplies.Text(context.Request["uid"]);
        Queues queues = Of(context.State);
        if (challenger == null)
        {
            CancelDuel(context.State, queues, account);
        }
        else if (queues.Duels.TryGetValue(challenger, out (GameRoom Room, string Friend) duel) && duel.Friend == account.Uid)
        {
            queues.Duels.Remove(challenger);
            duel.Room.Close();
            context.State.Push(challenger, new JsonObject { ["type"] = "cancelbattle", ["loser"] = LobbyReplies.User(context.State, account) });
        }
        return new JsonObject { ["type"] = "out.refusebattle", ["rc"] = 0 };
    }

    /// <summary>The challenger withdraws the challenge: the friend is told.</summary>
    private static void CancelDuel(ServerState state, Queues queues, Account account)
    {
        if (queues.Duels.Remove(account.Uid, out (GameRoom Room, string Friend) duel))
        {
            duel.Room.Close();
            state.Push(duel.Friend, new JsonObject { ["type"] = "cancelbattle", ["loser"] = LobbyReplies.User(state, account) });
        }
    }
    /// <summary>in.getrooms: out.getrooms {rooms: [{room_id, users: [{uid, name}]}]}, the rooms open now with their players.</summary>
    private static JsonObject Rooms(RequestContext context)
    {
        var rooms = new JsonArray();
        foreach (GameRoom room in GameRoom.OpenIn(context.State))
        {
            rooms.Add(RoomJson(context.State, room));
        }
        return new JsonObject { ["type"] = "out.getrooms", ["rooms"] = rooms };
    }

    private static JsonObject RoomJson(ServerState state, GameRoom room)
    {
        var users = new JsonArray();
        foreach (string? uid in new[] { room.UserId, room.SecondUserId })
        {
            Account? player = uid == null ? null : state.FindByUid(uid);
            if (player != null)
            {
                users.Add(new JsonObject { ["type"] = "userinfo", ["uid"] = player.Uid, ["name"] = player.Name });
            }
        }
        return new JsonObject { ["type"] = "lobbyroom", ["room_id"] = room.RoomId, ["users"] = users };
    }

    /// <summary>A two-player room started ("addrooms") or ended ("deleterooms"): every player online is told, for its rooms list.</summary>
    public static void RoomsChanged(ServerState state, string type, GameRoom room)
    {
        JsonObject rooms = new JsonObject { ["type"] = type, ["rooms"] = new JsonArray(RoomJson(state, room)) };
        foreach (string uid in state.OnlineUids)
        {
            state.Push(uid, (JsonObject)rooms.DeepClone());
        }
    }

    /// <summary>
    /// in.getspectatorkey {room_id, user_id}: out.getspectatorkey {rc, room_id, user_id, access_key}, a key to
    /// watch a running match from that player's side; rc 1 when the room is not running or the player not in it.
    /// </summary>
    private static JsonObject SpectatorKey(RequestContext context)
    {
        string? roomId = LobbyReplies.Text(context.Request["room_id"]);
        string? userId = LobbyReplies.Text(context.Request["user_id"]);
        GameRoom? room = roomId == null ? null : GameRoom.Find(roomId);
        var reply = new JsonObject { ["type"] = "out.getspectatorkey", ["room_id"] = roomId, ["user_id"] = userId };
        if (room == null || room.Waiting || room.Closed || room.Finished || (userId != room.UserId && userId != room.SecondUserId))
        {
            reply["rc"] = 1;
            return reply;
        }
        reply["rc"] = 0;
        reply["access_key"] = room.SpectatorKey;
        return reply;
    }
}
