// Stand-in for the game's server: the raid's replies (start with a ticket or credits, the draft of a commander, modules and cards, the map, moves, raid battles and their outcome, retreat, keep-alive).
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>
/// A raid is kept on its account (<see cref="Account.Raid"/>): first the draft (a commander, then
/// <see cref="Modules"/> modules, then cards up to the catalogue's min_card_collection), then the map, where
/// the fleet moves between liberated and neighbouring systems and fights the battles each system asks for.
/// A lost battle costs a fleet; the raid is lost with the last fleet and won with the finish system.
/// </summary>
public static class RaidReplies
{
    /// <summary>Modules a raid deck takes before the cards are offered.</summary>
    public const int Modules = 3;

    /// <summary>Choices in one offer of the draft.</summary>
    public const int OfferSize = 3;

    /// <summary>Fleets a raid starts with.</summary>
    public const int StartFleets = 3;

    public static void Register(IDictionary<string, Func<RequestContext, JsonObject?>> table)
    {
        table["in.startraid"] = StartRaid;
        table["in.raidchoice"] = Choice;
        table["in.raidmakechoice"] = MakeChoice;
        table["in.getraidcollection"] = Collection;
        table["in.finalizechoice"] = Finalize;
        table["in.raidmap"] = Map;
        table["in.raidmove"] = Move;
        table["in.raidsearchgame"] = SearchGame;
        table["in.pingraid"] = Ping;
        table["in.stopraid"] = StopRaid;
    }

    /// <summary>
    /// {itemid, signature}: a raid ticket pays first, else the store item (raid_keys, charged in credits) from the
    /// account's money; an item charged in real money is not paid here. rc 0 started, 1 a raid is already running,
    /// 3 not paid.
    /// </summary>
    private static JsonObject StartRaid(RequestContext context)
    {
        Account account = context.Account;
        string? itemId = LobbyReplies.Text(context.Request["itemid"]);
        int rc = 0;
        if (account.Raid != null)
        {
            rc = 1;
        }
        else if (account.RaidTickets > 0)
        {
            account.RaidTickets--;
        }
        else
        {
            JsonObject? item = itemId == null ? null : context.Catalogue.Store[itemId] as JsonObject;
            string currency = (string?)item?["charge_type"] ?? "";
            int price = (int?)item?["price"] ?? 0;
            if (item == null || (string?)item["items_type"] != "raid_keys" || (string?)item["charge_type"] != "credits" || account.Money.GetValueOrDefault(currency) < price)
            {
                rc = 3;
            }
            else
            {
                account.Money[currency] -= price;
            }
        }
        if (rc == 0)
        {
            account.Raid = new RaidRun();
            account.Raid.Offer.AddRange(account.Heroes.Select(h => h.Id));
        }
        return new JsonObject
        {
            ["type"] = "out.startraid",
            ["rc"] = rc,
            ["signature"] = LobbyReplies.Text(context.Request["signature"]),
            ["balance"] = Money(account),
        };
    }

    /// <summary>Where the raid stands: rc 0 drafting (the offer, whether the deck may be finished), 1 no raid, 2 on the map.</summary>
    private static JsonObject Choice(RequestContext context)
    {
        RaidRun? raid = context.Account.Raid;
        int rc = raid == null ? 1 : raid.Playing ? 2 : 0;
        return Offer("out.raidchoice", rc, raid, context);
    }

    /// <summary>
    /// {uid}: takes one of the offered choices into the deck and answers the next offer (rc 0); rc 1 no raid,
    /// 2 not on offer (the client asks for the offer again), 3 the draft is over.
    /// </summary>
    private static JsonObject MakeChoice(RequestContext context)
    {
        RaidRun? raid = context.Account.Raid;
        string? uid = LobbyReplies.Text(context.Request["uid"]);
        int rc = raid == null ? 1 : raid.Playing ? 3 : uid == null || !raid.Offer.Contains(uid) ? 2 : 0;
        if (rc == 0)
        {
            Catalogue catalogue = context.Catalogue;
            if (raid!.Hero == null)
            {
                raid.Hero = uid;
            }
            else if (catalogue.FindHeroSkill(uid!) != null)
            {
                raid.Skills.Add(uid!);
            }
            else
            {
                raid.Cards.Add(uid!);
            }
            NextOffer(raid, catalogue);
        }
        return Offer("out.raidmakechoice", rc, raid, context);
    }

