/*
 * Record of one translation key with its default message and a map from server locale code to
 * localized text. The translation responses fill it, and it cannot be changed after construction.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace

namespace Assets.Scripts.Game.Data.Translation
{
	public class TranslationInfo
	{
		public TranslationInfo(string key, string message, Dictionary<string, string> locales)
		{
			Key = key;
			Message = message;
			Locales = locales;
		}

		public string Key
		{
			get;
			private set;
		}

		public string Message
		{
			get;
			private set;
		}

		public Dictionary<string, string> Locales
		{
			get;
			private set;
		}
	}
}
