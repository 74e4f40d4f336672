/*
 * Windows Store platform settings: store naming, a store link opened in the browser for reviews,
 * and asset bundle use.
 */
using UnityEngine;

namespace Assets.Scripts.Platforms
{
    public class WsaPlatformDefines : IPlatformDefines
    {
        public string GetMarketName()
        {
            return "winstore";
        }

        public string GetMarketLink()
        {
            return "https://www.microsoft.com/store/apps/YOUR_STORE_APP_ID";
        }

        public void OpenReview()
        {
            // Opens the store page even though ReviewAvailable returns false.
            Application.OpenURL(GetMarketLink());
        }

        public bool ReviewAvailable()
        {
            return false;
        }

        public bool AssetBundlesUsed()
        {
            return true;
        }

        public string GetPlatformName()
        {
            return "wsa";
        }

        public string GetStoreName()
        {
            return "windows10store";
        }

        public bool PreloadGameEffects
        {
            get { return false; }
        }
    }
}
