using System.Collections.Generic;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Localization
{
    /// <summary>
    /// The game's texts by key, as the server's localization messages and the caches supply them. A key
    /// with no text yet reads as itself.
    /// </summary>
    public class Strings : SimpleSingleton<Strings>
    {
        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

        public string GetString(string key)
        {
            if (key == null)
            {
                return string.Empty;
            }
            string value;
            return _strings.TryGetValue(key, out value) ? value : key;
        }

        /// <summary>
        /// Replaces the texts of the given keys and adds the new ones.
        /// </summary>
        public void OverrideStrings(Dictionary<string, string> strings)
        {
            foreach (KeyValuePair<string, string> pair in strings)
            {
                _strings[pair.Key] = pair.Value;
            }
        }

        public IEnumerable<string> GetStringsWithPrefix(string prefix)
        {
            List<string> result = new List<string>();
            foreach (KeyValuePair<string, string> pair in _strings)
            {
                if (pair.Key.StartsWith(prefix))
                {
                    result.Add(pair.Value);
                }
            }
            return result;
        }
    }
}
