// Stand-in for UniWeb's HTTP.WebSocket: a real WebSocket client over System.Net.WebSockets.ClientWebSocket whose events are raised on the main loop.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
    /// <summary>
    /// Connect starts a connect attempt in the background; Wait() is a coroutine that lasts until the
    /// attempt ends, after which <see cref="connected"/> or <see cref="exception"/> tells how it went.
    /// A background loop receives text messages and queues them with the connect and disconnect
    /// notices; the <see cref="Dispatcher"/> coroutine raises the events in that order on the main loop.
    /// OnDisconnect is raised once for a connection that was open, when it closes from either side;
    /// a failed connect attempt raises nothing. <see cref="connected"/> turns true when the attempt
    /// succeeds and false on the main loop when OnDisconnect is raised (sends in between are dropped).
    /// A socket is used for one connection: Connect again only before it connected or after OnDisconnect,
    /// with a new Dispatcher, since the Dispatcher ends once the socket is closed.
    /// URLs go through <see cref="EngineLoop.RewriteUrl"/> (the GAME_SERVER setting), then http maps
    /// to ws and https to wss.
    /// </summary>
    public class WebSocket
    {
        /// <summary>WebSocket close status codes (RFC 6455).</summary>
        public enum CloseEventCode
        {
            CloseEventCodeNormalClosure = 1000
        }

        private enum EventKind
        {
            Connect,
            Text,
            Disconnect
        }

        private struct QueuedEvent
        {
            public EventKind Kind;
            public string Text;
        }

        private const int ReceiveBufferSize = 16 * 1024;
        private static readonly TimeSpan CloseHandshakeTimeout = TimeSpan.FromSeconds(5);

        private readonly ConcurrentQueue<QueuedEvent> _events = new ConcurrentQueue<QueuedEvent>();
        private readonly object _sendLock = new object();
        private ClientWebSocket _client;
        private CancellationTokenSource _cancellation;
        private Task _sendChain = Task.CompletedTask;
        private volatile bool _connecting;
        private volatile bool _connected;
        private volatile bool _closed;
        private volatile bool _receiving;
        private volatile Exception _exception;
        private volatile string _error;

        // Messages sent and not yet answered: while any are, the frame loop counts the network as busy
        // (so simulated time does not run ahead of the server), for at most ReplyWaitMs without an answer.
        private const int ReplyWaitMs = 2000;
        private readonly object _awaitLock = new object();
        private int _awaitingReplies;
        private bool _holdsRequest;
        private long _lastActivity;

        /// <summary>Raised on the main loop when a connect attempt succeeded.</summary>
        public event Action OnConnect;

        /// <summary>Raised on the main loop once when an open connection has closed.</summary>
        public event Action OnDisconnect;

        /// <summary>Raised on the main loop for each text message received, in order.</summary>
        public event Action<string> OnTextMessageRecv;

        /// <summary>True while the connection is open (as seen from the main loop).</summary>
        public bool connected
        {
            get { return _connected; }
        }

        /// <summary>Why the last connect attempt failed or the connection broke; null otherwise.</summary>
        public Exception exception
        {
            get { return _exception; }
        }

        /// <summary>Text of the last failure or of the close reason the server sent; null if none.</summary>
        public string Error
        {
            get { return _error; }
        }

        /// <summary>Starts connecting to the URL in the background; does nothing while connected or connecting.</summary>
        public void Connect(string url)
        {
            if (_connecting || _connected)
            {
                return;
            }

            _exception = null;
            _error = null;
            _closed = false;

            Uri uri;
            try
            {
                uri = ToWebSocketUri(EngineLoop.RewriteUrl(url));
            }
            catch (Exception ex)
            {
                _exception = ex;
                _error = ex.Message;
                return;
            }

            ClientWebSocket client = new ClientWebSocket();
            CancellationTokenSource cancellation = new CancellationTokenSource();
            _client = client;
            _cancellation = cancellation;
            _sendChain = Task.CompletedTask;
            _connecting = true;
            EngineLoop.BeginRequest();
            Task.Run(() => RunAsync(client, uri, cancellation));
        }

        /// <summary>A coroutine that keeps waiting (one frame at a time) until the connect attempt ends.</summary>
        public IEnumerator Wait()
        {
            while (_connecting)
            {
                yield return null;
            }
        }

        /// <summary>
        /// The coroutine that raises the queued events on the main loop, checking every frame.
        /// It ends once the socket is closed and everything queued has been raised.
        /// </summary>
        public IEnumerator Dispatcher()
        {
            while (true)
            {
                QueuedEvent queued;
                while (_events.TryDequeue(out queued))
                {
                    Raise(queued);
                }

                if (_closed && !_connecting && !_receiving && _events.IsEmpty)
                {
                    yield break;
                }

                yield return null;
            }
        }

        /// <summary>Sends a text message (UTF-8); messages are sent in the order given. Ignored when not connected.</summary>
        public void Send(string text)
        {
            if (!_connected || text == null)
            {
                return;
            }

            ClientWebSocket client = _client;
            CancellationToken token = _cancellation.Token;
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            AwaitReply();
            lock (_sendLock)
            {
                _sendChain = _sendChain.ContinueWith(
                    previous => SendAsync(client, bytes, token),
                    CancellationToken.None,
                    TaskContinuationOptions.None,
                    TaskScheduler.Default).Unwrap();
            }
        }

        /// <summary>
        /// Starts closing the connection with the given code and reason (or cancels a pending connect);
        /// OnDisconnect follows on the main loop once the connection is closed.
        /// </summary>
        public void Close(CloseEventCode code, string reason)
        {
            _closed = true;

            ClientWebSocket client = _client;
            CancellationTokenSource cancellation = _cancellation;
            if (client == null)
            {
                return;
            }

            if (client.State != WebSocketState.Open)
            {
                cancellation.Cancel();
                return;
            }

            Task sendChain;
            lock (_sendLock)
            {
                sendChain = _sendChain;
            }
            Task.Run(() => CloseAsync(client, cancellation, sendChain, (WebSocketCloseStatus)(int)code, reason ?? string.Empty));
        }

        /// <summary>Closes the connection normally.</summary>
        public void Disconnect()
        {
            Close(CloseEventCode.CloseEventCodeNormalClosure, string.Empty);
        }

        private void Raise(QueuedEvent queued)
        {
            try
            {
                switch (queued.Kind)
                {
                    case EventKind.Connect:
                        if (OnConnect != null)
                        {
                            OnConnect();
                        }
                        break;
                    case EventKind.Text:
                        if (OnTextMessageRecv != null)
                        {
                            OnTextMessageRecv(queued.Text);
                        }
                        break;
                    case EventKind.Disconnect:
                        _connected = false;
                        _closed = true;
                        if (OnDisconnect != null)
                        {
                            OnDisconnect();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logged like an exception in a coroutine; the remaining events are still raised.
                Debug.LogException(ex);
            }
        }

        private async Task RunAsync(ClientWebSocket client, Uri uri, CancellationTokenSource cancellation)
        {
            bool opened = false;
            try
            {
                await client.ConnectAsync(uri, cancellation.Token).ConfigureAwait(false);
                opened = true;
            }
            catch (Exception ex)
            {
                _exception = ex;
                _error = ex.Message;
                client.Dispose();
            }

            if (opened)
            {
                _receiving = true;
                _connected = true;
                _events.Enqueue(new QueuedEvent { Kind = EventKind.Connect });
            }
            _connecting = false;
            EngineLoop.EndRequest();

            if (opened)
            {
                if (_closed)
                {
                    // Close was called while the attempt was finishing.
                    Task closing = CloseAsync(client, cancellation, Task.CompletedTask, WebSocketCloseStatus.NormalClosure, string.Empty);
                }
                await ReceiveAsync(client, cancellation).ConfigureAwait(false);
            }
        }

        private async Task ReceiveAsync(ClientWebSocket client, CancellationTokenSource cancellation)
        {
            byte[] buffer = new byte[ReceiveBufferSize];
            MemoryStream message = new MemoryStream();
            try
            {
                while (client.State == WebSocketState.Open || client.State == WebSocketState.CloseSent)
                {
                    WebSocketReceiveResult result = await client.ReceiveAsync(new ArraySegment<byte>(buffer), cancellation.Token).ConfigureAwait(false);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        if (!string.IsNullOrEmpty(result.CloseStatusDescription))
                        {
                            _error = result.CloseStatusDescription;
                        }
                        if (client.State == WebSocketState.CloseReceived)
                        {
                            await client.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).ConfigureAwait(false);
                        }
                        break;
                    }

                    message.Write(buffer, 0, result.Count);
                    if (result.EndOfMessage)
                    {
                        if (result.MessageType == WebSocketMessageType.Text)
                        {
                            string text = Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
                            _events.Enqueue(new QueuedEvent { Kind = EventKind.Text, Text = text });
                            ReplyReceived(false);
                        }
                        message.SetLength(0);
                    }
                }
            }
            catch (Exception ex)
            {
                if (!_closed)
                {
                    _exception = ex;
                    _error = ex.Message;
                }
            }
            finally
            {
                client.Dispose();
                ReplyReceived(true);
                _events.Enqueue(new QueuedEvent { Kind = EventKind.Disconnect });
                _receiving = false;
            }
        }

        private void AwaitReply()
        {
            lock (_awaitLock)
            {
                _awaitingReplies++;
                _lastActivity = Environment.TickCount64;
                if (_holdsRequest)
                {
                    return;
                }
                _holdsRequest = true;
            }
            EngineLoop.BeginRequest();
            Task.Run(async () =>
            {
                while (true)
                {
                    await Task.Delay(100).ConfigureAwait(false);
                    lock (_awaitLock)
                    {
                        if (!_holdsRequest)
                        {
                            return;
                        }
                        if (Environment.TickCount64 - _lastActivity > ReplyWaitMs)
                        {
                            _awaitingReplies = 0;
                            _holdsRequest = false;
                            break;
                        }
                    }
                }
                EngineLoop.EndRequest();
            });
        }

        private void ReplyReceived(bool closed)
        {
            lock (_awaitLock)
            {
                _lastActivity = Environment.TickCount64;
                if (_awaitingReplies > 0)
                {
                    _awaitingReplies--;
                }
                if (!_holdsRequest || (_awaitingReplies > 0 && !closed))
                {
                    return;
                }
                _awaitingReplies = 0;
                _holdsRequest = false;
            }
            EngineLoop.EndRequest();
        }

        private static async Task SendAsync(ClientWebSocket client, byte[] bytes, CancellationToken token)
        {
            try
            {
                await client.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, token).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // The connection is going away; the receive loop reports the disconnect.
            }
        }

        private static async Task CloseAsync(ClientWebSocket client, CancellationTokenSource cancellation, Task sendChain, WebSocketCloseStatus status, string reason)
        {
            try
            {
                await sendChain.ConfigureAwait(false);
                await client.CloseOutputAsync(status, reason, cancellation.Token).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Already closed or broken: the receive loop ends either way.
            }

            // The receive loop ends when the server answers the close; stop waiting after a while.
            cancellation.CancelAfter(CloseHandshakeTimeout);
        }

        private static Uri ToWebSocketUri(string url)
        {
            UriBuilder builder = new UriBuilder(url);
            if (string.Equals(builder.Scheme, "http", StringComparison.OrdinalIgnoreCase))
            {
                builder.Scheme = "ws";
            }
            else if (string.Equals(builder.Scheme, "https", StringComparison.OrdinalIgnoreCase))
            {
                builder.Scheme = "wss";
            }
            return builder.Uri;
        }
    }
}
