// Stand-in for the game's server: the tutorials' replies (a tutorial battle's start, completion of a tutorial, played or skipped).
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
        table["in.playtutorial"] = PlayTutorial;
    }

    /// <summary>
    /// {tutorial_id, signature}: a tutorial battle of the account's (see <see cref="GameRoom.CreateTutorial"/>),
    /// answered out.searchgame {rc, user_id, room_id, signature: the tutorial's id}; rc 404: no such tutorial or
    /// no scripted battle for it.
    /// </summary>
    private static JsonObject PlayTutorial(RequestContext context)
    {
        string? id = LobbyReplies.Text(context.Request["tutorial_id"]);
        if (!context.Account.Tutorials.Any(t => t.Id == id) || !GameRoom.HasTutorial(id))
        {
            return new JsonObject { ["type"] = "out.searchgame", ["rc"] = 404 };
        }
        GameRoom room = GameRoom.CreateTutorial(context.State, context.Account, id!);
        context.Account.OpenedRoom = (room.RoomId, room.UserId);
        return new JsonObject
        {
            ["type"] = "out.searchgame",
            ["rc"] = 0,
            ["user_id"] = room.UserId,
            ["room_id"] = room.RoomId,
            ["signature"] = id,
        };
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
