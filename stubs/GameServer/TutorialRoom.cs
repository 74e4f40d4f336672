// Stand-in for the game's server: the tutorial battles (in.playtutorial), bot rooms that send a tutorial's scripted steps (Data/tutorials.json).
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>
/// A tutorial battle is a bot room (see <see cref="GameRoom"/>) with the tutorial's decks and the bot hero's
/// health from Data/tutorials.json, and a script: its steps, in order, each sent once after the reply to the
/// move it waits for ("on": ready, changemycardsandstart, putcard, makeaction, nextstep), when that move
/// succeeded. A step's messages are the client's tutorial messages (init_scenario, scenario_message, ui_enable,
/// highlight_arrow, ...), sent as they stand.
/// </summary>
public sealed partial class GameRoom
{
    private static readonly Lazy<JsonObject> Scripts = new(LoadScripts);

    private JsonArray? _script;
    private int _scriptStep;

    /// <summary>The tutorials that have a scripted battle.</summary>
    public static bool HasTutorial(string? id) => id != null && Scripts.Value[id] is JsonObject;

    public static GameRoom CreateTutorial(ServerState state, Account account, string tutorialId)
    {
        JsonObject script = Scripts.Value[tutorialId]!.AsObject();
        JsonObject player = script["player"]!.AsObject();
        JsonObject bot = script["bot"]!.AsObject();
        var deck = new DeckState { Uid = tutorialId, Hero = (string)player["hero"]! };
        deck.Cards.AddRange(player["cards"]!.AsArray().Select(c => (string)c!));
        GameRoom room = Create(state, account, deck, (string?)bot["faction"]);
        room.Mode = "tutorial";
        room.Bot.Health = (int?)bot["health"] ?? HeroHealth;
        room._script = script["steps"]!.AsArray();
        return room;
    }

    /// <summary>The replies to a move, then the script's next step when it waits for that move and the move succeeded.</summary>
    private List<JsonObject> Scripted(string type, List<JsonObject> replies)
    {
        if (_script == null || _scriptStep >= _script.Count || !type.StartsWith("in."))
        {
            return replies;
        }
        JsonObject step = _script[_scriptStep]!.AsObject();
        JsonObject? reply = replies.FirstOrDefault(r => (string?)r["type"] == "out." + type[3..]);
        if ((string?)step["on"] != type[3..] || reply == null || ((int?)reply["rc"] ?? 0) != 0)
        {
            return replies;
        }
        _scriptStep++;
        int result = replies.FindIndex(r => (string?)r["type"] == "result");
        var messages = step["messages"]!.AsArray().Select(m => m!.DeepClone().AsObject());
        // The step's messages come before the result of a move that ends the battle.
        replies.InsertRange(result < 0 ? replies.Count : result, messages);
        return replies;
    }

    private static JsonObject LoadScripts()
    {
        using Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GameServer.tutorials.json")
            ?? throw new InvalidOperationException("The embedded tutorial scripts are missing.");
        using var reader = new StreamReader(stream);
        var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        return JsonNode.Parse(reader.ReadToEnd(), null, options)!.AsObject();
    }
}
