// Stand-in for the game's server: the main socket's match search against a bot (in.playbot), answered with a room of the game socket.
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>
/// in.playbot {collection} or {faction}: makes a room (see <see cref="GameRoom"/>) for the account's deck
/// against a bot that plays a default deck, and answers out.searchgame {rc, user_id, room_id, signature}.
/// rc 404: no such deck of the account; rc 4: the deck holds fewer cards than the catalogue's minimum.
/// </summary>
public static class GameReplies
{
    public static void Register(IDictionary<string, Func<RequestContext, JsonObject?>> table)
    {
        table["in.playbot"] = PlayBot;
    }

    private static JsonObject PlayBot(RequestContext context)
    {
        Account account = context.Account;
        string? collection = LobbyReplies.Text(context.Request["collection"]);
        string? faction = LobbyReplies.Text(context.Request["faction"]);
        DeckState? deck = collection != null
            ? account.Decks.FirstOrDefault(d => d.Uid == collection)
            : account.Decks.FirstOrDefault();
        if (deck == null)
        {
            return new JsonObject { ["type"] = "out.searchgame", ["rc"] = 404 };
        }
        int minimum = (int?)context.Catalogue.Config["min_card_collection"] ?? 0;
        if (deck.Cards.Count < minimum)
        {
            return new JsonObject { ["type"] = "out.searchgame", ["rc"] = 4 };
        }
        GameRoom room = GameRoom.Create(context.State, account, deck, faction);
        account.OpenedRoom = (room.RoomId, room.UserId);
        return new JsonObject
        {
            ["type"] = "out.searchgame",
            ["rc"] = 0,
            ["user_id"] = room.UserId,
            ["room_id"] = room.RoomId,
            ["signature"] = "play_with_bot",
        };
    }
}
