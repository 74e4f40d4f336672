/*
 * Sends start-pack purchases to the Steam overlay and checks DLC ownership when the overlay opens
 * or closes.
 */
namespace Assets.Scripts.Platforms.DLC
{
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game.Data;
    using Steamworks;

    public class SteamDLCHandler : IDLCHandler
    {
        private Callback<GameOverlayActivated_t> _overlayActivatedCallback;

        #region Interface implementation

        public void Init()
        {
            // Init must run before any purchase, because the callback it registers is what makes
            // DLCController.CheckBought run after the overlay changes.
            _overlayActivatedCallback = Callback<GameOverlayActivated_t>.Create(OverlayActivatedCallback);
        }

        public void Buy(StartPackProduct product)
        {
            // Opens the Steam store page for the product's DLCId inside the overlay.
            SteamFriends.ActivateGameOverlayToWebPage("http://store.steampowered.com/app/" + product.DLCId);
        }

        #endregion

        private void OverlayActivatedCallback(GameOverlayActivated_t overlay)
        {
            UnitySingleton<DLCController>.Instance.CheckBought();
        }
    }
}
