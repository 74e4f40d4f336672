/*
 * Steam desktop platform settings. The market name falls back to the unknown platform value, and
 * reviews are always available. OpenReview opens the feedback overlay, then shows the store page
 * in the Steam overlay.
 */
using Assets.Scripts.Engine;
using Steamworks;

namespace Assets.Scripts.Platforms
{
    public class SteamPlatformDefines : IPlatformDefines
    {
        public string GetMarketName()
        {
            return PlatformsConsts.UnknownPlatform;
        }

        public string GetMarketLink()
        {
            return "http://store.steampowered.com/recommended/recommendgame/YOUR_STEAM_APP_ID";
        }

        public void OpenReview()
        {
            // Both calls run, so the feedback overlay and the store page are each requested.
            SimpleSingleton<SteamFeedback>.Instance.OpenFeedbackOverlay();
            SteamFriends.ActivateGameOverlayToWebPage(GetMarketLink());
        }

        public bool ReviewAvailable()
        {
            return true;
        }

        public bool AssetBundlesUsed()
        {
            return false;
        }

        public string GetPlatformName()
        {
            return "Desktop";
        }

        public string GetStoreName()
        {
            return "Steam Store";
        }

        public bool PreloadGameEffects
        {
            get
            {
                return false;
            }
        }
    }
}
