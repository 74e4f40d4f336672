/*
 * On start, rewrites each listed hero's emote file in both English and Russian. For each emote it
 * stores a two-element JSON array of its short and full messages, keyed by the emote's Id.
 */
using System.IO;
using Assets.Scripts.Emotes;
using Assets.Scripts.Engine;
using Assets.Scripts.Localization;
using UnityEngine;

namespace Assets.Scripts.Temp
{
	public class ChangeEmotesFileStructure : MonoBehaviour
	{
		void Start()
		{
			RefactorEmotes("annunaki");
			RefactorEmotes("consortium");
			RefactorEmotes("hajirgog");
			RefactorEmotes("hierarchy");
			RefactorEmotes("shanti");
			RefactorEmotes("terran");
		}

		private void RefactorEmotes(string heroName)
		{
			var localizations = new[] { "en", "ru" };
			foreach (var localization in localizations)
			{
				// The locale is set before the emotes list is read.
				SimpleSingleton<LocalePrefs>.Instance.CurrentLocale = localization;

				// Destroys the controller's object after the locale switch, before the list is
				// read again through Instance.
				DestroyImmediate(UnitySingleton<EmotesController>.Instance.gameObject);
				JSONObject refactoredJsonObject = new JSONObject();

				foreach (var emote in UnitySingleton<EmotesController>.Instance.GetEmotesList(heroName))
				{
					JSONObject emoteJsonObject = new JSONObject();
					emoteJsonObject.Add(emote.ShortMessage);
					emoteJsonObject.Add(emote.FullMessage);
					
					refactoredJsonObject.AddField(emote.Id, emoteJsonObject);
				}

				Debug.LogError(refactoredJsonObject.ToString(true));
				// English files have no suffix, so terran gives
				// "Assets/Resources/Emotes/terran.txt" and
				// "Assets/Resources/Emotes/terran.ru.txt".
				string path = "Assets/Resources/Emotes/" + heroName + (localization == "en" ? string.Empty : "." + localization) + ".txt";
				File.Delete(path);
				File.WriteAllText(path, refactoredJsonObject.ToString(true));
			}
		}
	}
}
