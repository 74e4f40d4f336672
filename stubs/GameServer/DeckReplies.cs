// Stand-in for the game's server: the deck builder's replies (decks, crafting and disenchanting), computed from the account's cards, scrap and decks.
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>
/// Deck requests (in.newcollection, in.renamecollection, in.deletecollection) and the scrap
/// exchange (in.createcard, in.disenchantcard, in.autodisenchant). A card id names a card or a
/// hero skill (module) of the catalogue; a hero skill is held at most once. No userstate follows the
/// exchange: the client keeps its own counts and scrap after it, and a userstate would reload them under it.
/// </summary>
public static class DeckReplies
{
    public const string Scrap = "scrap";

    public static void Register(IDictionary<string, Func<RequestContext, JsonObject?>> table)
    {
        table["in.newcollection"] = NewCollection;
        table["in.renamecollection"] = RenameCollection;
        table["in.deletecollection"] = DeleteCollection;
        table["in.createcard"] = CreateCard;
        table["in.disenchantcard"] = DisenchantCard;
        table["in.autodisenchant"] = AutoDisenchant;
    }

    /// <summary>
    /// Saves a deck: a known uid replaces that deck's content, none makes a new one (within the
    /// collection limit). The hero must exist and every card be owned in as many copies.
    /// </summary>
    private static JsonObject NewCollection(RequestContext context)
    {
        Account account = context.Account;
        string? uid = LobbyReplies.Text(context.Request["uid"]);
        string? signature = LobbyReplies.Text(context.Request["signature"]);
        string? hero = LobbyReplies.Text(context.Request["hero"]);
        List<string> cards = Ids(context.Request["cards"]);
        List<string> skills = Ids(context.Request["skills"]);
        DeckState? deck = string.IsNullOrEmpty(uid) ? null : account.Decks.FirstOrDefault(d => d.Uid == uid);
        int limit = (int?)context.Catalogue.Config["collection_limit"] ?? int.MaxValue;
        bool owned = cards.GroupBy(c => c).All(g => account.Cards.GetValueOrDefault(g.Key) >= g.Count())
            && skills.All(s => account.HeroSkills.GetValueOrDefault(s) > 0);
        if (hero == null || context.Catalogue.FindHero(hero) == null || !owned
            || (!string.IsNullOrEmpty(uid) && deck == null) || (deck == null && account.Decks.Count >= limit))
        {
            return Reply("out.newcollection", 1, ("uid", uid), ("signature", signature));
        }
        if (deck == null)
        {
            deck = new DeckState { Uid = context.State.NewDeckUid() };
            account.Decks.Add(deck);
        }
        deck.Name = LobbyReplies.Text(context.Request["name"]) ?? deck.Name;
        deck.Hero = hero;
        deck.Cards.Clear();
        deck.Cards.AddRange(cards);
        deck.Skills.Clear();
        deck.Skills.AddRange(skills);
        return Reply("out.newcollection", 0, ("uid", deck.Uid), ("signature", signature));
    }

    private static JsonObject RenameCollection(RequestContext context)
    {
        DeckState? deck = FindDeck(context);
        string? name = LobbyReplies.Text(context.Request["new_name"]);
        if (deck == null || string.IsNullOrEmpty(name))
        {
            return Reply("out.renamecollection", 1);
        }
        deck.Name = name;
        return Reply("out.renamecollection", 0);
    }

    private static JsonObject DeleteCollection(RequestContext context)
    {
        DeckState? deck = FindDeck(context);
        if (deck == null)
        {
            return Reply("out.deletecollection", 1);
        }
        context.Account.Decks.Remove(deck);
        return Reply("out.deletecollection", 0);
    }

    /// <summary>Crafts copies for their create cost in scrap; refused when the scrap does not cover it.</summary>
    private static JsonObject CreateCard(RequestContext context)
    {
        Account account = context.Account;
        (JsonObject? card, Dictionary<string, int> holding, int max) = Find(context);
        int count = Count(context);
        string id = LobbyReplies.Text(context.Request["card_name"]) ?? "";
        int cost = card == null ? 0 : ((int?)card["create_cost"] ?? 0) * count;
        if (card == null || count <= 0 || account.Money.GetValueOrDefault(Scrap) < cost || holding.GetValueOrDefault(id) + count > max)
        {
            return ScrapReply(context, "out.createcard", 1);
        }
        account.Money[Scrap] = account.Money.GetValueOrDefault(Scrap) - cost;
        holding[id] = holding.GetValueOrDefault(id) + count;
        return ScrapReply(context, "out.createcard", 0);
    }

