/*
 * Singleton that supplies localized rank names and rank sprites. Its constructor registers with
 * LocalePrefs as an observer and preloads every image in the "ranks" resource collection, keyed by
 * collection key. GetRankName reads the strings on every call instead of caching them.
 */
using System.Collections.Generic;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Localization;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class RanksStorage : SimpleSingleton<RanksStorage>, IObserver
    {
        public const string BIG_SPRITES_COLLECTION = "ranks";
        Dictionary<string, Sprite> _bigSprites = new Dictionary<string, Sprite>();

        public RanksStorage()
        {
            SimpleSingleton<LocalePrefs>.Instance.RegisterObserver(this);
            // Dictionary.Add throws if the collection lists the same key twice.
            foreach (string key in SimpleSingleton<ResourceManager>.Instance.GetCollectionKeys(BIG_SPRITES_COLLECTION, ResourceType.IMAGE))
                _bigSprites.Add(key, SimpleSingleton<ResourceManager>.Instance.Load<Sprite>(BIG_SPRITES_COLLECTION, key));
        }

        public string GetRankName(int num)
        {
            // For num 7 the key is "rank_name_7". A missing or empty string falls back to the
            // "unknown" string, and either result gets its first letter upper-cased.
            string key = "rank_name_" + num;
            string rankName = SimpleSingleton<Strings>.Instance.GetString(key);
            if (string.IsNullOrEmpty(rankName))
            {
                rankName = SimpleSingleton<Strings>.Instance.GetString("unknown"); 
            }
            return SimpleSingleton<CaseTranslator>.Instance.TranslateCase(rankName, CaseTranslator.Case.MakeFirstLetterUpper);
        }

        /// <summary>
        /// Delegates to GetBigSprite, so a null or unknown name returns null.
        /// </summary>
        public Sprite GetSprite(string name)
        {
            if (name == null)
                return null;
            return GetBigSprite(name);
        }

        public Sprite GetBigSprite(string name)
        {
            if (name == null)
                return null;
            Dictionary<string, Sprite> sprites = _bigSprites;
            if (sprites.ContainsKey(name))
                return sprites[name];
            else
                return null;
        }

        public void Notify()
        {
        }
    }
}