    /// <summary>The raid deck as a "collection" (the commander by id): rc 0, or rc 1 with no raid.</summary>
    private static JsonObject Collection(RequestContext context)
    {
        RaidRun? raid = context.Account.Raid;
        if (raid == null)
        {
            return new JsonObject { ["type"] = "out.getraidcollection", ["rc"] = 1 };
        }
        var deck = new JsonObject
        {
            ["type"] = "collection",
            ["uid"] = "raid",
            ["name"] = "raid",
            ["hero"] = raid.Hero,
            ["cards"] = new JsonArray(raid.Cards.Select(c => (JsonNode?)c).ToArray()),
            ["skills"] = new JsonArray(raid.Skills.Select(s => (JsonNode?)s).ToArray()),
            ["basic"] = false,
            ["customizable"] = false,
        };
        return new JsonObject { ["type"] = "out.getraidcollection", ["rc"] = 0, ["collection"] = deck };
    }

    /// <summary>Ends the draft of a deck that may be finished and lays out the map: rc 0; rc 1 otherwise.</summary>
    private static JsonObject Finalize(RequestContext context)
    {
        RaidRun? raid = context.Account.Raid;
        int rc = raid != null && !raid.Playing && CanStart(raid, context.Catalogue) ? 0 : 1;
        if (rc == 0)
        {
            raid!.Playing = true;
            raid.Offer.Clear();
            LayOutMap(raid, context.Catalogue);
        }
        return new JsonObject { ["type"] = "out.finalizechoice", ["rc"] = rc };
    }

    /// <summary>The map (rc 0), rc 1 with no raid, rc 2 while the deck is drafted.</summary>
    private static JsonObject Map(RequestContext context)
    {
        RaidRun? raid = context.Account.Raid;
        if (raid == null || !raid.Playing)
        {
            return new JsonObject { ["type"] = "out.raidmap", ["rc"] = raid == null ? 1 : 2, ["systems"] = new JsonArray() };
        }
        return new JsonObject
        {
            ["type"] = "out.raidmap",
            ["rc"] = 0,
            ["start"] = raid.Start,
            ["finish"] = raid.Finish,
            ["current"] = raid.Current,
            ["fleets"] = raid.Fleets,
            ["systems"] = new JsonArray(raid.Systems.Select(s => (JsonNode?)SystemJson(s)).ToArray()),
            ["statistic"] = Statistic(raid),
        };
    }

    /// <summary>
    /// {system}: the fleet moves to a neighbour of its system when a liberated path leads to both (rc 0, then the
    /// raidreturnto push names where it is); rc 1 no raid, 3 not reachable or a battle is pending (the client loads
    /// the map again).
    /// </summary>
    private static JsonObject? Move(RequestContext context)
    {
        RaidRun? raid = context.Account.Raid;
        string? target = LobbyReplies.Text(context.Request["system"]);
        int rc = raid == null || !raid.Playing ? 1 : raid.Room == null && target != null && CanMove(raid, target) ? 0 : 3;
        var reply = new JsonObject { ["type"] = "out.raidmove", ["rc"] = rc };
        if (rc != 0)
        {
            return reply;
        }
        raid!.Current = target!;
        return ReplyThenPush(context, reply, new JsonObject { ["type"] = "raidreturnto", ["system"] = target });
    }

    /// <summary>
    /// A battle for the system the fleet is in, while it has battles left: rc 0, then the raidbattle push with the
    /// room the battle runs in; rc 1 no raid, 2 nothing to fight here, 3 the deck is still drafted.
    /// </summary>
    private static JsonObject? SearchGame(RequestContext context)
    {
        RaidRun? raid = context.Account.Raid;
        int rc = raid == null ? 1 : !raid.Playing ? 3 : CurrentSystem(raid).BattlesLeft <= 0 ? 2 : 0;
        var reply = new JsonObject { ["type"] = "out.raidsearchgame", ["rc"] = rc };
        if (rc != 0)
        {
            return reply;
        }
        raid!.Room ??= GameRoom.CreateRaid(context.State, context.Account, raid).RoomId;
        return ReplyThenPush(context, reply, BattlePush(context.Account));
    }

