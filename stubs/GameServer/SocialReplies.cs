// Stand-in for the game's server: friends, friend requests, the black list, chat, daily quests, avatars and nicknames; pushes what the other player's client must see.
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>
/// The social and quest replies of the main socket. The other side of a two-player action that a test
/// plays on the server (another account asks for friendship, accepts, writes) goes through the public
/// <c>...From</c> methods, which change the state and push to the client what the server pushes.
/// </summary>
public static class SocialReplies
{
    /// <summary>rc of a friend request or message refused because the receiver blocked the sender.</summary>
    public const int Blocked = 13;

    public static void Register(IDictionary<string, Func<RequestContext, JsonObject?>> table)
    {
        table["in.searchuser"] = SearchUser;
        table["in.friendrequest"] = FriendRequest;
        table["in.addfriend"] = AcceptFriend;
        table["in.deletefriendrequest"] = DeclineFriend;
        table["in.deletefriend"] = RemoveFriend;
        table["in.addban"] = c => Ban(c, true);
        table["in.deleteban"] = c => Ban(c, false);
        table["in.sendmessage"] = SendMessage;
        table["in.changequest"] = ChangeQuest;
        table["in.completequest"] = CompleteQuest;
        table["in.seen_quests"] = SeenQuests;
        table["in.user.profile.avatar_list"] = AvatarList;
        table["in.user.profile.change_avatar"] = ChangeAvatar;
        table["in.setname"] = SetName;
        table["in.viewcollections"] = ViewCollections;
    }

    /// <summary>Another account asks <paramref name="toUid"/> for friendship (as its in.friendrequest would).</summary>
    public static bool FriendRequestFrom(ServerState state, string fromUid, string toUid)
    {
        JsonObject? push = state.Read(s => Ask(s, s.FindByUid(fromUid), s.FindByUid(toUid)) == 0
            ? new JsonObject { ["type"] = "newfriendrequest", ["friend"] = LobbyReplies.User(s, s.FindByUid(fromUid)!) }
            : null);
        return push != null && state.Push(toUid, push);
    }

    /// <summary>Another account accepts the request that <paramref name="requesterUid"/> sent it (its in.addfriend).</summary>
    public static bool AcceptFrom(ServerState state, string accepterUid, string requesterUid)
    {
        bool made = state.Read(s => MakeFriends(s.FindByUid(accepterUid), s.FindByUid(requesterUid)));
        return made && state.Push(requesterUid, new JsonObject { ["type"] = "newfriend" });
    }

    /// <summary>Another account writes to <paramref name="toUid"/> (its in.sendmessage); false when blocked or offline.</summary>
    public static bool MessageFrom(ServerState state, string fromUid, string toUid, string text)
    {
        JsonObject? push = state.Read(s =>
        {
            Account? from = s.FindByUid(fromUid);
            Account? to = s.FindByUid(toUid);
            return from == null || to == null || to.Banned.Contains(fromUid)
                ? null
                : new JsonObject { ["type"] = "newmessage", ["sender"] = LobbyReplies.User(s, from), ["text"] = text };
        });
        return push != null && state.Push(toUid, push);
    }

    /// <summary>A quest of the account advances (as a game played would make it): the server pushes updatequest.</summary>
    public static bool QuestProgress(ServerState state, string uid, string questUid, int progress)
    {
        JsonObject? push = state.Read(s =>
        {
            QuestState? quest = s.FindByUid(uid)?.Quests.FirstOrDefault(q => q.Uid == questUid);
            if (quest == null)
            {
                return null;
            }
            quest.Progress = progress;
            return new JsonObject { ["type"] = "updatequest", ["quest"] = QuestJson(s.Catalogue, quest) };
        });
        return push != null && state.Push(uid, push);
    }

