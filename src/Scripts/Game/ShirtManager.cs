using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.Ui;
using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Loads card-back sprites from the resource collections and looks up their names and
    /// descriptions in the string table.
    /// </summary>
    public class ShirtManager : UnitySingleton<ShirtManager>
    {
        private class CardShirt
        {
        }

        //Константы для работы с коллекциями рубашек
        private const string CARD_SHIRTS_COLLECTION = "cardshirts";
        private const string DECK_SHIRTS_COLLECTION = "deckshirts";

        //Тег для рубашек верхней карты и прочих карт отрисованных в широком масштабе
        public const string TOP_CARD_LOCAL_TAG = "topcard";

        //Тег для рубашек карт руки
        public const string CARD_LOCAL_TAG = "cards";

        /// <summary>
        /// Получить имя по id
        /// </summary>
        public string GetShirtName( string id )
        {
            return SimpleSingleton<Strings>.Instance.GetString( id );
        }

        /// <summary>
        /// Получить описание по id
        /// </summary>
        public string GetShirtDescription( string id )
        {
            // The description key is the shirt id with the suffix "_descr", e.g. "gold" gives
            // "gold_descr".
            return SimpleSingleton<Strings>.Instance.GetString( id + "_descr" );
        }

        /// <summary>
        /// Получить текущую шаблонную рубашку (без какой1либо прорисовки)
        /// </summary>
        public Sprite GetCurrentCardShirtSprite( )
        {
            // Loaded without a tag mask, unlike the wide and vertical variants below.
            return ResourceManager.Instance.Load< Sprite >(CARD_SHIRTS_COLLECTION , AvailableShirts.Instance.CurrentShirt );
        }

        /// <summary>
        /// Получить рубашку по id
        /// </summary>
        public Sprite GetCardShirtSpriteById( string id )
        {
            return ResourceManager.Instance.Load<Sprite>(CARD_SHIRTS_COLLECTION, id);
        }

        /// <summary>
        /// Получение рубашка карт расположенных в широкой форме (использовалось на форме линии для обозначения карт имеющих всплывающие способности)
        /// </summary>
        public Sprite GetTopCardShirtSpriteById( string id )
        {
            var tagManager = ResourceManager.Instance.TagManager;
            // Combines the current game state tags with the top card tag, so the sprite for the
            // wide layout in the present state is chosen.
            var tagMask = tagManager.GameStateTagsMask | tagManager.GetMask(TOP_CARD_LOCAL_TAG);

            return ResourceManager.Instance.Load<Sprite>(tagMask , DECK_SHIRTS_COLLECTION, id);
        }

        /// <summary>
        /// Получить рубашку карты имеющую вертикальную форму (Колоде, или рука)
        /// </summary>
        public Sprite GetDeckShirtSpriteById( string id )
        {
            var tagManager = ResourceManager.Instance.TagManager;
            // Same as the wide variant but with the hand card tag, for cards drawn upright in the
            // deck or hand.
            var tagMask = tagManager.GameStateTagsMask | tagManager.GetMask(CARD_LOCAL_TAG);
            
            return ResourceManager.Instance.Load<Sprite>(tagMask , DECK_SHIRTS_COLLECTION ,id);
        }
    }
}
