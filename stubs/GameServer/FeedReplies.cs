// Stand-in for the game's server: the site's RSS news feed (/category/news/feed/), read by rsstester.
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer;

/// <summary>The news feed: one RSS item per news notification that every account holds (the ones sent to all).</summary>
public static class FeedReplies
{
    public static void Map(WebApplication app, ServerState state)
    {
        app.MapGet("/category/news/feed/", () => Results.Text(Feed(state), "application/rss+xml"));
    }

    public static string Feed(ServerState state)
    {
        List<JsonObject> news = state.Read(s =>
        {
            IReadOnlyList<Account> accounts = s.Accounts;
            return accounts.Count == 0 ? new List<JsonObject>() : accounts[0].Notifications
                .Where(n => (bool?)n["is_news"] == true)
                .Where(n => accounts.All(a => a.Notifications.Any(o => LobbyReplies.Text(o["uid"]) == LobbyReplies.Text(n["uid"]))))
                .Select(n => (JsonObject)n.DeepClone()).ToList();
        });
        XElement channel = new XElement("channel", new XElement("title", "News"));
        foreach (JsonObject n in news)
        {
            channel.Add(new XElement("item",
                new XElement("title", LobbyReplies.Text(n["description"]?["en"])),
                new XElement("link", LobbyReplies.Text(n["news_url"])),
                new XElement("description", LobbyReplies.Text(n["description"]?["en"]))));
        }
        return new XElement("rss", new XAttribute("version", "2.0"), channel).ToString();
    }
}