    /// <summary>The account reaches an achievement (as a game would make it): its credits reward is paid and achievementcall pushed.</summary>
    public static bool AchievementReached(ServerState state, string uid, string achievementUid)
    {
        JsonObject? push = state.Read(s =>
        {
            Account? account = s.FindByUid(uid);
            JsonObject? achievement = s.Catalogue.Achievements.OfType<JsonObject>().FirstOrDefault(a => (string?)a["uid"] == achievementUid);
            if (account == null || achievement == null || account.Achievements.GetValueOrDefault(achievementUid) >= (int)achievement["target"]!)
            {
                return null;
            }
            int reward = (int)achievement["reward"]!;
            account.Achievements[achievementUid] = (int)achievement["target"]!;
            account.Money["credits"] = account.Money.GetValueOrDefault("credits") + reward;
            return new JsonObject
            {
                ["type"] = "achievementcall",
                ["name"] = achievement["name"]!.DeepClone(),
                ["params"] = new JsonObject(),
                ["rewards"] = new JsonArray(new JsonObject { ["type"] = "moneyreward", ["count"] = reward }),
            };
        });
        return push != null && state.Push(uid, push);
    }

    /// <summary>
    /// What a battle did (the catalogue's "counts" of quests and achievements: wins, wins_Terran with a Terran commander, units deployed, hero_damage dealt)
    /// advances the account's quests of that kind (updatequest) and its achievements (achievementcall when one is reached).
    /// </summary>
    public static void Advance(ServerState state, string uid, string counts, int amount)
    {
        List<(string Uid, int Progress)> quests = state.Read(s => s.FindByUid(uid)!.Quests
            .Select(q => (q, s.Catalogue.FindQuest(q.QuestId)))
            .Where(q => (string?)q.Item2?["counts"] == counts && q.q.Progress < (int)q.Item2!["target"]!)
            .Select(q => (q.q.Uid, Math.Min(q.q.Progress + amount, (int)q.Item2!["target"]!))).ToList());
        foreach ((string questUid, int progress) in quests)
        {
            QuestProgress(state, uid, questUid, progress);
        }
        List<(string Uid, int Progress, int Target)> achievements = state.Read(s => s.Catalogue.Achievements.OfType<JsonObject>()
            .Where(a => (string?)a["counts"] == counts)
            .Select(a => ((string)a["uid"]!, s.FindByUid(uid)!.Achievements.GetValueOrDefault((string)a["uid"]!) + amount, (int)a["target"]!)).ToList());
        foreach ((string achievementUid, int progress, int target) in achievements)
        {
            if (progress < target)
            {
                state.Update(uid, a => a.Achievements[achievementUid] = progress);
            }
            else
            {
                AchievementReached(state, uid, achievementUid);
            }
        }
    }

    /// <summary>The games a mode still asks for before it opens change: updatemodecounter, and out.modesunlocked when none is left.</summary>
    public static bool ModeCounter(ServerState state, string uid, string mode, int left)
    {
        bool unlocked = state.Read(s =>
        {
            Account account = s.FindByUid(uid)!;
            account.ModeCounters[mode] = left;
            return left <= 0 && account.Modes.Add(mode);
        });
        bool pushed = state.Push(uid, new JsonObject { ["type"] = "updatemodecounter", ["name"] = mode, ["left"] = left });
        return unlocked ? state.Push(uid, new JsonObject { ["type"] = "out.modesunlocked", ["modes"] = new JsonArray(mode) }) : pushed;
    }

    /// <summary>
    /// A newbie takes a professional's referral code (the code's own request is the promo-code job's): the mentor gets
    /// the trainee in its list, the trainee its mentor and deadline; both statuses are pushed.
    /// </summary>
    public static bool BecomeTrainee(ServerState state, string traineeUid, string mentorUid)
    {
        (JsonObject Trainee, JsonObject Mentor)? pushes = state.Read<(JsonObject, JsonObject)?>(s =>
        {
            Account? trainee = s.FindByUid(traineeUid);
            Account? mentor = s.FindByUid(mentorUid);
            if (trainee == null || mentor == null || trainee.ReferralStatus != "newbiestatus" || mentor.ReferralStatus != "professionalstatus"
                || s.Accounts.Count(a => a.Mentor == mentorUid) >= (int)s.Catalogue.Referral["slots_count"]!)
            {
                return null;
            }
            trainee.ReferralStatus = "traineestatus";
            trainee.Mentor = mentorUid;
            trainee.TrainingDeadline = DateTimeOffset.UtcNow.AddSeconds((int)s.Catalogue.Referral["training_time"]!);
            return (ReferralStatus(s, trainee), ReferralStatus(s, mentor));
        });
        if (pushes == null)
        {
            return false;
        }
        state.Push(traineeUid, pushes.Value.Trainee);
        state.Push(mentorUid, pushes.Value.Mentor);
        return true;
    }

