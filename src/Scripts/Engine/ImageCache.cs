/*
 * Caches card and faction sprites loaded through ResourceManager, keyed by the requested key.
 * CreateSprite and CreateSpriteWithDefault check the main list first, then load through
 * TextureForKey and store the result, even a null one. In restriction mode, CheckSprites empties
 * the list before it passes twelve entries, and small-sprite requests go straight to
 * SmallTextureForKey. SetRestrictionMode turns the limit on, and ClearCache turns it off while
 * releasing memory. The instance ticks through MonoBehaviourMessagesManager until the small-card
 * collection and the card list are ready, then hands the list to LoadSmallSprites once and
 * unsubscribes.
 */
namespace Assets.Scripts.Engine
{
    using System.Collections.Generic;
    using System.Linq;
    using Assets.Scripts.AssetManagement;
    using Assets.Scripts.add_components;
    using Assets.Scripts.Engine.MonoBehaviourSimulation;
    using Assets.Scripts.Game.Data;
    using Assets.Scripts.Serialization;

    using UnityEngine;

    public class ImageCache : SimpleSingleton<ImageCache>, IUpdatable
    {
        #region Nested classes

        /// <summary>
        /// Pairs a lookup key with its loaded sprite. The sprite can be null when loading found
        /// nothing, and it is cached that way.
        /// </summary>
        private class SpriteInfo
        {
            public SpriteInfo(string spriteKey, Sprite sprite)
            {
                SpriteKey = spriteKey;
                Sprite = sprite;
            }

            public string SpriteKey { get; private set; }

            public Sprite Sprite { get; private set; }
        }

        #endregion

        #region Delegates

        public delegate void TextureSetter(Texture texture);

        #endregion

        #region Enums

        /// <summary>
        /// Simple caches without a bound. WithRestriction makes CheckSprites flush the cache and
        /// sends small-sprite requests to the small-card collection.
        /// </summary>
        private enum CachingMode
        {
            Simple,

            WithRestriction
        }

        public enum TextureType
        {
            Unknown,

            Faction,

            Card,

            Shirts,

            CardTactic,

            CardUnit,

            /// <summary>
            /// Tactic, Artifact and Spell share CardTactic's value, and Module shares CardUnit's,
            /// so a switch case on the card value also catches its aliases.
            /// </summary>
            Tactic = CardTactic,

            Artifact = CardTactic,

            Spell = CardTactic,

            Module = CardUnit
        }

        #endregion

        #region Constants

        public const string IMAGE_CACHE_KEY = "imgcache";
        public const string DEFAULTS_COLLECTION = "defaults";
        public const string TACTIC_DEFAULT = "tactic_default";
        public const string UNIT_DEFAULT = "unit_default";

        /// <summary>
        /// In restriction mode, the main list holds at most this many entries before CheckSprites
        /// clears it.
        /// </summary>
        private const int MAX_CARDS_IN_CACHE_COUNT = 12;
        private const int PREVIEW_IMAGE_MAX_SIZE = 128;

        public const string SMALL_CARD_PREFIX = "SmallCardTextures";

        #endregion

        #region Variables

        /// <summary>
        /// The main cache is searched linearly by key. An entry with a null sprite stops that key
        /// from being loaded again until the list is cleared.
        /// </summary>
        private readonly List<SpriteInfo> _sprites = new List<SpriteInfo>();

        /// <summary>
        /// Preview cache, filled only by LoadSmallSprites. ClearCache leaves it intact.
        /// </summary>
        private readonly List<SpriteInfo> _previewSprites = new List<SpriteInfo>();

        /// <summary>
        /// Starts as Simple, the enum's default, until SetRestrictionMode is called.
        /// </summary>
        private CachingMode _currentMode;

        private bool _enableCache;

        /// <summary>
        /// Makes UpdateT hand the card list over only once.
        /// </summary>
        private bool _smallSpritesLoadedFromUpdate = false;

        private Sprite _tacticDefault;
        private Sprite _unitDefault;

        #endregion

        #region Constructors