    /// <summary>Keep-alive of a running raid: rc 0 and the time is kept; rc 1 with no raid.</summary>
    private static JsonObject Ping(RequestContext context)
    {
        RaidRun? raid = context.Account.Raid;
        if (raid != null)
        {
            raid.LastPing = DateTimeOffset.UtcNow;
        }
        return new JsonObject { ["type"] = "out.pingraid", ["rc"] = raid == null ? 1 : 0 };
    }

    /// <summary>Retreat: the raid ends (rc 0, then the raidloss push with its totals and no new reward); rc 1 with no raid.</summary>
    private static JsonObject? StopRaid(RequestContext context)
    {
        RaidRun? raid = context.Account.Raid;
        var reply = new JsonObject { ["type"] = "out.stopraid", ["rc"] = raid == null ? 1 : 0 };
        if (raid == null)
        {
            return reply;
        }
        context.Account.Raid = null;
        return ReplyThenPush(context, reply, new JsonObject { ["type"] = "raidloss", ["rewards"] = new JsonObject(), ["statistic"] = Statistic(raid) });
    }

    /// <summary>
    /// The raid battle of the account ended (what the battle's server does at its end). A win takes a battle off the
    /// system and pays its rewards (updateraidsystem); the last battle liberates it and pays its prizes (raidprizes),
    /// and liberating the finish wins the raid (raidwin). A loss costs a fleet (updateraidfleets) and the last fleet
    /// loses the raid (raidloss). Returns the battle's raid rewards (the "rewards" of its result message), null when
    /// the account has no raid battle.
    /// </summary>
    public static JsonObject? BattleFinished(ServerState state, string uid, bool won)
    {
        var pushes = new List<JsonObject>();
        JsonObject? rewards = state.Read(s =>
        {
            Account? account = s.FindByUid(uid);
            RaidRun? raid = account?.Raid;
            if (raid == null || raid.Room == null)
            {
                return null;
            }
            raid.Room = null;
            var battleRewards = new JsonObject();
            if (won)
            {
                RaidPlanet system = CurrentSystem(raid);
                raid.Victories++;
                system.BattlesLeft--;
                Pay(account!, raid, system.Credits, system.Scrap, null);
                battleRewards["credits"] = system.Credits;
                battleRewards["scrap"] = system.Scrap;
                pushes.Add(new JsonObject { ["type"] = "updateraidsystem", ["rc"] = 0, ["system"] = SystemJson(system) });
                if (system.BattlesLeft == 0)
                {
                    foreach (RaidPlanetPrize prize in system.Prizes)
                    {
                        Pay(account!, raid, prize.Type == "moneyprize" ? prize.Count : 0, prize.Type == "scrapprize" ? prize.Count : 0, prize.Type == "cardprize" ? prize.CardId : null);
                        raid.Fleets += prize.Type == "fleetsprize" ? prize.Count : 0;
                    }
                    pushes.Add(new JsonObject { ["type"] = "raidprizes", ["rc"] = 0, ["objects"] = new JsonArray(system.Prizes.Select(p => (JsonNode?)PrizeJson(p)).ToArray()) });
                    system.Prizes.Clear();
                }
                if (system.Id == raid.Finish && system.BattlesLeft == 0)
                {
                    account!.Raid = null;
                    pushes.Add(new JsonObject { ["type"] = "raidwin", ["rewards"] = battleRewards.DeepClone(), ["statistic"] = Statistic(raid) });
                }
            }
            else
            {
                raid.Defeats++;
                raid.Fleets--;
                pushes.Add(new JsonObject { ["type"] = "updateraidfleets", ["rc"] = 0, ["shift"] = -1 });
                if (raid.Fleets <= 0)
                {
                    account!.Raid = null;
                    pushes.Add(new JsonObject { ["type"] = "raidloss", ["rewards"] = new JsonObject(), ["statistic"] = Statistic(raid) });
                }
            }
            return battleRewards;
        });
        foreach (JsonObject push in pushes)
        {
            state.Push(uid, push);
        }
        return rewards;
    }

