using Assets.Scripts.Engine;

namespace Assets.Scripts.Localization
{
    public static class LocalizationHelper
    {
        /// <summary>
        /// The text of a key as it is stored.
        /// </summary>
        public static string GetString(string key)
        {
            return GetString(key, CaseTranslator.Case.AsIs);
        }

        /// <summary>
        /// The text of a key in the given letter case.
        /// </summary>
        public static string GetString(string key, CaseTranslator.Case textCase)
        {
            return SimpleSingleton<CaseTranslator>.Instance.TranslateCase(SimpleSingleton<Strings>.Instance.GetString(key), textCase);
        }
    }
}
