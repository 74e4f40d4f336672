// Stand-in for the game's server: a room of the game socket that two players share (a matchmaking pair, a duel), waiting for its second player.
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>
/// A room made by a search or a duel challenge waits for its second player (see <see cref="MatchReplies"/>):
/// until then in.ready is answered with out.ready only (the client shows the search); when the second player
/// comes the match starts for those that are ready. The match itself is the bot room's: the second player
/// takes the bot's side.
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

    /// <summary>The rooms open now (waiting or in a match).</summary>
    public static IEnumerable<GameRoom> Open => Rooms.Values.Where(r => !r.Closed && !r.Finished);

    private bool Admits(string? userId)
    {
        return userId != null && (userId == UserId || userId == SecondUserId);
    }

    private List<JsonObject> Wait(MainSocket socket)
    {
        _waiting.Add(socket);
        return new List<JsonObject> { Rc("out.ready", 0) };
    }

    /// <summary>The second player comes: the match starts for the sockets that are ready.</summary>
    public void Meet(string userId)
    {
        var sends = new List<(MainSocket Socket, List<JsonObject> Replies)>();
        lock (_sync)
        {
            SecondUserId = userId;
            Waiting = false;
            foreach (MainSocket socket in _waiting)
            {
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
    }

    /// <summary>The search or the challenge ended before the match: the room is gone.</summary>
    public void Close()
    {
        Closed = true;
        Rooms.TryRemove(RoomId, out _);
    }
}
