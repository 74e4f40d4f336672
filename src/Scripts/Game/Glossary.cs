using Assets.Scripts.Engine;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Rules texts of card effects, read from the localized strings under "glossary_" plus the
    /// effect key.
    /// </summary>
    public class Glossary : UnitySingleton<Glossary>
    {
        private const string KEY_PREFIX = "glossary_";

        /// <summary>
        /// Empty when the effect has no glossary text.
        /// </summary>
        public string EffectWithKey(string effectKey)
        {
            if (string.IsNullOrEmpty(effectKey))
            {
                return string.Empty;
            }
            string key = KEY_PREFIX + effectKey.ToLower();
            string text = SimpleSingleton<Strings>.Instance.GetString(key);
            return string.IsNullOrEmpty(text) || text == key ? string.Empty : text;
        }
    }
}