    /// <summary>The raid battle's opponent left before it began: the account is searching again (raidrestartsearch), then gets a new battle.</summary>
    public static bool RestartSearch(ServerState state, string uid)
    {
        JsonObject? battle = state.Read(s =>
        {
            Account? account = s.FindByUid(uid);
            if (account?.Raid?.Room == null)
            {
                return null;
            }
            account.Raid.Room = GameRoom.CreateRaid(s, account, account.Raid).RoomId;
            return BattlePush(account);
        });
        return battle != null && state.Push(uid, new JsonObject { ["type"] = "raidrestartsearch", ["rc"] = 0 }) && state.Push(uid, battle);
    }

    /// <summary>The raid battle the account waits for is dropped from the queue (raidremovedfromqueue); the raid goes on.</summary>
    public static bool RemoveFromQueue(ServerState state, string uid)
    {
        bool removed = state.Read(s =>
        {
            RaidRun? raid = s.FindByUid(uid)?.Raid;
            if (raid?.Room == null)
            {
                return false;
            }
            raid.Room = null;
            return true;
        });
        return removed && state.Push(uid, new JsonObject { ["type"] = "raidremovedfromqueue", ["rc"] = 0 });
    }

    private static JsonObject BattlePush(Account account)
    {
        return new JsonObject { ["type"] = "raidbattle", ["user_id"] = account.Uid, ["room_id"] = account.Raid!.Room };
    }

    /// <summary>Sends the reply and then the pushes, in that order, on the account's socket (the handler then answers nothing).</summary>
    private static JsonObject? ReplyThenPush(RequestContext context, JsonObject reply, params JsonObject[] pushes)
    {
        context.State.Push(context.Account.Uid, reply);
        foreach (JsonObject push in pushes)
        {
            context.State.Push(context.Account.Uid, push);
        }
        return null;
    }

    private static JsonObject Offer(string type, int rc, RaidRun? raid, RequestContext context)
    {
        var objects = new JsonArray();
        if (rc == 0)
        {
            foreach (string uid in raid!.Offer)
            {
                objects.Add(uid);
            }
        }
        return new JsonObject
        {
            ["type"] = type,
            ["rc"] = rc,
            ["can_start"] = raid != null && !raid.Playing && CanStart(raid, context.Catalogue),
            ["objects"] = objects,
        };
    }

    private static bool CanStart(RaidRun raid, Catalogue catalogue)
    {
        return raid.Hero != null && raid.Skills.Count >= Modules && raid.Cards.Count >= DeckSize(catalogue);
    }

    private static int DeckSize(Catalogue catalogue) => (int)catalogue.Config["min_card_collection"]!;

    /// <summary>After the commander: modules of its faction until the deck has enough, then its faction's and neutral cards not yet at their max count.</summary>
    private static void NextOffer(RaidRun raid, Catalogue catalogue)
    {
        raid.Offer.Clear();
        string faction = (string?)catalogue.FindHero(raid.Hero!)?["faction"] ?? "";
        IEnumerable<string> choices;
        if (raid.Skills.Count < Modules)
        {
            choices = catalogue.HeroSkills.OfType<JsonObject>()
                .Where(s => (string?)s["faction"] == faction)
                .Select(s => (string)s["uniquestringid"]!);
        }
        else if (raid.Cards.Count < DeckSize(catalogue))
        {
            choices = catalogue.Cards.OfType<JsonObject>()
                .Where(c => ((string?)c["faction"] == faction || (string?)c["faction"] == "Neutral")
                    && raid.Cards.Count(id => id == (string?)c["uniquestringid"]) < ((int?)c["max_count"] ?? 3))
                .Select(c => (string)c["uniquestringid"]!);
        }
        else
        {
            return;
        }
        raid.Offer.AddRange(choices.OrderBy(_ => Random.Shared.Next()).Take(OfferSize));
    }