    /// <summary>
    /// A referral code used as a promo code (ShopReplies): a newbie becomes the professional's trainee (rc 0), an account
    /// that is no newbie is refused with rc 2 (SorryTraineePopup), a mentor that takes none with rc 1.
    /// </summary>
    public static JsonObject UseReferralCode(RequestContext c, Account mentor)
    {
        int rc = c.Account.ReferralStatus != "newbiestatus" ? 2 : BecomeTrainee(c.State, c.Account.Uid, mentor.Uid) ? 0 : 1;
        return new JsonObject { ["type"] = "out.usereferralcode", ["rc"] = rc, ["referral_status"] = ReferralStatus(c.State, c.Account) };
    }

    /// <summary>A professional's referral code: R and its uid.</summary>
    public static string ReferralCode(Account account) => "R" + account.Uid.ToUpperInvariant();

    /// <summary>The account's referral status message: a professional's code, slots and trainees; a trainee's mentor and deadline.</summary>
    public static JsonObject ReferralStatus(ServerState state, Account account)
    {
        var reply = new JsonObject { ["type"] = account.ReferralStatus, ["rc"] = 0 };
        if (account.ReferralStatus == "professionalstatus")
        {
            reply["referral_code"] = ReferralCode(account);
            reply["slots_count"] = state.Catalogue.Referral["slots_count"]!.DeepClone();
            var trainees = new JsonArray();
            foreach (Account trainee in state.Accounts.Where(a => a.Mentor == account.Uid))
            {
                trainees.Add(Trainee(state, trainee, account));
            }
            reply["trainees"] = trainees;
        }
        else if (account.ReferralStatus == "traineestatus")
        {
            Account? mentor = account.Mentor == null ? null : state.FindByUid(account.Mentor);
            foreach (KeyValuePair<string, JsonNode?> field in Trainee(state, account, mentor))
            {
                reply[field.Key] = field.Value?.DeepClone();
            }
        }
        return reply;
    }

    private static JsonObject Trainee(ServerState state, Account trainee, Account? mentor)
    {
        return new JsonObject
        {
            ["trainee_name"] = trainee.Name,
            ["rank"] = trainee.Rank,
            ["mentor_name"] = mentor?.Name ?? "",
            // Seconds left until the training ends (what the settings' referral rows count down).
            ["training_deadline"] = Math.Max(0, (int)(trainee.TrainingDeadline - DateTimeOffset.UtcNow).TotalSeconds),
            ["target_level"] = state.Catalogue.Referral["target_level"]!.DeepClone(),
        };
    }

    /// <summary>The account is given a quest of the catalogue (a new mission): the server pushes newquest.</summary>
    public static bool NewQuest(ServerState state, string uid, string questId)
    {
        JsonObject? push = state.Read(s =>
        {
            Account? account = s.FindByUid(uid);
            if (account == null || s.Catalogue.FindQuest(questId) == null || account.Quests.Any(q => q.QuestId == questId))
            {
                return null;
            }
            var quest = new QuestState { Uid = uid + "-" + questId, QuestId = questId };
            account.Quests.Add(quest);
            return new JsonObject { ["type"] = "newquest", ["quest"] = QuestJson(s.Catalogue, quest) };
        });
        return push != null && state.Push(uid, push);
    }

