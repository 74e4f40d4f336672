// Stand-in for the game's server: the account requests of the main socket (securing a guest account, linking a platform login, the merge prompt).
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>Replies to the account requests that a signed-in client sends on the main socket.</summary>
public static class AccountReplies
{
    public static void Register(IDictionary<string, Func<RequestContext, JsonObject?>> table)
    {
        table["in.user.makesecureaccount"] = MakeSecureAccount;
        table["in.user.profile.auth.add"] = AddAuthorization;
        table["in.showmerge"] = c => new JsonObject { ["type"] = "out.showmerge", ["rc"] = 0 };
    }

    /// <summary>
    /// Turns the signed-in account into an e-mail account: rc 31 for an e-mail another account has, 32 for a
    /// malformed one, 41 for an empty password, a name error (12, 21-24) as for registration.
    /// </summary>
    private static JsonObject MakeSecureAccount(RequestContext context)
    {
        string email = LobbyReplies.Text(context.Request["email"]) ?? "";
        string password = LobbyReplies.Text(context.Request["password"]) ?? "";
        string nickname = LobbyReplies.Text(context.Request["nickname"]) ?? context.Account.Name;
        int rc = 0;
        Account? owner = context.State.FindByLogin("mail", email);
        if (!email.Contains('@'))
        {
            rc = 32;
        }
        else if (owner != null && owner.Uid != context.Account.Uid)
        {
            rc = 31;
        }
        else if (password.Length == 0)
        {
            rc = 41;
        }
        else if (nickname != context.Account.Name)
        {
            rc = HttpEndpoints.CheckName(context.State, nickname);
        }
        if (rc == 0)
        {
            context.Account.Email = email;
            context.Account.Password = password;
            context.Account.Name = nickname;
            context.State.Relink(context.Account, "mail", email);
        }
        return new JsonObject { ["type"] = "out.user.makesecureaccount", ["rc"] = rc, ["signature"] = rc == 0 ? email : "" };
    }

    /// <summary>Links a platform login (the request's one object, named after the platform) to the account.</summary>
    private static JsonObject AddAuthorization(RequestContext context)
    {
        foreach (KeyValuePair<string, JsonNode?> field in context.Request)
        {
            if (field.Value is JsonObject parameters && parameters.Count > 0)
            {
                string login = string.Join("|", parameters.Select(p => p.Key + "=" + LobbyReplies.Text(p.Value)));
                Account? owner = context.State.FindByLogin(field.Key, login);
                if (owner != null && owner.Uid != context.Account.Uid)
                {
                    return new JsonObject { ["type"] = "out.user.profile.auth.add", ["rc"] = 2 };
                }
                context.State.Relink(context.Account, field.Key, login);
                return new JsonObject { ["type"] = "out.user.profile.auth.add", ["rc"] = 0 };
            }
        }
        return new JsonObject { ["type"] = "out.user.profile.auth.add", ["rc"] = 1 };
    }
}