    /// <summary>
    /// The map: the start (the commander's faction, liberated), two first systems, one behind them and the finish
    /// (three battles); each won battle pays the system's credits and scrap, each liberation its prize.
    /// </summary>
    private static void LayOutMap(RaidRun raid, Catalogue catalogue)
    {
        string own = (string?)catalogue.FindHero(raid.Hero!)?["faction"] ?? "";
        List<string> enemies = catalogue.Factions.Where(f => f != own).ToList();
        string enemy(int i) => enemies.Count == 0 ? own : enemies[i % enemies.Count];
        List<string> cards = catalogue.Cards.OfType<JsonObject>().Where(c => (string?)c["faction"] == enemy(0)).Select(c => (string)c["uniquestringid"]!).ToList();
        raid.Systems.Clear();
        raid.Systems.Add(new RaidPlanet { Id = "sys_start", Name = "Haven", Faction = own, Difficulty = 0, Next = { "sys_vega", "sys_altair" } });
        raid.Systems.Add(new RaidPlanet { Id = "sys_vega", Name = "Vega", Faction = enemy(0), Difficulty = 1, Credits = 20, Scrap = 10, Next = { "sys_deneb" }, Prizes = { new RaidPlanetPrize("scrapprize", "prize_vega", 25) } });
        raid.Systems.Add(new RaidPlanet { Id = "sys_altair", Name = "Altair", Faction = enemy(1), Difficulty = 2, Credits = 30, Scrap = 15, Next = { "sys_deneb" }, Prizes = { new RaidPlanetPrize("moneyprize", "prize_altair", 50) } });
        raid.Systems.Add(new RaidPlanet { Id = "sys_deneb", Name = "Deneb", Faction = enemy(1), Difficulty = 1, Credits = 20, Scrap = 10, Next = { "sys_sirius" }, Prizes = { new RaidPlanetPrize("fleetsprize", "prize_deneb", 1) } });
        raid.Systems.Add(new RaidPlanet { Id = "sys_sirius", Name = "Sirius", Faction = enemy(0), Difficulty = 3, Credits = 50, Scrap = 25, Prizes = { new RaidPlanetPrize("cardprize", "prize_sirius", 1) { CardId = cards.FirstOrDefault() } } });
        foreach (RaidPlanet system in raid.Systems)
        {
            system.BattlesLeft = system.Difficulty == 2 ? 1 : system.Difficulty;
        }
        raid.Start = raid.Current = "sys_start";
        raid.Finish = "sys_sirius";
        raid.Fleets = StartFleets;
    }

    /// <summary>A neighbour (links go both ways) of the fleet's system that a path of liberated systems from the start reaches.</summary>
    private static bool CanMove(RaidRun raid, string target)
    {
        RaidPlanet current = CurrentSystem(raid);
        RaidPlanet? next = raid.Systems.FirstOrDefault(s => s.Id == target);
        return next != null && next != current && (current.Next.Contains(target) || next.Next.Contains(current.Id)) && Reached(raid).Contains(target) && Reached(raid).Contains(current.Id);
    }

    /// <summary>The systems a path from the start reaches, going on only past liberated ones.</summary>
    private static HashSet<string> Reached(RaidRun raid)
    {
        var reached = new HashSet<string>();
        var queue = new Queue<string>();
        queue.Enqueue(raid.Start);
        while (queue.Count > 0)
        {
            string id = queue.Dequeue();
            RaidPlanet system = raid.Systems.First(s => s.Id == id);
            if (!reached.Add(id) || system.BattlesLeft > 0)
            {
                continue;
            }
            foreach (RaidPlanet other in raid.Systems.Where(s => system.Next.Contains(s.Id) || s.Next.Contains(id)))
            {
                queue.Enqueue(other.Id);
            }
        }
        return reached;
    }

    private static RaidPlanet CurrentSystem(RaidRun raid) => raid.Systems.First(s => s.Id == raid.Current);

    /// <summary>Pays credits, scrap and a card to the account and counts them in the raid's totals.</summary>
    private static void Pay(Account account, RaidRun raid, int credits, int scrap, string? card)
    {
        account.Money["credits"] = account.Money.GetValueOrDefault("credits") + credits;
        account.Money["scrap"] = account.Money.GetValueOrDefault("scrap") + scrap;
        raid.Credits += credits;
        raid.Scrap += scrap;
        if (card != null)
        {
            account.Cards[card] = account.Cards.GetValueOrDefault(card) + 1;
            raid.CardsWon[card] = raid.CardsWon.GetValueOrDefault(card) + 1;
        }
    }