    private static JsonObject SearchUser(RequestContext c)
    {
        string text = LobbyReplies.Text(c.Request["text"]) ?? "";
        var users = new JsonArray();
        if (text.Length > 0)
        {
            foreach (Account account in c.State.Accounts.Where(a => a.Uid != c.Account.Uid
                && a.Name.Contains(text, StringComparison.OrdinalIgnoreCase)).OrderBy(a => a.Name, StringComparer.Ordinal))
            {
                users.Add(LobbyReplies.User(c.State, account));
            }
        }
        return new JsonObject { ["type"] = "out.searchuser", ["users"] = users };
    }

    /// <summary>in.friendrequest {uid}: stored on the other account and pushed to it as newfriendrequest.</summary>
    private static JsonObject FriendRequest(RequestContext c)
    {
        Account? other = Other(c);
        int rc = Ask(c.State, c.Account, other);
        if (rc == 0)
        {
            c.State.Push(other!.Uid, new JsonObject { ["type"] = "newfriendrequest", ["friend"] = LobbyReplies.User(c.State, c.Account) });
        }
        return new JsonObject { ["type"] = "out.friendrequest", ["rc"] = rc };
    }

    private static int Ask(ServerState state, Account? from, Account? to)
    {
        if (from == null || to == null || from.Uid == to.Uid)
        {
            return 1;
        }
        if (to.Banned.Contains(from.Uid))
        {
            return Blocked;
        }
        if (!to.Friends.Contains(from.Uid) && !to.FriendRequests.Contains(from.Uid))
        {
            to.FriendRequests.Add(from.Uid);
        }
        return 0;
    }

    /// <summary>in.addfriend {uid}: accepts that account's request; both become friends and the asker gets newfriend.</summary>
    private static JsonObject AcceptFriend(RequestContext c)
    {
        Account? other = Other(c);
        bool made = MakeFriends(c.Account, other);
        if (made)
        {
            c.State.Push(other!.Uid, new JsonObject { ["type"] = "newfriend" });
        }
        return new JsonObject { ["type"] = "out.addfriend", ["rc"] = made ? 0 : 1 };
    }

    private static bool MakeFriends(Account? accepter, Account? requester)
    {
        if (accepter == null || requester == null || !accepter.FriendRequests.Remove(requester.Uid))
        {
            return false;
        }
        AddOnce(accepter.Friends, requester.Uid);
        AddOnce(requester.Friends, accepter.Uid);
        requester.FriendRequests.Remove(accepter.Uid);
        return true;
    }

    private static JsonObject DeclineFriend(RequestContext c)
    {
        c.Account.FriendRequests.Remove(LobbyReplies.Text(c.Request["uid"]) ?? "");
        return new JsonObject { ["type"] = "out.deletefriendrequest" };
    }

    /// <summary>in.deletefriend {uid}: both lose each other; the other gets exfriend.</summary>
    private static JsonObject RemoveFriend(RequestContext c)
    {
        Account? other = Other(c);
        if (other != null && c.Account.Friends.Remove(other.Uid))
        {
            other.Friends.Remove(c.Account.Uid);
            c.State.Push(other.Uid, new JsonObject { ["type"] = "exfriend", ["user"] = LobbyReplies.User(c.State, c.Account) });
        }
        return new JsonObject { ["type"] = "out.deletefriend" };
    }

    /// <summary>in.addban / in.deleteban {uid}: the black list; a ban also ends a friendship and a pending request.</summary>
    private static JsonObject Ban(RequestContext c, bool add)
    {
        Account? other = Other(c);
        string type = add ? "out.addban" : "out.deleteban";
        if (other == null || other.Uid == c.Account.Uid)
        {
            return new JsonObject { ["type"] = type, ["rc"] = 1 };
        }
        if (add)
        {
            AddOnce(c.Account.Banned, other.Uid);
            c.Account.FriendRequests.Remove(other.Uid);
            if (c.Account.Friends.Remove(other.Uid))
            {
                other.Friends.Remove(c.Account.Uid);
                c.State.Push(other.Uid, new JsonObject { ["type"] = "exfriend", ["user"] = LobbyReplies.User(c.State, c.Account) });
            }
        }
        else
        {
            c.Account.Banned.Remove(other.Uid);
        }
        return new JsonObject { ["type"] = type, ["rc"] = 0, ["user"] = LobbyReplies.User(c.State, other) };
    }

