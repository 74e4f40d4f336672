// Stand-in for the game's server: one player account as the server keeps it (profile, currencies, collection, decks, friends, quests).
namespace GameServer;

/// <summary>
/// A player account. Fields are plain and public so a test can read or change them through
/// <see cref="ServerState.Update"/>; the server reads them under the same lock.
/// </summary>
public sealed class Account
{
    public required string Uid { get; init; }

    /// <summary>How the account signs in: anonymous, fakesteam, device, mail, ggs, steam or agc.</summary>
    public required string Kind { get; init; }

    /// <summary>The login that finds the account for its kind (guest login, fake login, device id, e-mail, platform id).</summary>
    public required string Login { get; set; }

    public string Password { get; set; } = "";

    public string Email { get; set; } = "";

    public string Name { get; set; } = "";

    public string Avatar { get; set; } = "";

    public Dictionary<string, int> Money { get; } = new();

    public int Boosters { get; set; }

    public int RaidTickets { get; set; }

    public int Rank { get; set; }

    public int Stars { get; set; }

    public int StarsMax { get; set; }

    public int Elo { get; set; }

    public int MergeStatus { get; set; }

    public int RegistrationSeason { get; set; }

    public string GooglePlayUid { get; set; } = "";

    public string GameCenterUid { get; set; } = "";

    /// <summary>True until the first socket authorization of the account has been answered.</summary>
    public bool FirstLogin { get; set; } = true;

    public List<TutorialState> Tutorials { get; } = new();

    /// <summary>Card id to the number of copies owned.</summary>
    public Dictionary<string, int> Cards { get; } = new();

    /// <summary>Hero skill (module) id to the number of copies owned.</summary>
    public Dictionary<string, int> HeroSkills { get; } = new();

    public List<HeroState> Heroes { get; } = new();

    public List<DeckState> Decks { get; } = new();

    public HashSet<string> Factions { get; } = new();

    public HashSet<string> Modes { get; } = new();

    /// <summary>Mode name to the counter the client shows for it ("left").</summary>
    public Dictionary<string, int> ModeCounters { get; } = new();

    public HashSet<string> Shirts { get; } = new();

    public string CurrentShirt { get; set; } = "";

    /// <summary>Uids of friends.</summary>
    public List<string> Friends { get; } = new();

    /// <summary>Uids of players who asked this account for friendship.</summary>
    public List<string> FriendRequests { get; } = new();

    /// <summary>Uids on this account's black list.</summary>
    public List<string> Banned { get; } = new();

    public List<QuestState> Quests { get; } = new();

    public int QuestChanges { get; set; }

    /// <summary>Achievement uid to progress.</summary>
    public Dictionary<string, int> Achievements { get; } = new();

    /// <summary>Battles won (the rating form is asked for after some).</summary>
    public int Wins { get; set; }

    /// <summary>Referral status message type: newbiestatus, traineestatus or professionalstatus.</summary>
    public string ReferralStatus { get; set; } = "newbiestatus";

    /// <summary>The uid of the mentor while the account is a trainee.</summary>
    public string? Mentor { get; set; }

    /// <summary>When the training of a trainee ends.</summary>
    public DateTimeOffset TrainingDeadline { get; set; }

    public int ShowHand { get; set; }

    /// <summary>System notifications, each a JSON object in the shape NotificationContent reads.</summary>
    public List<System.Text.Json.Nodes.JsonObject> Notifications { get; } = new();

    /// <summary>Special card offers, each a JSON object in the shape CardOffer reads.</summary>
    public List<System.Text.Json.Nodes.JsonObject> Offers { get; } = new();

    /// <summary>A match the account is still in (room id, user id), answered by in.activegames; null when none.</summary>
    public (string RoomId, string UserId)? OpenedRoom { get; set; }

    /// <summary>The code sent "by e-mail" for password recovery; null when none is pending.</summary>
    public string? RecoveryToken { get; set; }

    /// <summary>The code sent "by e-mail" to merge this e-mail profile into another account; null when none is pending.</summary>
    public string? MergeToken { get; set; }

    /// <summary>Crash reports posted to sendcrash for this account (the event JSON text).</summary>
    public List<string> CrashReports { get; } = new();

    public HashSet<string> UsedPromoCodes { get; } = new();

    /// <summary>The raid the account is in (RaidReplies); null when none is running.</summary>
    public RaidRun? Raid { get; set; }
}

public sealed class TutorialState
{
    public required string Id { get; init; }

    public bool Opened { get; set; }

    public bool Completed { get; set; }
}

public sealed class HeroState
{
    public required string Id { get; init; }

    public int Exp { get; set; }

    public int CurrentExp { get; set; }

    public int Level { get; set; } = 1;
}

public sealed class DeckState
{
    public required string Uid { get; init; }

    public string Name { get; set; } = "";

    public string Hero { get; set; } = "";

    /// <summary>Card ids, one entry per copy.</summary>
    public List<string> Cards { get; } = new();

    public List<string> Skills { get; } = new();

    public bool Basic { get; set; }

    public bool Customizable { get; set; } = true;
}

public sealed class QuestState
{
    public required string Uid { get; init; }

    /// <summary>The quest template in the catalogue.</summary>
    public required string QuestId { get; init; }

    public int Progress { get; set; }

    public bool IsNew { get; set; } = true;
}
