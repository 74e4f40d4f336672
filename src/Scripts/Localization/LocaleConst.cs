using System.Collections.Generic;

namespace Assets.Scripts.Localization
{
    /// <summary>
    /// The client's locales, their names and the codes the server uses for them.
    /// </summary>
    public static class LocaleConst
    {
        public const string DEFAULT_LOCALE = "en";

        public static readonly List<string> LocalesList = new List<string> { "en", "ru", "fr", "de", "it", "es", "jp" };

        private static readonly Dictionary<string, string> Descriptions = new Dictionary<string, string>
        {
            { "en", "English" },
            { "ru", "Russian" },
            { "fr", "French" },
            { "de", "German" },
            { "it", "Italian" },
            { "es", "Spanish" },
            { "jp", "Japanese" }
        };

        /// <summary>
        /// The server names Japanese "ja"; the other codes are the same on both sides.
        /// </summary>
        public static string GetServerLocaleCodeByClientLocaleCode(string clientCode)
        {
            return clientCode == "jp" ? "ja" : clientCode;
        }

        public static string GetLocaleDescription(string clientCode)
        {
            string description;
            return Descriptions.TryGetValue(clientCode, out description) ? description : clientCode;
        }
    }
}