    /// <summary>in.sendmessage {text, uid, signature}: pushed to the friend as newmessage; rc 13 when it blocked the sender.</summary>
    private static JsonObject SendMessage(RequestContext c)
    {
        Account? other = Other(c);
        string text = LobbyReplies.Text(c.Request["text"]) ?? "";
        int rc = other == null ? 1 : other.Banned.Contains(c.Account.Uid) ? Blocked : 0;
        if (rc == 0)
        {
            c.State.Push(other!.Uid, new JsonObject { ["type"] = "newmessage", ["sender"] = LobbyReplies.User(c.State, c.Account), ["text"] = text });
        }
        return new JsonObject { ["type"] = "out.sendmessage", ["rc"] = rc, ["signature"] = c.Request["signature"]?.DeepClone() };
    }

    /// <summary>in.changequest {uid}: a daily quest template the account does not hold takes its place, while changes are left.</summary>
    private static JsonObject ChangeQuest(RequestContext c)
    {
        string uid = LobbyReplies.Text(c.Request["uid"]) ?? "";
        var reply = new JsonObject { ["type"] = "out.changequest", ["signature"] = c.Request["signature"]?.DeepClone() };
        int index = c.Account.Quests.FindIndex(q => q.Uid == uid);
        string? next = c.Catalogue.Quests.OfType<JsonObject>().Where(q => (bool?)q["daily"] == true).Select(q => (string)q["uniquestringid"]!)
            .FirstOrDefault(id => c.Account.Quests.All(q => q.QuestId != id));
        if (index < 0 || c.Account.QuestChanges <= 0 || next == null)
        {
            reply["rc"] = 1;
            return reply;
        }
        var quest = new QuestState { Uid = uid + "-" + next, QuestId = next };
        c.Account.Quests[index] = quest;
        c.Account.QuestChanges--;
        reply["rc"] = 0;
        reply["quest"] = QuestJson(c.Catalogue, quest);
        return reply;
    }

    /// <summary>in.completequest {uid, signature}: a quest whose progress reached its target pays its reward once.</summary>
    private static JsonObject CompleteQuest(RequestContext c)
    {
        string uid = LobbyReplies.Text(c.Request["uid"]) ?? "";
        QuestState? quest = c.Account.Quests.FirstOrDefault(q => q.Uid == uid);
        JsonObject? template = quest == null ? null : c.Catalogue.FindQuest(quest.QuestId);
        var reply = new JsonObject { ["type"] = "out.completequest", ["signature"] = c.Request["signature"]?.DeepClone() };
        if (quest == null || template == null || quest.Progress < (int)template["target"]!)
        {
            reply["rc"] = 1;
            return reply;
        }
        c.Account.Quests.Remove(quest);
        c.Account.Money["credits"] = c.Account.Money.GetValueOrDefault("credits") + (int)template["reward"]!;
        var money = new JsonObject();
        foreach (KeyValuePair<string, int> currency in c.Account.Money)
        {
            money[currency.Key] = currency.Value;
        }
        reply["rc"] = 0;
        reply["money"] = money;
        return reply;
    }

    private static JsonObject SeenQuests(RequestContext c)
    {
        var seen = (c.Request["uids"] as JsonArray ?? new JsonArray()).Select(n => LobbyReplies.Text(n)).ToHashSet();
        foreach (QuestState quest in c.Account.Quests.Where(q => seen.Contains(q.Uid)))
        {
            quest.IsNew = false;
        }
        return new JsonObject { ["type"] = "out.seen_quests", ["rc"] = 0 };
    }

