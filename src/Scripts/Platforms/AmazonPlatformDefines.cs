/*
 * Fixed platform answers for the Amazon build. It reports the platform name "android" but the
 * market name "amazon", uses asset bundles and preloads game effects. OpenReview opens the store
 * link, while ReviewAvailable returns false.
 */
using UnityEngine;

namespace Assets.Scripts.Platforms
{
    public class AmazonPlatformDefines : IPlatformDefines
    {
        #region Implementation of IPlatformDefines
        public string GetPlatformName()
        {
            return "android";
        }

        public string GetMarketLink()
        {
            return "amzn://apps/android?p=com.melteria.starcrusade";
        }

        public string GetMarketName()
        {
            return "amazon";
        }

        public bool AssetBundlesUsed()
        {
            return true;
        }

        public string GetStoreName()
        {
            return "Amazon Store";
        }

        public bool PreloadGameEffects { get { return true; } }

        public void OpenReview()
        {
            Application.OpenURL(GetMarketLink());
        }

        public bool ReviewAvailable()
        {
            return false;
        }
        #endregion
    }
}
