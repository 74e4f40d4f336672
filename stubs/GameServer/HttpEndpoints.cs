// Stand-in for the game's server: its HTTP side (sc_urls, lock, authorize/*, register/mailservices, registration, sendcrash).
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace GameServer;

/// <summary>
/// The HTTP endpoints, each answering JSON. Sign-in answers {"rc":0,"sid":...} or {"rc":N} as
/// the connectors read it (AbstractBaseConnectorToServer): rc 2 is wrong credentials.
/// </summary>
public static partial class HttpEndpoints
{
    public static void Map(WebApplication app, ServerState state, ILogger logger)
    {
        app.MapMethods("/sc_urls", new[] { "GET", "POST" }, (HttpContext context) => Json(Urls(context)));
        app.MapMethods("/lock", new[] { "GET", "POST" }, () => Json(new JsonObject { ["rc"] = state.Locked ? 1 : 0 }));
        app.MapPost("/authorize/{kind}", async (string kind, HttpContext context) =>
        {
            Dictionary<string, string> form = await FieldsAsync(context.Request);
            return Json(Authorize(state, kind, form));
        });
        app.MapPost("/register/mailservices", async (HttpContext context) =>
        {
            Dictionary<string, string> form = await FieldsAsync(context.Request);
            return Json(MailServices(state, logger, Urls(context), form));
        });
        app.MapPost("/registration", async (HttpContext context) =>
        {
            Dictionary<string, string> form = await FieldsAsync(context.Request);
            return Json(DeviceRegistration(state, form));
        });
        app.MapPost("/sendcrash", async (HttpContext context) =>
        {
            Dictionary<string, string> form = await FieldsAsync(context.Request);
            return Json(SendCrash(state, context.Request, form));
        });
        FeedReplies.Map(app, state);
        app.MapFallback((HttpContext context) =>
        {
            logger.LogInformation("HTTP {Method} {Path} is not served by the stand-in", context.Request.Method, context.Request.Path);
            return Results.Text(new JsonObject { ["rc"] = -1 }.ToJsonString(), "application/json", statusCode: 404);
        });
    }

