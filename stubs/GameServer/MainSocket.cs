// Stand-in for the game's server: one WebSocket connection (the main socket at "/"; the game socket "/room" is answered by GameRoom; "/spectate" is accepted and logged).
using System.Net.WebSockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Logging;

namespace GameServer;

/// <summary>
/// Reads JSON text frames, one message each, and answers them. On the main socket nothing but
/// in.authorization is answered until a sid has been accepted; then the "userstate" push follows
/// and the requests in <see cref="LobbyReplies.Table"/> are answered. Other messages are logged
/// and answered with nothing.
/// </summary>
public sealed class MainSocket
{
    /// <summary>How replies are written: compact, non-ASCII text kept as it is.</summary>
    public static readonly JsonSerializerOptions JsonOptions = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    private readonly ServerState _state;
    private readonly ReceivedLog _log;
    private readonly ILogger _logger;
    private readonly WebSocket _socket;
    private readonly string _path;
    private readonly SemaphoreSlim _sendLock = new(1, 1);
    private Account? _account;
    private string _language = "en";

    public MainSocket(ServerState state, ReceivedLog log, ILogger logger, WebSocket socket, string path)
    {
        _state = state;
        _log = log;
        _logger = logger;
        _socket = socket;
        _path = path;
    }

    private bool IsMain => _path == "/";

    public async Task RunAsync(CancellationToken stopping)
    {
        try
        {
            while (_socket.State == WebSocketState.Open && !stopping.IsCancellationRequested)
            {
                string? text = await ReceiveTextAsync(stopping);
                if (text == null)
                {
                    break;
                }
                await HandleAsync(text, stopping);
            }
        }
        catch (Exception e) when (e is WebSocketException or OperationCanceledException)
        {
            // The client went away or the server is stopping.
        }
        finally
        {
            if (_account != null && IsMain)
            {
                _state.SetOnline(_account.Uid, false);
                _state.Sockets.TryRemove(new KeyValuePair<string, MainSocket>(_account.Uid, this));
            }
            await CloseAsync();
        }
    }

    private async Task HandleAsync(string text, CancellationToken stopping)
    {
        JsonObject? message = null;
        try
        {
            message = JsonNode.Parse(text) as JsonObject;
        }
        catch (JsonException)
        {
        }
        string type = LobbyReplies.Text(message?["type"]) ?? "";
        _log.Add(new Received("socket", _path, type, text, new Dictionary<string, string>(), _account?.Uid, DateTimeOffset.UtcNow));
        if (message == null || type.Length == 0)
        {
            _logger.LogWarning("Socket {Path}: a message without a type, answered with nothing: {Text}", _path, text);
            return;
        }
        if (_path == "/room")
        {
            await GameRoom.HandleAsync(_state, this, type, message, stopping);
            return;
        }
        if (_path == "/spectate")
        {
            await GameRoom.SpectateAsync(this, type, message, stopping);
            return;
        }
        if (!IsMain)
        {
            _logger.LogInformation("Socket {Path}: {Type} is not handled by the stand-in, answered with nothing: {Text}", _path, type, text);
            return;
        }
        if (type == "in.authorization")
        {
            await AuthorizeAsync(message, stopping);
            return;
        }
        if (_account == null)
        {
            _logger.LogWarning("Socket {Path}: {Type} before authorization, answered with nothing", _path, type);
            return;
        }
        if (!LobbyReplies.Table.TryGetValue(type, out Func<RequestContext, JsonObject?>? handler))
        {
            _logger.LogInformation("Socket {Path}: unknown message {Type}, answered with nothing: {Text}", _path, type, text);
            return;
        }
        Account account = _account;
        JsonObject? reply = _state.Read(state => handler(new RequestContext(state, account, message, _language)));
        if (reply != null)
        {
            await SendAsync(reply, stopping);
        }
    }

    /// <summary>
    /// in.authorization {sid, version, platform, language} (or the unused {hid, ...}): answers
    /// out.authorization {rc, version, connection_id, first_login, current_season}; on rc 0 pushes
    /// "userstate", then the news and notices the account was not sent yet ("updatenotifications"). An unknown sid gets rc 3 (session expired).
    /// </summary>
    private async Task AuthorizeAsync(JsonObject message, CancellationToken stopping)
    {
        string? sid = LobbyReplies.Text(message["sid"]);
        string? hid = LobbyReplies.Text(message["hid"]);
        Account? account = _state.FindBySid(sid);
        if (account == null && sid == null && !string.IsNullOrEmpty(hid))
        {
            account = _state.FindOrCreate("device", hid, null);
        }
        if (account == null || _state.AuthorizationRc != null)
        {
            await SendAsync(new JsonObject { ["type"] = "out.authorization", ["rc"] = account == null ? 3 : _state.AuthorizationRc }, stopping);
            return;
        }
        _language = LobbyReplies.Text(message["language"]) ?? _language;
        if (_account == null)
        {
            _state.SetOnline(account.Uid, true);
        }
        else if (_account.Uid != account.Uid)
        {
            _state.SetOnline(_account.Uid, false);
            _state.SetOnline(account.Uid, true);
        }
        _account = account;
        _state.Sockets[account.Uid] = this;
        JsonObject reply = _state.Read(state =>
        {
            var answer = new JsonObject
            {
                ["type"] = "out.authorization",
                ["rc"] = 0,
                ["version"] = state.Catalogue.Version,
                ["connection_id"] = state.NewConnectionId(),
                ["first_login"] = account.FirstLogin,
                ["current_season"] = state.Season,
            };
            account.FirstLogin = false;
            return answer;
        });
        await SendAsync(reply, stopping);
        await SendAsync(_state.Read(state => LobbyReplies.UserState(state, account)), stopping);
        JsonObject? notices = _state.Read(state => HomeReplies.NewNotices(state, account));
        if (notices != null)
        {
            await SendAsync(notices, stopping);
        }
    }

    /// <summary>Sends one message as a text frame; sends on one socket never overlap.</summary>
    public async Task SendAsync(JsonObject message, CancellationToken stopping)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(message.ToJsonString(JsonOptions));
        await _sendLock.WaitAsync(stopping);
        try
        {
            if (_socket.State == WebSocketState.Open)
            {
                await _socket.SendAsync(bytes, WebSocketMessageType.Text, true, stopping);
            }
        }
        finally
        {
            _sendLock.Release();
        }
    }

    private async Task<string?> ReceiveTextAsync(CancellationToken stopping)
    {
        var buffer = new byte[16 * 1024];
        using var message = new MemoryStream();
        while (true)
        {
            WebSocketReceiveResult result = await _socket.ReceiveAsync(buffer, stopping);
            if (result.MessageType == WebSocketMessageType.Close)
            {
                return null;
            }
            message.Write(buffer, 0, result.Count);
            if (result.EndOfMessage)
            {
                return Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
            }
        }
    }

    /// <summary>Closes the connection from the server's side (a dropped link, as the client sees it).</summary>
    public Task DropAsync()
    {
        return CloseAsync();
    }

    private async Task CloseAsync()
    {
        try
        {
            if (_socket.State is WebSocketState.Open or WebSocketState.CloseReceived)
            {
                using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(2));
                await _socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "bye", timeout.Token);
            }
        }
        catch (Exception e) when (e is WebSocketException or OperationCanceledException)
        {
        }
    }
}