    /// <summary>A quest in the "quest" shape that out.dailyquests lists.</summary>
    public static JsonObject QuestJson(Catalogue catalogue, QuestState quest)
    {
        JsonObject template = catalogue.FindQuest(quest.QuestId)!;
        return new JsonObject
        {
            ["type"] = "quest",
            ["uid"] = quest.Uid,
            ["uniquestringid"] = quest.QuestId,
            ["description"] = template["description"]?.DeepClone(),
            ["params"] = template["params"]?.DeepClone(),
            ["reward"] = template["reward"]?.DeepClone(),
            ["target"] = template["target"]?.DeepClone(),
            ["progress"] = quest.Progress,
            ["daily"] = template["daily"]?.DeepClone(),
            ["preparation"] = template["preparation"]?.DeepClone(),
            ["is_new"] = quest.IsNew,
        };
    }

    /// <summary>in.user.profile.avatar_list: the catalogue's avatars (all open to every player) and the account's current one.</summary>
    private static JsonObject AvatarList(RequestContext c)
    {
        var avatars = new JsonArray();
        foreach (string avatar in Avatars(c))
        {
            avatars.Add(new JsonObject { ["uid"] = avatar, ["is_active"] = true });
        }
        return new JsonObject { ["type"] = "out.user.profile.avatar_list", ["rc"] = 0, ["avatar"] = c.Account.Avatar, ["avatars"] = avatars };
    }

    private static IEnumerable<string> Avatars(RequestContext c)
    {
        return c.Catalogue.Avatars;
    }

    private static JsonObject ChangeAvatar(RequestContext c)
    {
        string uid = LobbyReplies.Text(c.Request["uid"]) ?? "";
        bool known = Avatars(c).Contains(uid);
        if (known)
        {
            c.Account.Avatar = uid;
        }
        return new JsonObject { ["type"] = "out.user.profile.change_avatar", ["rc"] = known ? 0 : 1, ["uid"] = uid };
    }

    /// <summary>in.setname {name, signature}: rc 1 too short, 2 too long, 3 bad symbols, 4 not starting with a letter.</summary>
    private static JsonObject SetName(RequestContext c)
    {
        string name = (LobbyReplies.Text(c.Request["name"]) ?? "").Trim();
        int rc = name.Length < 3 ? 1
            : name.Length > 16 ? 2
            : !name.All(ch => char.IsLetterOrDigit(ch) || ch == '_') ? 3
            : !char.IsLetter(name[0]) ? 4
            : 0;
        if (rc == 0)
        {
            c.Account.Name = name;
        }
        return LobbyReplies.WithUserState(c, new JsonObject { ["type"] = "out.setname", ["rc"] = rc, ["signature"] = name });
    }

    /// <summary>in.viewcollections {uid} (ClientServerConst names it; no client method sends it): a friend's decks, rc 1 for a non-friend.</summary>
    private static JsonObject ViewCollections(RequestContext c)
    {
        Account? other = Other(c);
        if (other == null || !c.Account.Friends.Contains(other.Uid))
        {
            return new JsonObject { ["type"] = "out.viewcollections", ["rc"] = 1 };
        }
        var collections = new JsonArray();
        foreach (DeckState deck in other.Decks)
        {
            collections.Add(new JsonObject
            {
                ["uid"] = deck.Uid,
                ["name"] = deck.Name,
                ["hero"] = deck.Hero,
                ["cards"] = new JsonArray(deck.Cards.Select(card => (JsonNode?)card).ToArray()),
            });
        }
        return new JsonObject { ["type"] = "out.viewcollections", ["rc"] = 0, ["uid"] = other.Uid, ["collections"] = collections };
    }

    private static Account? Other(RequestContext c)
    {
        string? uid = LobbyReplies.Text(c.Request["uid"]);
        return uid == null ? null : c.State.FindByUid(uid);
    }

    private static void AddOnce(List<string> list, string uid)
    {
        if (!list.Contains(uid))
        {
            list.Add(uid);
        }
    }
}
