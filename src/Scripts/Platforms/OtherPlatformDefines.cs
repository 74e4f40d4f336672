/*
 * Platform settings for unrecognised builds: reviews unavailable, no market link, no asset
 * bundles, no effect preloading.
 */
namespace Assets.Scripts.Platforms
{
    public class OtherPlatformDefines : IPlatformDefines
    {
        public string GetPlatformName()
        {
            // Same value as GetMarketName.
            return PlatformsConsts.UnknownPlatform;
        }

        public bool PreloadGameEffects
        {
            get { return false; }
        }

        /// <summary>
        /// Does nothing; ReviewAvailable returns false.
        /// </summary>
        public void OpenReview()
        {
        }

        public bool ReviewAvailable()
        {
            return false;
        }

        public string GetMarketLink()
        {
            return string.Empty;
        }

        public string GetMarketName()
        {
            return PlatformsConsts.UnknownPlatform;
        }

        public bool AssetBundlesUsed()
        {
            return false;
        }

        public string GetStoreName()
        {
            return "Unknown Store";
        }
    }
}
