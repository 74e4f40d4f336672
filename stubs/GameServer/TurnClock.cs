// Stand-in for the game's server: the turn clock of a game room, which passes the turn of a side whose turn time ran out.
using System.Text.Json.Nodes;

namespace GameServer;

public sealed partial class GameRoom
{
    /// <summary>The turn that begins now passes, as on in.nextstep, when it is still the turn after the turn time.</summary>
    private void StartClock()
    {
        int step = _step;
        _ = Task.Delay(TimeSpan.FromSeconds(TurnTime)).ContinueWith(_ => TimeOut(step));
    }

    /// <summary>Each side's client (and each spectator) gets the pushes of the turn's change in its own view.</summary>
    private void TimeOut(int step)
    {
        var sends = new List<(MainSocket Socket, List<JsonObject> Messages)>();
        lock (_sync)
        {
            if (_finished || Closed || _step != step)
            {
                return;
            }
            int mover = _current;
            _viewer = mover;
            List<JsonObject> pushes = Scripted("in.nextstep", Answer("in.nextstep", new JsonObject())).Where(r => !((string)r["type"]!).StartsWith("out.")).ToList();
            sends.AddRange(_watching.Select(w => (w.Socket, Watched(pushes, w.Side))));
            foreach (int side in new[] { mover, 1 - mover }.Where(s => _sockets[s] != null))
            {
                _viewer = side;
                sends.Add((_sockets[side]!, View(pushes, side != mover)));
            }
            _viewer = mover;
        }
        foreach ((MainSocket socket, List<JsonObject> messages) in sends)
        {
            foreach (JsonObject message in messages)
            {
                socket.SendAsync(message, CancellationToken.None).GetAwaiter().GetResult();
            }
        }
    }
}