    private static JsonObject SystemJson(RaidPlanet system)
    {
        return new JsonObject
        {
            ["type"] = "raidsystem",
            ["rc"] = 0,
            ["id"] = system.Id,
            ["name"] = system.Name,
            ["faction"] = system.Faction,
            ["difficulty"] = system.Difficulty,
            ["battles"] = system.BattlesLeft,
            ["next"] = new JsonArray(system.Next.Select(n => (JsonNode?)n).ToArray()),
            ["bonuses"] = new JsonArray(system.Prizes.Select(p => (JsonNode?)PrizeJson(p)).ToArray()),
            ["rewards"] = new JsonObject { ["credits"] = system.Credits, ["scrap"] = system.Scrap },
        };
    }

    private static JsonObject PrizeJson(RaidPlanetPrize prize)
    {
        var json = new JsonObject { ["type"] = prize.Type, ["uid"] = prize.Uid, ["count"] = prize.Count };
        if (prize.CardId != null)
        {
            json["uniquestringid"] = prize.CardId;
        }
        return json;
    }

    /// <summary>The raid's totals in the RewardCollection shape (liberated planets count the start, as the client's map does).</summary>
    private static JsonObject Statistic(RaidRun raid)
    {
        var cards = new JsonObject();
        foreach (KeyValuePair<string, int> card in raid.CardsWon)
        {
            cards[card.Key] = card.Value;
        }
        return new JsonObject
        {
            ["credits"] = raid.Credits,
            ["scrap"] = raid.Scrap,
            ["victories"] = raid.Victories,
            ["defeats"] = raid.Defeats,
            ["liberated_planets"] = raid.Systems.Count(s => s.BattlesLeft == 0),
            ["cards"] = cards,
        };
    }

    private static JsonObject Money(Account account)
    {
        var money = new JsonObject();
        foreach (KeyValuePair<string, int> currency in account.Money)
        {
            money[currency.Key] = currency.Value;
        }
        return money;
    }
}

/// <summary>An account's raid: the draft, then the map with the fleet, and its totals so far.</summary>
public sealed class RaidRun
{
    /// <summary>False while the deck is drafted, true on the map.</summary>
    public bool Playing { get; set; }

    /// <summary>The commander (hero id); null until it is picked.</summary>
    public string? Hero { get; set; }

    /// <summary>Card ids, one entry per copy.</summary>
    public List<string> Cards { get; } = new();

    public List<string> Skills { get; } = new();

    /// <summary>The uids the draft offers now.</summary>
    public List<string> Offer { get; } = new();

    public List<RaidPlanet> Systems { get; } = new();

    public string Start { get; set; } = "";

    public string Finish { get; set; } = "";

    /// <summary>The system the fleet is in.</summary>
    public string Current { get; set; } = "";

    public int Fleets { get; set; }

    /// <summary>The room of the raid battle the account was sent to; null when none is pending.</summary>
    public string? Room { get; set; }

    public DateTimeOffset LastPing { get; set; }

    public int Victories { get; set; }

    public int Defeats { get; set; }

    public int Credits { get; set; }

    public int Scrap { get; set; }

    public Dictionary<string, int> CardsWon { get; } = new();
}

public sealed class RaidPlanet
{
    public required string Id { get; init; }

    public string Name { get; set; } = "";

    public string Faction { get; set; } = "";

    /// <summary>1 easy, 2 hard (one battle), 3 hardest (three battles); 0 the start.</summary>
    public int Difficulty { get; set; }

    public int BattlesLeft { get; set; }

    public List<string> Next { get; } = new();

    /// <summary>What liberating the system pays; emptied when it is paid.</summary>
    public List<RaidPlanetPrize> Prizes { get; } = new();

    /// <summary>What each won battle here pays.</summary>
    public int Credits { get; set; }

    public int Scrap { get; set; }
}

/// <summary>A prize of a system: scrapprize, moneyprize, fleetsprize or cardprize (with its card).</summary>
public sealed class RaidPlanetPrize
{
    public RaidPlanetPrize(string type, string uid, int count)
    {
        Type = type;
        Uid = uid;
        Count = count;
    }

    public string Type { get; }

    public string Uid { get; }

    public int Count { get; }

    public string? CardId { get; set; }
}
