using Assets.Scripts.Game;
using Assets.Scripts.Popups;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// What the deck builder's and the shop's popup prefabs hold on their roots that nothing asks for by type
    /// (the opener only instantiates them by name).
    /// </summary>
    public static class DeckAndShopPrefabs
    {
        public static void Register()
        {
            Resources.RegisterPrefab(PopupsConsts.CreateDeckPopupName, typeof(CreateDeckPopupController));
            Resources.RegisterPrefab(PopupsConsts.EditDeckFinishPopupName, typeof(EditDeckFinishPopupController));
            Resources.RegisterPrefab(PopupsConsts.RemoveDeckPopupName, typeof(RemoveDeckPopup));
            Resources.RegisterPrefab(PopupsConsts.ShopPopupName, typeof(StorePopup));
        }
    }
}