        /// <summary>
        /// Subscribing here starts UpdateT ticks as soon as the instance exists. The two default
        /// sprites are loaded once and reused as fallbacks.
        /// </summary>
        public ImageCache()
        {
            MonoBehaviourMessagesManager.Instance.Subscribe(this);

            _tacticDefault = ResourceManager.Instance.Load<Sprite>(DEFAULTS_COLLECTION, TACTIC_DEFAULT);
            _unitDefault = ResourceManager.Instance.Load<Sprite>(DEFAULTS_COLLECTION, UNIT_DEFAULT);
        }

        #endregion

        public Sprite TacticDefault { get { return _tacticDefault; } }

        public Sprite UnitDefault { get { return _unitDefault; } }

        public int SpritesLoadedCount
        {
            get
            {
                return _sprites.Count;
            }
        }

        public Sprite CreateSprite(string key, bool smallSprite = false)
        {
            return CreateSprite(key, TextureType.Card, smallSprite);
        }

        public Sprite CreateSprite(string key, TextureType type, bool smallSprite = false)
        {
            // In restriction mode, small requests load from the small-card collection on every
            // call and never touch either cache list.
            if (smallSprite && _currentMode == CachingMode.WithRestriction)
            {
                return GetSmallSprite(key, type);
            }

            // A hit returns the stored sprite without reloading, even if that sprite is null.
            if (_sprites.Any(t => t.SpriteKey == key))
            {
                return _sprites.First(t => t.SpriteKey == key).Sprite;
            }

            // Runs before the add below, so a flush never discards the new entry. With 12 entries
            // stored, the list is cleared and the new sprite becomes entry 1.
            CheckSprites();

            var sprite = TextureForKey(key, null, type);
            _sprites.Add(new SpriteInfo(key, sprite));

            return sprite;
        }

        /// <summary>
        /// Like CreateSprite, but it always loads as a Card. When nothing is found, it falls back
        /// to a default chosen by defaultTextureType, and that fallback is cached under the key.
        /// </summary>
        public Sprite CreateSpriteWithDefault(string key, TextureType defaultTextureType = TextureType.Unknown, bool smallSprite = false)
        {
            if (smallSprite && _currentMode == CachingMode.WithRestriction)
            {
                return GetSmallSprite(key, defaultTextureType);
            }

            if (_sprites.Any(t => t.SpriteKey == key))
            {
                return _sprites.First(t => t.SpriteKey == key).Sprite;
            }

            CheckSprites();
            var sprite = TextureForKey(key, null, TextureType.Card);

            if (sprite == null)
            {
                switch (defaultTextureType)
                {
                    // A key with no texture, requested with TextureType.Spell, therefore gets the
                    // tactic default.
                    case TextureType.CardTactic:
                        sprite = _tacticDefault;
                        break;
                    case TextureType.CardUnit:
                        sprite = _unitDefault;
                        break;
                    // Any other type, including Unknown, Card and Faction, stores and returns
                    // null.
                    default:
                        sprite = null;
                        break;
                }
            }

            _sprites.Add(new SpriteInfo(key, sprite));

            return sprite;
        }

        /// <summary>
        /// Flushes only in restriction mode. The list is cleared and Unity is asked to unload
        /// assets that are no longer referenced.
        /// </summary>
        private void CheckSprites()
        {
            if (_currentMode == CachingMode.Simple)
            {
                return;
            }

            var maxCount = MAX_CARDS_IN_CACHE_COUNT - 1;
            if (_sprites.Count > maxCount)
            {
                _sprites.Clear();
                Resources.UnloadUnusedAssets();
            }
        }

        private bool HasSmallSprite(string key)
        {
            return _previewSprites.Any(t => t.SpriteKey == key);
        }

        private Sprite GetSmallSprite(string key, TextureType defaultTextureType = TextureType.Unknown)
        {
            return SmallTextureForKey(key, null, TextureType.Card);
        }

        public void LoadSmallSprites(List<Game.Data.CompressedCard> cardsList)
        {
        }

        /// <summary>
        /// Adds at most one preview entry per key. A repeated key, or a key with no sprite, adds
        /// nothing.
        /// </summary>
        public void LoadSmallSprites(string key, TextureType defaultTextureType = TextureType.Unknown)
        {
            if (_previewSprites.Any(t => t.SpriteKey == key))
            {
                return;
            }

            Sprite sprite = SmallTextureForKey(key, null, TextureType.Card);
            if (sprite == null)
            {
                return;
            }

            _previewSprites.Add(new SpriteInfo(key, sprite));
        }

