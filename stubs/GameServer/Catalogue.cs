// Stand-in for the game's server: the card catalogue it ships (Data/catalogue.json, embedded), read once and handed out as JSON copies.
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>
/// The static game data: cards, heroes, hero skills and their descriptions, factions, modes,
/// default decks, store items, weekly offers, quest templates, achievements, texts and what a new account starts
/// with. Every accessor returns a fresh copy, so callers may change what they get.
/// </summary>
public sealed class Catalogue
{
    private readonly JsonObject _root;

    private Catalogue(JsonObject root)
    {
        _root = root;
    }

    /// <summary>Reads the catalogue embedded in this assembly.</summary>
    public static Catalogue LoadEmbedded()
    {
        Assembly assembly = typeof(Catalogue).Assembly;
        using Stream stream = assembly.GetManifestResourceStream("GameServer.catalogue.json")
            ?? throw new InvalidOperationException("The embedded catalogue is missing.");
        using var reader = new StreamReader(stream);
        return Parse(reader.ReadToEnd());
    }

    /// <summary>Reads a catalogue from JSON text (comment lines allowed).</summary>
    public static Catalogue Parse(string text)
    {
        var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        JsonObject root = JsonNode.Parse(text, null, options)?.AsObject()
            ?? throw new InvalidOperationException("The catalogue is not a JSON object.");
        return new Catalogue(root);
    }

    public string Version => (string)_root["version"]!;

    public int CurrentSeason => (int)_root["current_season"]!;

    public JsonObject Config => Object("config");

    public JsonObject Starter => Object("starter");

    public IReadOnlyList<string> Tutorials => Strings("tutorials");

    public IReadOnlyList<string> Factions => Strings("factions");

    public IReadOnlyList<string> Modes => Strings("modes");

    public IReadOnlyList<string> Shirts => Strings("shirts");

    public IReadOnlyList<string> Avatars => Strings("avatars");

    public IReadOnlyList<string> BaseHeroSkills => Strings("base_hero_skills");

    public JsonArray Cards => Array("cards");

    public JsonArray Heroes => Array("heroes");

    public JsonArray Skills => Array("skills");

    public JsonArray HeroSkills => Array("hero_skills");

    public JsonArray DefaultCollections => Array("default_collections");

    public JsonArray Quests => Array("quests");

    public JsonObject Store => Object("store");

    public JsonObject PromoCodes => Object("promocodes");

    /// <summary>The weekly card offers every account is given, each in the shape CardOffer reads (without expires_in).</summary>
    public JsonArray Offers => Array("offers");

    public int BoosterSize => (int)_root["booster_size"]!;

    public JsonArray Achievements => Array("achievements");

    public JsonObject Referral => Object("referral");

    public JsonArray HeroLevels => Array("hero_levels");

    public JsonObject LocalizationTexts => Object("localization_texts");

    public JsonObject Translations => Object("translations");

    public JsonArray Videos => Array("videos");

    /// <summary>The news and notices that every account is sent once, on signing in.</summary>
    public JsonArray Notices => Array("notices");

    /// <summary>The won battle after which the server asks the player to rate the game.</summary>
    public int RateAfterWins => (int)_root["rate_after_wins"]!;

    public IEnumerable<string> CardIds => Cards.Select(c => (string)c!["uniquestringid"]!);

    public JsonObject? FindCard(string id) => FindBy(Cards, id);

    public JsonObject? FindHero(string id) => FindBy(Heroes, id);

    public JsonObject? FindHeroSkill(string id) => FindBy(HeroSkills, id);

    public JsonObject? FindQuest(string id) => FindBy(Quests, id);

    public JsonObject? FindDefaultCollection(string uid)
    {
        return (JsonObject?)DefaultCollections.OfType<JsonObject>().FirstOrDefault(d => (string?)d["uid"] == uid)?.DeepClone();
    }

    private static JsonObject? FindBy(JsonArray items, string id)
    {
        return (JsonObject?)items.OfType<JsonObject>().FirstOrDefault(o => (string?)o["uniquestringid"] == id)?.DeepClone();
    }

    private JsonObject Object(string key) => (JsonObject)_root[key]!.DeepClone();

    private JsonArray Array(string key) => (JsonArray)_root[key]!.DeepClone();

    private IReadOnlyList<string> Strings(string key) => _root[key]!.AsArray().Select(n => (string)n!).ToList();
}
