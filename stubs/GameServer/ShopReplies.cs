// Stand-in for the game's server: the shop's replies (purchases with the account's money, weekly card offers, boosters, promo codes, e-mail grant).
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>
/// Purchases with in-game money are paid from the account's money; items charged in real money are
/// never paid here (the billing stand-ins refuse them), so their orders are refused.
/// </summary>
public static class ShopReplies
{
    /// <summary>What a purchase whose charge the stand-in cannot take answers (not enough money, real money, unknown item).</summary>
    public const int RcRefused = 1;

    public static void Register(IDictionary<string, Func<RequestContext, JsonObject?>> table)
    {
        table["in.buyitem"] = BuyItem;
        table["in.openbooster"] = OpenBooster;
        table["in.usepromocode"] = UsePromoCode;
        table["in.grantemail"] = GrantEmail;
    }

    /// <summary>
    /// An order {id,count} of a store item; the reply's "result" is the nested reward message
    /// (boosterreward) and "odd_money" the money left. An order of a weekly offer (offer_id) buys
    /// its card once, and out.buyoffer follows with the same rc.
    /// </summary>
    private static JsonObject BuyItem(RequestContext context)
    {
        Account account = context.Account;
        JsonObject? order = context.Request["order"] as JsonObject;
        string? id = LobbyReplies.Text(order?["id"]);
        int count = order?["count"] is JsonValue value && value.TryGetValue(out int n) ? n : 1;
        string? offerId = LobbyReplies.Text(order?["offer_id"]);
        JsonObject? offer = account.Offers.FirstOrDefault(o => offerId != null && LobbyReplies.Text(o["offer_id"]) == offerId
            && LobbyReplies.Text(o["item_id"]) == id && (bool?)o["purchasable"] == true);
        JsonObject? item = id == null ? null : context.Catalogue.Store[id] as JsonObject;
        string currency = (string?)item?["charge_type"] ?? "";
        int price = ((int?)item?["price"] ?? 0) * count;
        if (item == null || count <= 0 || (string?)item["charge_type"] != "credits" || account.Money.GetValueOrDefault(currency) < price
            || ((offerId != null || (string?)item["items_type"] == "cards") && offer == null))
        {
            BuyOffer(context, offerId, RcRefused);
            return new JsonObject { ["type"] = "out.buyitem", ["rc"] = RcRefused, ["itemid"] = id, ["odd_money"] = Money(account) };
        }
        account.Money[currency] -= price;
        int quantity = ((int?)item["quantity"] ?? 1) * count;
        JsonObject? result = null;
        switch ((string?)item["items_type"])
        {
            case "boosters":
                account.Boosters += quantity;
                result = new JsonObject { ["type"] = "boosterreward", ["count"] = quantity };
                break;
            case "raid_keys":
                account.RaidTickets += quantity;
                break;
            case "cards":
                string card = (string)offer!["item_data"]!["uniquestringid"]!;
                account.Cards[card] = account.Cards.GetValueOrDefault(card) + quantity;
                offer["purchasable"] = false;
                break;
        }
        BuyOffer(context, offerId, 0);
        return LobbyReplies.WithUserState(context, new JsonObject { ["type"] = "out.buyitem", ["rc"] = 0, ["itemid"] = id, ["odd_money"] = Money(account), ["result"] = result });
    }

    /// <summary>Pushes out.buyoffer after an offer's order: rc 0 has the client reload its cards, another rc the offers.</summary>
    private static void BuyOffer(RequestContext context, string? offerId, int rc)
    {
        if (offerId != null)
        {
            context.State.Push(context.Account.Uid, new JsonObject { ["type"] = "out.buyoffer", ["rc"] = rc });
        }
    }

    /// <summary>Opens one of the account's boosters: booster_size cards drawn from the catalogue join the collection.</summary>
    private static JsonObject OpenBooster(RequestContext context)
    {
        Account account = context.Account;
        if (account.Boosters <= 0)
        {
            return new JsonObject { ["type"] = "out.openbooster", ["rc"] = RcRefused, ["cards"] = new JsonArray() };
        }
        account.Boosters--;
        List<string> ids = context.Catalogue.CardIds.ToList();
        var cards = new JsonArray();
        for (int i = 0; i < context.Catalogue.BoosterSize; i++)
        {
            string id = ids[Random.Shared.Next(ids.Count)];
            account.Cards[id] = account.Cards.GetValueOrDefault(id) + 1;
            cards.Add(id);
        }
        return new JsonObject { ["type"] = "out.openbooster", ["rc"] = 0, ["cards"] = cards };
    }

    /// <summary>
    /// A code of the catalogue's promocodes, once per account: rc 1 an unknown code, rc 2 one already used. Rewards
    /// are money, boosters, card backs ("shirts", pushed as out.availableshirts) or a referral status. Another
    /// account's referral code is answered as one (out.usereferralcode).
    /// </summary>
    private static JsonObject UsePromoCode(RequestContext context)
    {
        Account account = context.Account;
        string code = LobbyReplies.Text(context.Request["promocode"]) ?? "";
        JsonObject? rewards = context.Catalogue.PromoCodes[code] as JsonObject;
        Account? mentor = rewards == null ? context.State.Accounts.FirstOrDefault(a => SocialReplies.ReferralCode(a) == code) : null;
        if (mentor != null)
        {
            return SocialReplies.UseReferralCode(context, mentor);
        }
        int rc = rewards == null ? 1 : account.UsedPromoCodes.Contains(code) ? 2 : 0;
        if (rc == 0)
        {
            account.UsedPromoCodes.Add(code);
            foreach (KeyValuePair<string, JsonNode?> reward in rewards!)
            {
                if (reward.Key == "shirts")
                {
                    account.Shirts.UnionWith(reward.Value!.AsArray().Select(s => (string)s!));
                    context.State.Push(account.Uid, LobbyReplies.AvailableShirts(context));
                }
                else if (reward.Key == "referral_status")
                {
                    account.ReferralStatus = (string)reward.Value!;
                }
                else if (reward.Key == "boosters")
                {
                    account.Boosters += (int)reward.Value!;
                }
                else
                {
                    account.Money[reward.Key] = account.Money.GetValueOrDefault(reward.Key) + (int)reward.Value!;
                }
            }
        }
        return LobbyReplies.WithUserState(context, new JsonObject
        {
            ["type"] = "out.usepromocode",
            ["rc"] = rc,
            ["rewards"] = rc == 0 ? rewards!.DeepClone() : new JsonObject(),
            ["signature"] = LobbyReplies.Text(context.Request["signature"]),
        });
    }

    /// <summary>Grants an e-mail address to the account when it looks like one.</summary>
    private static JsonObject GrantEmail(RequestContext context)
    {
        string? address = LobbyReplies.Text(context.Request["address"]);
        int rc = address != null && address.Contains('@') ? 0 : 1;
        if (rc == 0)
        {
            context.Account.Email = address!;
        }
        return new JsonObject { ["type"] = "out.grantemail", ["rc"] = rc, ["address"] = address };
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
