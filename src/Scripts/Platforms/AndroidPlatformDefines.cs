/*
 * Fixed platform answers for the Google Play build. The platform and market names are both
 * "android", asset bundles and effect preloading are on, and the store is named "Googleplay
 * Store". OpenReview opens the market link, while ReviewAvailable returns false.
 */
using UnityEngine;

namespace Assets.Scripts.Platforms
{
    public class AndroidPlatformDefines : IPlatformDefines
    {
        #region Implementation of IPlatformDefines
        public string GetPlatformName()
        {
            return "android";
        }

        public string GetMarketLink()
        {
            return "market://details?id=com.melteria.starcrusade";
        }

        public void OpenReview()
        {
            Application.OpenURL(GetMarketLink());
        }

        public bool ReviewAvailable()
        {
            return false;
        }

        public string GetMarketName()
        {
            return "android";
        }

        public bool AssetBundlesUsed()
        {
            return true;
        }

        public string GetStoreName()
        {
            return "Googleplay Store";
        }

        public bool PreloadGameEffects { get { return true; } }
        #endregion
    }
}
