/*
 * Singleton that loads rarity sprites from Resources when it is constructed and answers lookups by
 * name or rarity key. It keeps name-keyed maps for units, tactics and enemy units, module sprites
 * keyed by rarity 2 to 5, and a fallback empty sprite. It also maps keys to ids read from the
 * "rarity_ids" JSON asset, and keys to localized names. Lookups that miss return the fallback,
 * null, 0 or an empty string rather than throwing.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Localization;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class RarityStorage : SimpleSingleton<RarityStorage>
    {
        /// <summary>
        /// Holds the same path as SPRITES_DIRECTORY_UNIT, so the enemy unit and unit maps are
        /// loaded from one folder.
        /// </summary>
        public const string SPRITES_DIRECTORY_ENEMY_UNIT = "Rarity/Unit";
        public const string SPRITES_DIRECTORY_UNIT = "Rarity/Unit";
        public const string SPRITES_DIRECTORY_TACTIC = "Rarity/Tactic";
        public const string PathToSpritesForModules = "Modules/Rarity/";
        public const string EMPTY_RARITY_SPRITE_NAME = "Rarity/empty_rarity";

        public enum RarityType
        {
            EnemyUnit,
            Unit,
            Tactic
        }

        /// <summary>
        /// Fixed at 5, which matches the highest key in _rarityValues and in the module sprite map.
        /// </summary>
        public int MaxRarity
        {
            get { return 5; }
        }

        private const string RARITY_NAME_PREFIX = "rarity_name_";

        private Sprite _emptyRaritySprite;

        /// <summary>
        /// _ids is filled from the "rarity_ids" asset. _rarityValues accepts only the strings "0"
        /// to "5".
        /// </summary>
        private readonly Dictionary<string, string> _ids = new Dictionary<string, string>();
        private readonly Dictionary<string, int> _rarityValues = new Dictionary<string, int>();

        private readonly Dictionary<string, Sprite> _spritesEnemyUnit = new Dictionary<string, Sprite>();
        private readonly Dictionary<int, Sprite> _spritesModulesRarity = new Dictionary<int, Sprite>();
        private readonly Dictionary<string, Sprite> _spritesTactic = new Dictionary<string, Sprite>();
        private readonly Dictionary<string, Sprite> _spritesUnit = new Dictionary<string, Sprite>();

        public RarityStorage()
        {
            // Sprites are keyed by asset name, so two sprites with the same name in one folder
            // make Add throw.
            foreach (Sprite unitSprites in Resources.LoadAll<Sprite>(SPRITES_DIRECTORY_UNIT))
                _spritesUnit.Add(unitSprites.name, unitSprites);

            foreach (Sprite tacticSprites in Resources.LoadAll<Sprite>(SPRITES_DIRECTORY_TACTIC))
                _spritesTactic.Add(tacticSprites.name, tacticSprites);

            foreach (Sprite enemyUnitSprites in Resources.LoadAll<Sprite>(SPRITES_DIRECTORY_UNIT))
                _spritesEnemyUnit.Add(enemyUnitSprites.name, enemyUnitSprites);

            // Only rarities 2 to 5 get module sprites. Rarities 0 and 1 have no entry, so
            // GetSpriteForModule returns null for them.
            _spritesModulesRarity.Add(5, Resources.Load<Sprite>(PathToSpritesForModules + "paragon-round"));
            _spritesModulesRarity.Add(4, Resources.Load<Sprite>(PathToSpritesForModules + "heroic-round"));
            _spritesModulesRarity.Add(3, Resources.Load<Sprite>(PathToSpritesForModules + "elite-round"));
            _spritesModulesRarity.Add(2, Resources.Load<Sprite>(PathToSpritesForModules + "ordinary"));

            _emptyRaritySprite = Resources.Load<Sprite>(EMPTY_RARITY_SPRITE_NAME);

            // If the asset is missing, _ids stays empty and GetId returns an empty string for
            // every key. Each JSON field's str value is stored under its key.
            TextAsset cardIdJson = Resources.Load<TextAsset>("rarity_ids");
            if (cardIdJson != null)
            {
                JSONObject idJSNobject = new JSONObject(cardIdJson.text);
                foreach (string key in idJSNobject.keys)
                    _ids.Add(key, idJSNobject[key].str);
            }

            // Only these six strings parse. Any other key, such as "7" or "rare", makes
            // RarityValue return 0.
            _rarityValues["0"] = 0;
            _rarityValues["1"] = 1;
            _rarityValues["2"] = 2;
            _rarityValues["3"] = 3;
            _rarityValues["4"] = 4;
            _rarityValues["5"] = 5;
        }

        public string GetName(string key)
        {
            return Strings.Instance.GetString(RARITY_NAME_PREFIX + key);
        }

        public string GetId(string key)
        {
            if (_ids.ContainsKey(key))
                return _ids[key];

            return string.Empty;
        }

        public int RarityValue(string key)
        {
            if (_rarityValues.ContainsKey(key))
                return _rarityValues[key];

            return 0;
        }

        /// <summary>
        /// "4" maps to 4 and returns the heroic-round sprite. "1", or a key that does not parse and
        /// becomes 0, finds no entry and returns null.
        /// </summary>
        public Sprite GetSpriteForModule(string key)
        {
            Sprite mySprite = null;

            int rarity = RarityValue(key);
            bool isHasKey = _spritesModulesRarity.TryGetValue(rarity, out mySprite);
            if (!isHasKey)
                return null;

            return mySprite;
        }

        /// <summary>
        /// Lookup order: a null name gives the empty sprite; when isCard is false, name + "_unit"
        /// is tried first ("3" becomes "3_unit"); then the plain name; then the empty sprite. Enum
        /// values not listed use the unit map.
        /// </summary>
        public Sprite GetSprite(string name, RarityType type, bool isCard = true)
        {
            if (name == null)
                return _emptyRaritySprite;

            Dictionary<string, Sprite> storage = null;

            switch (type)
            {
                case RarityType.Tactic:
                    storage = _spritesTactic;
                    break;
                case RarityType.EnemyUnit:
                    storage = _spritesEnemyUnit;
                    break;
                case RarityType.Unit:
                    storage = _spritesUnit;
                    break;
                default:
                    storage = _spritesUnit;
                    break;
            }

            string respriteUnitName = name + "_unit";
            if (!isCard && storage.ContainsKey(respriteUnitName))
            {
                return storage[respriteUnitName];
            }

            if (storage.ContainsKey(name))
                return storage[name];

            return _emptyRaritySprite;
        }
    }
}
