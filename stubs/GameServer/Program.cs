// Stand-in for the game's server: the command line (dotnet run --project stubs/GameServer -- [--port N] [--locked] [--tutorials] [--season N]).
using GameServer;

int port = 5080;
bool locked = false;
bool tutorials = false;
int? season = null;
for (int i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--port" when i + 1 < args.Length && int.TryParse(args[i + 1], out int value) && value is >= 0 and <= 65535:
            port = value;
            i++;
            break;
        case "--locked":
            locked = true;
            break;
        case "--tutorials":
            tutorials = true;
            break;
        case "--season" when i + 1 < args.Length && int.TryParse(args[i + 1], out int number):
            season = number;
            i++;
            break;
        default:
            Console.Error.WriteLine("usage: GameServer [--port N] [--locked] [--tutorials] [--season N]   (listens on 127.0.0.1, port 5080 by default)");
            return 2;
    }
}

await using GameServerHost server = await GameServerHost.StartAsync(port, locked);
server.State.TutorialsPending = tutorials;
server.State.Season = season ?? server.State.Season;
Console.WriteLine("Game server stand-in on " + server.Address + " (main socket " + server.SocketAddress + ")" + (locked ? ", locked" : ""));
await server.WaitForShutdownAsync();
return 0;