    /// <summary>The form fields of a POST (or the query of a GET); the first value of each.</summary>
    public static async Task<Dictionary<string, string>> FieldsAsync(HttpRequest request)
    {
        var fields = new Dictionary<string, string>();
        foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> item in request.Query)
        {
            fields[item.Key] = item.Value.ToString();
        }
        if (request.HasFormContentType)
        {
            IFormCollection form = await request.ReadFormAsync();
            foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> item in form)
            {
                fields[item.Key] = item.Value.Count > 0 ? item.Value[0] ?? "" : "";
            }
        }
        return fields;
    }

    /// <summary>The sid of a request: the "sid" field, or the "sid" cookie (sendcrash sends it as a Cookie header).</summary>
    public static string? Sid(HttpRequest request, IReadOnlyDictionary<string, string> fields)
    {
        if (fields.TryGetValue("sid", out string? sid) && sid.Length > 0)
        {
            return sid;
        }
        return request.Cookies.TryGetValue("sid", out string? cookie) ? cookie : null;
    }

    /// <summary>
    /// This server's own addresses under the keys UrlsReceiver reads (ClientServerConst's
    /// WEB_URL_KEY, API_URL_KEY, WSOCKET_URL_KEY); each ends with "/", the socket one is ws://.
    /// </summary>
    private static JsonObject Urls(HttpContext context)
    {
        string host = context.Request.Host.Value ?? "127.0.0.1";
        return new JsonObject
        {
            ["rc"] = 0,
            ["web"] = "http://" + host + "/",
            ["api"] = "http://" + host + "/",
            ["wsocket"] = "ws://" + host + "/",
        };
    }

    /// <summary>
    /// authorize/{kind}: anonymous and fakesteam make or reuse the account of "login"; ggs and
    /// agc of the platform code, steam of "ticket"; mailservices checks "login" and "password"
    /// against accounts registered through register/mailservices. An empty credential or a wrong
    /// password gives rc 2.
    /// </summary>
    private static JsonObject Authorize(ServerState state, string kind, Dictionary<string, string> form)
    {
        string login = form.GetValueOrDefault("login", "");
        Account? account;
        switch (kind)
        {
            case "anonymous":
                account = login.Length == 0 ? null : state.FindOrCreate("anonymous", login, null);
                break;
            case "fakesteam":
                account = login.Length == 0 ? null : state.FindOrCreate("fakesteam", login, form.GetValueOrDefault("first_name"));
                break;
            case "mailservices":
                account = state.FindByLogin("mail", login);
                if (account != null && (account.Password.Length == 0 || account.Password != form.GetValueOrDefault("password")))
                {
                    account = null;
                }
                break;
            case "ggs":
                account = PlatformAccount(state, "ggs", form.GetValueOrDefault("code", ""));
                if (account != null && account.GooglePlayUid.Length == 0)
                {
                    state.Update(account.Uid, a => a.GooglePlayUid = "gpgs-" + a.Uid);
                }
                break;
            case "agc":
                // No connector for Game Center is in the client code: every field except version
                // and platform together name the player.
                string player = string.Join("&", form.Where(f => f.Key != "version" && f.Key != "platform" && f.Value.Length > 0)
                    .OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => f.Key + "=" + f.Value));
                account = PlatformAccount(state, "agc", player);
                if (account != null && account.GameCenterUid.Length == 0)
                {
                    state.Update(account.Uid, a => a.GameCenterUid = "agc-" + a.Uid);
                }
                break;
            case "steam":
                account = PlatformAccount(state, "steam", form.GetValueOrDefault("ticket", ""));
                break;
            default:
                return new JsonObject { ["rc"] = 1 };
        }
        if (account == null)
        {
            return new JsonObject { ["rc"] = 2 };
        }
        return new JsonObject { ["rc"] = 0, ["sid"] = state.NewSession(account) };
    }

    private static Account? PlatformAccount(ServerState state, string kind, string id)
    {
        return id.Length == 0 ? null : state.FindOrCreate(kind, id, null);
    }

    /// <summary>
    /// register/mailservices: the form field "event" holds a JSON request. in.registerUser
    /// {email, password, need_merge, first_name?} answers rc 0 and uid (and steam_url with
    /// need_merge), 11 for a taken e-mail, 12 a taken name, 21/22 a name too short/long, 23 bad
    /// symbols, 24 a name not starting with a letter. in.startRecoveryPassword {email} and
    /// in.finishRecoveryPassword {email, token, new_password}: rc 1 unknown e-mail, 2 wrong code.
    /// in.startMergeEmailProfile {email} and in.finishMergeEmailProfile {email, token} with the
    /// form's "sid": rc 2 unknown e-mail or wrong code, 3 unknown sid, 4 e-mail already joined.
    /// The codes that would go by e-mail are on the account (RecoveryToken, MergeToken); the recovery mail is
    /// written to the console.
    /// </summary>
    private static JsonObject MailServices(ServerState state, ILogger logger, JsonObject urls, Dictionary<string, string> form)
    {
        JsonObject? request = null;
        try
        {
            request = JsonNode.Parse(form.GetValueOrDefault("event", "")) as JsonObject;
        }
        catch (JsonException)
        {
        }
        string type = LobbyReplies.Text(request?["type"]) ?? "";
        string email = LobbyReplies.Text(request?["email"]) ?? "";
        Account? current = state.FindBySid(form.GetValueOrDefault("sid"));
        return state.Read(_ =>
        {
            Account? byEmail = email.Length == 0 ? null : state.FindByLogin("mail", email);
            switch (type)
            {
                case "in.registerUser":
                    return RegisterUser(state, request!, email, urls);
                case "in.startRecoveryPassword":
                    if (byEmail == null)
                    {
                        return Rc(1);
                    }
                    byEmail.RecoveryToken = NewToken();
                    // The mail stand-in: the mail that would go to the address, written to the console.
                    Console.WriteLine("Mail to " + email + ": your password recovery code is " + byEmail.RecoveryToken);
                    return Rc(0);
                case "in.finishRecoveryPassword":
                    if (byEmail == null)
                    {
                        return Rc(1);
                    }
                    string newPassword = LobbyReplies.Text(request!["new_password"]) ?? "";
                    if (byEmail.RecoveryToken == null || byEmail.RecoveryToken != LobbyReplies.Text(request["token"]) || newPassword.Length == 0)
                    {
                        return Rc(2);
                    }
                    byEmail.Password = newPassword;
                    byEmail.RecoveryToken = null;
                    return Rc(0);
                case "in.startMergeEmailProfile":
                    if (current == null)
                    {
                        return Rc(3);
                    }
                    if (byEmail == null)
                    {
                        return Rc(2);
                    }
                    if (byEmail == current || current.Email.Length > 0)
                    {
                        return Rc(4);
                    }
                    byEmail.MergeToken = NewToken();
                    return Rc(0);
                case "in.finishMergeEmailProfile":
                    if (current == null)
                    {
                        return Rc(3);
                    }
                    if (byEmail == null || byEmail.MergeToken == null || byEmail.MergeToken != LobbyReplies.Text(request!["token"]))
                    {
                        return Rc(2);
                    }
                    // The e-mail profile joins the signed-in account: its e-mail and password now
                    // sign in to that account.
                    byEmail.MergeToken = null;
                    current.Email = byEmail.Email;
                    current.Password = byEmail.Password;
                    current.MergeStatus = 2;
                    state.Relink(current, "mail", email);
                    state.EndSessions(byEmail.Uid);
                    return Rc(0);
                default:
                    logger.LogInformation("register/mailservices: unknown event {Type}", type);
                    return Rc(1);
            }
        });
    }

    private static JsonObject RegisterUser(ServerState state, JsonObject request, string email, JsonObject urls)
    {
        string password = LobbyReplies.Text(request["password"]) ?? "";
        string? name = LobbyReplies.Text(request["first_name"]);
        bool merge = request["need_merge"] is JsonValue value && value.TryGetValue(out bool flag) && flag;
        if (email.Length == 0 || password.Length == 0)
        {
            return Rc(1);
        }
        if (state.FindByLogin("mail", email) != null)
        {
            return Rc(11);
        }
        if (!string.IsNullOrEmpty(name))
        {
            int nameRc = CheckName(state, name);
            if (nameRc != 0)
            {
                return Rc(nameRc);
            }
        }
        Account account = state.Create("mail", email, name, password, email);
        JsonObject reply = Rc(0);
        reply["uid"] = account.Uid;
        if (merge)
        {
            reply["steam_url"] = (string)urls["web"]! + "register/steam?email=" + Uri.EscapeDataString(email);
        }
        return reply;
    }

    /// <summary>Name rules of the stand-in: 3 to 20 letters, digits or "_", starting with a letter, not taken.</summary>
    public static int CheckName(ServerState state, string name)
    {
        if (name.Length < 3)
        {
            return 21;
        }
        if (name.Length > 20)
        {
            return 22;
        }
        if (!NamePattern().IsMatch(name))
        {
            return 23;
        }
        if (!char.IsLetter(name[0]))
        {
            return 24;
        }
        if (state.Accounts.Any(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)))
        {
            return 12;
        }
        return 0;
    }

    /// <summary>registration (legacy, WEB): first_name, last_name, device_id give {rc, uid} of the device's account.</summary>
    private static JsonObject DeviceRegistration(ServerState state, Dictionary<string, string> form)
    {
        string device = form.GetValueOrDefault("device_id", "");
        if (device.Length == 0)
        {
            return Rc(1);
        }
        string name = (form.GetValueOrDefault("first_name", "") + " " + form.GetValueOrDefault("last_name", "")).Trim();
        Account account = state.FindOrCreate("device", device, name.Length == 0 ? null : name);
        JsonObject reply = Rc(0);
        reply["uid"] = account.Uid;
        return reply;
    }

    /// <summary>sendcrash: "event" holds in.sendcrash; the answer is dispatched by the client like a socket message.</summary>
    private static JsonObject SendCrash(ServerState state, HttpRequest request, Dictionary<string, string> form)
    {
        string text = form.GetValueOrDefault("event", "");
        JsonObject? crash = null;
        try
        {
            crash = JsonNode.Parse(text) as JsonObject;
        }
        catch (JsonException)
        {
        }
        Account? account = state.FindBySid(Sid(request, form));
        if (account != null)
        {
            state.Update(account.Uid, a => a.CrashReports.Add(text));
        }
        return new JsonObject
        {
            ["type"] = "out.sendcrash",
            ["rc"] = crash == null ? 1 : 0,
            ["signature"] = crash?["signature"]?.DeepClone(),
        };
    }

    private static JsonObject Rc(int rc) => new() { ["rc"] = rc };

    /// <summary>A code as the e-mail would carry it: lower case, as the client sends it back.</summary>
    private static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(3)).ToLowerInvariant();

    private static IResult Json(JsonObject body) => Results.Text(body.ToJsonString(MainSocket.JsonOptions), "application/json");

    [GeneratedRegex("^[A-Za-z0-9_]+$")]
    private static partial Regex NamePattern();
}
