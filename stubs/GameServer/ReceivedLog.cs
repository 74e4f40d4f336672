// Stand-in for the game's server: the record of what it received (HTTP requests and socket messages), for tests to read.
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>
/// One thing the server received. For HTTP, <see cref="Channel"/> is "http", <see cref="Path"/>
/// the request path, <see cref="Type"/> the method, <see cref="Fields"/> the form or query
/// fields and <see cref="Text"/> the "event" field (register/mailservices, sendcrash) or "".
/// For a socket, <see cref="Channel"/> is "socket", <see cref="Path"/> the socket path
/// ("/", "/room", "/spectate"), <see cref="Type"/> the message type and <see cref="Text"/> the
/// frame. <see cref="AccountUid"/> is the signed-in account, when known.
/// </summary>
public sealed record Received(
    string Channel,
    string Path,
    string Type,
    string Text,
    IReadOnlyDictionary<string, string> Fields,
    string? AccountUid,
    DateTimeOffset Time)
{
    /// <summary>The socket frame parsed as JSON (null for HTTP or text that is not a JSON object).</summary>
    public JsonObject? Json
    {
        get
        {
            try
            {
                return JsonNode.Parse(Text) as JsonObject;
            }
            catch (System.Text.Json.JsonException)
            {
                return null;
            }
        }
    }
}

/// <summary>A thread-safe, append-only list of what one server instance received.</summary>
public sealed class ReceivedLog
{
    private readonly object _sync = new();
    private readonly List<Received> _items = new();

    /// <summary>A copy of everything received so far, in order.</summary>
    public IReadOnlyList<Received> All
    {
        get { lock (_sync) { return _items.ToList(); } }
    }

    /// <summary>Socket messages of one type, in order.</summary>
    public IReadOnlyList<Received> Messages(string type)
    {
        lock (_sync)
        {
            return _items.Where(r => r.Channel == "socket" && r.Type == type).ToList();
        }
    }

    /// <summary>HTTP requests to one path (e.g. "/authorize/anonymous"), in order.</summary>
    public IReadOnlyList<Received> Requests(string path)
    {
        lock (_sync)
        {
            return _items.Where(r => r.Channel == "http" && r.Path == path).ToList();
        }
    }

    public void Clear()
    {
        lock (_sync)
        {
            _items.Clear();
        }
    }

    internal void Add(Received item)
    {
        lock (_sync)
        {
            _items.Add(item);
        }
    }
}