        /// <summary>
        /// When AvailableCards knows a card key, it loads the card's StringParentId instead of the
        /// key, so cards sharing a parent share one image. An unknown key, or one whose parent id
        /// is empty, is used as the resource name itself. Faction keys load by name from the
        /// faction collection.
        /// </summary>
        public Sprite SmallTextureForKey(string key, TextureSetter ts, TextureType type)
        {
            string collection = string.Empty;
            string prefix = string.Empty;

            switch (type)
            {
                case TextureType.Card:
                    if (key != null && AvailableCards.Instance.FindCardById(key) != null)
                    {
                        prefix = AvailableCards.Instance.FindCardById(key).StringParentId;
                    }
                    collection = SMALL_CARD_PREFIX;
                    break;

                case TextureType.Faction:
                    collection = "factiontextures";
                    break;
            }

            var sprite = ResourceManager.Instance.Load<Sprite>(collection, !string.IsNullOrEmpty(prefix) ? prefix : key);
            return sprite;
        }

        /// <summary>
        ///     Loads the sprite for provided key from the resource collection matching the texture type.
        ///         Cards and faction textures for cards have different collections.
        /// </summary>
        /// <param name="key">
        ///     Bundle element name.
        /// </param>
        /// <param name="ts">
        ///     Unused texture setter.
        /// </param>
        /// <param name="type">
        ///     Type of texture.
        /// </param>
        /// <returns>
        ///     Loaded sprite.
        /// </returns>
        public Sprite TextureForKey(string key, TextureSetter ts, TextureType type)
        {
            string collection = string.Empty;
            string prefix = string.Empty;

            switch (type)
            {
                case TextureType.Card:
                    if (key != null && AvailableCards.Instance.FindCardById(key) != null)
                    {
                        prefix = AvailableCards.Instance.FindCardById(key).StringParentId;
                    }
                    // Same key resolution as SmallTextureForKey, but full-size card art comes from
                    // the cardtextures collection.
                    collection = "cardtextures";
                    break;

                case TextureType.Faction:
                    collection = "factiontextures";
                    break;
            }

            var sprite = ResourceManager.Instance.Load<Sprite>(collection, !string.IsNullOrEmpty(prefix) ? prefix : key);
            return sprite;
        }

        /// <summary>
        ///     Loads preferences from CPP.
        /// </summary>
        public void Load()
        {
            // A missing preference reads as the default 1, so the flag starts enabled.
            _enableCache = CustomPlayerPrefs.GetInt(IMAGE_CACHE_KEY, 1) == 1;
        }

        /// <summary>
        ///     Saves preferences to CPP.
        /// </summary>
        public void Save()
        {
            // Stored as 1 or 0, the same encoding Load reads back.
            int value = _enableCache ? 1 : 0;

            CustomPlayerPrefs.SetInt(IMAGE_CACHE_KEY, value);
            CustomPlayerPrefs.Save();
        }

        /// <summary>
        ///     Releases images.
        /// </summary>
        public void ClearCache()
        {
            _sprites.Clear();

            Resources.UnloadUnusedAssets();

            // Mode returns to Simple, so SetRestrictionMode must be called again to restore the
            // 12-entry limit and the small-sprite routing.
            _currentMode = CachingMode.Simple;
        }

        public void SetRestrictionMode()
        {
            _currentMode = CachingMode.WithRestriction;
        }

        #region IUpdatable

        public void UpdateT(float deltaTime)
        {
            // Waits across ticks until the small-card collection is ready and AvailableCards
            // exists and has loaded. The null check comes before IsLoaded so an absent instance is
            // not dereferenced.
            if (!_smallSpritesLoadedFromUpdate && ResourceManager.Instance.IsCollectionReadyForUse(SMALL_CARD_PREFIX) && AvailableCards.Instance != null && AvailableCards.Instance.IsLoaded)
            {
                // Set first, so the body runs at most once even before Unsubscribe takes effect.
                _smallSpritesLoadedFromUpdate = true;
                Debug.LogError("small sprites loading");
                LoadSmallSprites(AvailableCards.Instance.CardsList);
                MonoBehaviourMessagesManager.Instance.Unsubscribe(this);
            }
        }

        #endregion
    }
}
