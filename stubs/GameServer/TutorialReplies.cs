// Stand-in for the game's server: the tutorials' replies (completion of a tutorial, played or skipped).
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>The account's tutorial list (Account.Tutorials) is what these replies read and change.</summary>
public static class TutorialReplies
{
    /// <summary>What a completion of a tutorial the account does not have answers.</summary>
    public const int RcUnknownTutorial = 1;

    public static void Register(IDictionary<string, Func<RequestContext, JsonObject?>> table)
    {
        table["in.completetutorial"] = CompleteTutorial;
    }

    /// <summary>
    /// {tutorial_id, skipped}: marks the account's tutorial completed (skipped or played alike); the
    /// reply names it, with no rewards.
    /// </summary>
    private static JsonObject CompleteTutorial(RequestContext context)
    {
        string? id = LobbyReplies.Text(context.Request["tutorial_id"]);
        TutorialState? tutorial = context.Account.Tutorials.FirstOrDefault(t => t.Id == id);
        if (tutorial == null)
        {
            return new JsonObject { ["type"] = "out.completetutorial", ["rc"] = RcUnknownTutorial, ["tutorial_id"] = id };
        }
        tutorial.Opened = true;
        tutorial.Completed = true;
        return new JsonObject { ["type"] = "out.completetutorial", ["rc"] = 0, ["tutorial_id"] = id, ["rewards"] = new JsonObject() };
    }
}
