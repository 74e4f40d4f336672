// Stand-in for the game's server: the replies to the home screen's and the settings' requests (card back, hand privacy, feedback, rating, news and notices).
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>The main socket's replies to what the home screen, the settings and the feedback popups send.</summary>
public static class HomeReplies
{
    public static void Register(IDictionary<string, Func<RequestContext, JsonObject?>> table)
    {
        table["in.setshirt"] = SetShirt;
        table["in.user.changemyprivacysettings"] = ChangePrivacy;
        table["in.sendfeedback"] = c => Verified("out.sendfeedback", !string.IsNullOrWhiteSpace(LobbyReplies.Text(c.Request["message"])));
        table["in.rategame"] = Rate;
        table["in.cancelrate"] = c => Verified("out.cancelrate", true);
        table["in.navigate2store"] = c => Verified("out.navigate2store", true);
        table["in.readnotice"] = ReadNotice;
    }

    /// <summary>Puts on an opened card back; a locked or unknown one leaves the current one. The reply names the one in use.</summary>
    private static JsonObject SetShirt(RequestContext context)
    {
        string? uid = LobbyReplies.Text(context.Request["uid"]);
        int rc = 1;
        if (uid != null && context.Account.Shirts.Contains(uid))
        {
            context.Account.CurrentShirt = uid;
            rc = 0;
        }
        return new JsonObject { ["type"] = "out.setshirt", ["rc"] = rc, ["current_shirt"] = context.Account.CurrentShirt };
    }

    /// <summary>Stores who may see the hand (0 all, 1 friends, 2 nobody); another value is refused with rc 1.</summary>
    private static JsonObject ChangePrivacy(RequestContext context)
    {
        int? showHand = context.Request["show_hand"] is JsonValue value && value.TryGetValue(out int index) ? index : null;
        bool valid = showHand is >= 0 and <= 2;
        if (valid)
        {
            context.Account.ShowHand = showHand!.Value;
        }
        return new JsonObject { ["type"] = "out.user.changemyprivacysettings", ["rc"] = valid ? 0 : 1 };
    }

    /// <summary>A score of 1 to 5 stars is taken.</summary>
    private static JsonObject Rate(RequestContext context)
    {
        bool valid = context.Request["score"] is JsonValue value && value.TryGetValue(out int score) && score >= 1 && score <= 5;
        return Verified("out.rategame", valid);
    }

    /// <summary>Marks the player's notification of that uid as read.</summary>
    private static JsonObject ReadNotice(RequestContext context)
    {
        string? uid = LobbyReplies.Text(context.Request["uid"]);
        JsonObject? notice = context.Account.Notifications.FirstOrDefault(n => uid != null && LobbyReplies.Text(n["uid"]) == uid);
        if (notice != null)
        {
            notice["read"] = true;
        }
        return Verified("out.readnotice", notice != null);
    }

    /// <summary>The catalogue's news and notices that the account was not sent yet: now held by it, and pushed as updatenotifications (null when none).</summary>
    public static JsonObject? NewNotices(ServerState state, Account account)
    {
        var notices = new JsonArray();
        foreach (JsonObject notice in state.Catalogue.Notices.OfType<JsonObject>()
            .Where(n => account.Notifications.All(o => LobbyReplies.Text(o["uid"]) != LobbyReplies.Text(n["uid"]))).ToList())
        {
            account.Notifications.Add(notice);
            notices.Add(notice.DeepClone());
        }
        return notices.Count == 0 ? null : new JsonObject { ["type"] = "updatenotifications", ["sys_notifications"] = notices };
    }

    /// <summary>The account won a battle: at the catalogue's rate_after_wins-th win the server asks for a rating (out.showrateform).</summary>
    public static bool Won(ServerState state, string uid)
    {
        bool ask = state.Read(s =>
        {
            Account account = s.FindByUid(uid)!;
            account.Wins++;
            return account.Wins == s.Catalogue.RateAfterWins;
        });
        return ask && state.Push(uid, new JsonObject { ["type"] = "out.showrateform" });
    }

    private static JsonObject Verified(string type, bool ok)
    {
        return new JsonObject { ["type"] = type, ["rc"] = ok ? 0 : 1 };
    }
}
