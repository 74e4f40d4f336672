// Stand-in for the game's server: starts and stops one instance (HTTP and WebSockets on 127.0.0.1) and exposes its state and what it received.
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer;

/// <summary>
/// A running server. <c>using var server = GameServerHost.Start(0, locked: false);</c> starts one
/// on a free loopback port; <see cref="Address"/> is its origin (e.g. http://127.0.0.1:41234/),
/// the value for the client's GAME_SERVER setting. <see cref="State"/> holds the accounts (a test
/// may change them), <see cref="Received"/> what came in. Dispose stops it.
/// </summary>
public sealed class GameServerHost : IDisposable, IAsyncDisposable
{
    private readonly WebApplication _app;

    private GameServerHost(WebApplication app, ServerState state, ReceivedLog received, Uri address)
    {
        _app = app;
        State = state;
        Received = received;
        Address = address;
    }

    /// <summary>The origin the server listens on, ending with "/".</summary>
    public Uri Address { get; }

    public int Port => Address.Port;

    /// <summary>The address of the main socket (ws://127.0.0.1:port/).</summary>
    public Uri SocketAddress => new("ws://" + Address.Authority + "/");

    public ServerState State { get; }

    public ReceivedLog Received { get; }

    public Catalogue Catalogue => State.Catalogue;

    /// <summary>Starts a server on 127.0.0.1 (port 0 picks a free one); returns once it listens.</summary>
    public static GameServerHost Start(int port, bool locked, LogLevel logLevel = LogLevel.Information)
    {
        return StartAsync(port, locked, logLevel).GetAwaiter().GetResult();
    }

    public static async Task<GameServerHost> StartAsync(int port, bool locked, LogLevel logLevel = LogLevel.Information)
    {
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
        {
            ApplicationName = typeof(GameServerHost).Assembly.GetName().Name,
            ContentRootPath = AppContext.BaseDirectory,
            EnvironmentName = Environments.Production,
        });
        builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, port));
        builder.Services.Configure<HostOptions>(options => options.ShutdownTimeout = TimeSpan.FromSeconds(3));
        builder.Logging.ClearProviders();
        builder.Logging.AddSimpleConsole(options => options.SingleLine = true);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Logging.AddFilter("GameServer", logLevel);

        WebApplication app = builder.Build();
        var state = new ServerState(Catalogue.LoadEmbedded(), locked);
        var received = new ReceivedLog();
        ILogger logger = app.Services.GetRequiredService<ILoggerFactory>().CreateLogger("GameServer");
        CancellationToken stopping = app.Lifetime.ApplicationStopping;

        app.UseWebSockets();
        app.Use(async (context, next) =>
        {
            string path = context.Request.Path.Value ?? "/";
            if (context.WebSockets.IsWebSocketRequest)
            {
                if (path is "/" or "/room" or "/spectate")
                {
                    // UniWeb asks for sub-protocols ("chat, superchat"); the first one asked is taken.
                    string? protocol = context.WebSockets.WebSocketRequestedProtocols.FirstOrDefault();
                    using System.Net.WebSockets.WebSocket socket = await context.WebSockets.AcceptWebSocketAsync(protocol);
                    using var both = CancellationTokenSource.CreateLinkedTokenSource(stopping, context.RequestAborted);
                    await new MainSocket(state, received, logger, socket, path).RunAsync(both.Token);
                    return;
                }
                context.Response.StatusCode = StatusCodes.Status404NotFound;
                return;
            }
            Dictionary<string, string> fields = await HttpEndpoints.FieldsAsync(context.Request);
            string? uid = state.FindBySid(HttpEndpoints.Sid(context.Request, fields))?.Uid;
            received.Add(new Received("http", path, context.Request.Method, fields.GetValueOrDefault("event", ""), fields, uid, DateTimeOffset.UtcNow));
            await next(context);
        });
        HttpEndpoints.Map(app, state, logger);

        await app.StartAsync();
        string bound = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        var address = new Uri(new Uri(bound).GetLeftPart(UriPartial.Authority) + "/");
        logger.LogInformation("Game server stand-in listening on {Address}{Locked}", address, locked ? " (locked)" : "");
        return new GameServerHost(app, state, received, address);
    }

    /// <summary>Runs until the process is asked to stop (Ctrl+C).</summary>
    public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

    public void Dispose()
    {
        DisposeAsync().AsTask().GetAwaiter().GetResult();
    }

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
    }
}
