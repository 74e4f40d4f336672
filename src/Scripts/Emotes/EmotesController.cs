/*
 * Loads a faction's emote list from Resources on its first request and caches it. The asset for
 * the current locale is tried before the default one. A missing, empty or non-object asset gives
 * an empty list.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Localization;
using UnityEngine;

namespace Assets.Scripts.Emotes
{
	/// <summary>
	/// Emote lists per commander faction (and "Common" for the tutorial), read from the text
	/// assets Emotes/&lt;faction&gt;[.&lt;locale&gt;] of the current locale: an object of
	/// id → [short message, full message].
	/// </summary>
	public class EmotesController : UnitySingleton<EmotesController>
	{
		public const string EMOTES_PATH = "Emotes/";
		public const string DEFAULT_LOCALE = "en";

		private readonly Dictionary<string, List<Emote>> _emotes = new Dictionary<string, List<Emote>>();

		public IEnumerable<Emote> GetEmotesList(string heroName)
		{
			// Lower-casing makes "Tech" and "tech" share one cache entry and one asset path. A
			// null name becomes the empty key.
			var key = heroName == null ? string.Empty : heroName.ToLower();
			List<Emote> emotes;
			if (!_emotes.TryGetValue(key, out emotes))
			{
				emotes = Load(key);
				// Empty lists are cached too, so a missing asset is not looked up again. The
				// cached list keeps the locale that was current when it was first loaded.
				_emotes[key] = emotes;
			}
			return emotes;
		}

		private static List<Emote> Load(string heroName)
		{
			var emotes = new List<Emote>();
			var locale = SimpleSingleton<LocalePrefs>.Instance.CurrentLocale;
			TextAsset asset = null;
			// For "en" or an unset locale the suffixed asset is skipped. Locale "de" tries
			// Emotes/tech.de first, then Emotes/tech.
			if (!string.IsNullOrEmpty(locale) && locale != DEFAULT_LOCALE)
			{
				asset = Resources.Load<TextAsset>(EMOTES_PATH + heroName + "." + locale);
			}
			if (asset == null)
			{
				asset = Resources.Load<TextAsset>(EMOTES_PATH + heroName);
			}
			if (asset == null || string.IsNullOrEmpty(asset.text))
			{
				return emotes;
			}

			var json = new JSONObject(asset.text);
			if (json.keys == null)
			{
				return emotes;
			}
			// keys and list run in parallel. An entry with a single text uses it for both forms,
			// and an entry with none gets empty texts.
			for (var i = 0; i < json.keys.Count; i++)
			{
				var texts = json.list[i];
				var shortMessage = texts.Count > 0 ? texts[0].str : string.Empty;
				var fullMessage = texts.Count > 1 ? texts[1].str : shortMessage;
				emotes.Add(new Emote(json.keys[i], shortMessage, fullMessage));
			}
			return emotes;
		}
	}
}