    /// <summary>Turns owned copies into their disenchant cost in scrap.</summary>
    private static JsonObject DisenchantCard(RequestContext context)
    {
        Account account = context.Account;
        (JsonObject? card, Dictionary<string, int> holding, int _) = Find(context);
        int count = Count(context);
        string id = LobbyReplies.Text(context.Request["card_name"]) ?? "";
        if (card == null || count <= 0 || holding.GetValueOrDefault(id) < count)
        {
            return ScrapReply(context, "out.disenchantcard", 1);
        }
        holding[id] -= count;
        account.Money[Scrap] = account.Money.GetValueOrDefault(Scrap) + ((int?)card["disenchant_cost"] ?? 0) * count;
        return ScrapReply(context, "out.disenchantcard", 0);
    }

    /// <summary>Disenchants every copy above a card's max_count (a hero skill's is one).</summary>
    private static JsonObject AutoDisenchant(RequestContext context)
    {
        Account account = context.Account;
        int gained = 0;
        foreach (string id in account.Cards.Keys.ToList())
        {
            JsonObject? card = context.Catalogue.FindCard(id);
            int surplus = card == null ? 0 : Math.Max(account.Cards[id] - ((int?)card["max_count"] ?? 0), 0);
            account.Cards[id] -= surplus;
            gained += surplus * (card == null ? 0 : (int?)card["disenchant_cost"] ?? 0);
        }
        foreach (string id in account.HeroSkills.Keys.ToList())
        {
            JsonObject? skill = context.Catalogue.FindHeroSkill(id);
            int surplus = skill == null ? 0 : Math.Max(account.HeroSkills[id] - 1, 0);
            account.HeroSkills[id] -= surplus;
            gained += surplus * (skill == null ? 0 : (int?)skill["disenchant_cost"] ?? 0);
        }
        account.Money[Scrap] = account.Money.GetValueOrDefault(Scrap) + gained;
        return ScrapReply(context, "out.autodisenchant", 0);
    }

    private static DeckState? FindDeck(RequestContext context)
    {
        string? uid = LobbyReplies.Text(context.Request["uid"]);
        return context.Account.Decks.FirstOrDefault(d => d.Uid == uid);
    }

    /// <summary>The catalogue entry that card_name names, the account's holding of its kind and the most copies one may hold.</summary>
    private static (JsonObject? Card, Dictionary<string, int> Holding, int Max) Find(RequestContext context)
    {
        string id = LobbyReplies.Text(context.Request["card_name"]) ?? "";
        JsonObject? card = context.Catalogue.FindCard(id);
        if (card != null)
        {
            return (card, context.Account.Cards, int.MaxValue);
        }
        return (context.Catalogue.FindHeroSkill(id), context.Account.HeroSkills, 1);
    }

    private static int Count(RequestContext context)
    {
        return context.Request["count"] is JsonValue value && value.TryGetValue(out int count) ? count : 1;
    }

    private static JsonObject ScrapReply(RequestContext context, string type, int rc)
    {
        return Reply(type, rc, ("scrap", context.Account.Money.GetValueOrDefault(Scrap)), ("signature", LobbyReplies.Text(context.Request["signature"])));
    }

    private static JsonObject Reply(string type, int rc, params (string Key, JsonNode? Value)[] fields)
    {
        var reply = new JsonObject { ["type"] = type, ["rc"] = rc };
        foreach ((string key, JsonNode? value) in fields)
        {
            reply[key] = value;
        }
        return reply;
    }

    private static List<string> Ids(JsonNode? list)
    {
        return list is JsonArray array ? array.Select(LobbyReplies.Text).Where(s => s != null).Select(s => s!).ToList() : new List<string>();
    }
}
