using UnityEngine;

namespace Assets.Scripts.Platforms
{
    public class PlatformsConsts
    {
        public static string UnknownPlatform = "other";
        private static IPlatformDefines _defines;

        private static void Init()
        {
            if (_defines != null)
                return;
            #if UNITY_ANDROID
                _defines = new AndroidPlatformDefines();;
            #elif UNITY_WSA
                _defines = new WsaPlatformDefines();;
            #elif UNITY_IOS
                _defines = new IOSPlatformDefines();
            #elif UNITY_WINFORMS
                _defines = new SteamPlatformDefines();
            #else
                _defines = new OtherPlatformDefines();
            #endif
        }

        public static string GetMarketName()
        {
            Init();
            return _defines.GetMarketName();
        }

        /// <summary>
        /// True - загрузить все эффекты после входа в игру. False - загружать эффекты непосредственно перед боем
        /// </summary>
        public static bool PreloadGameEffects
        {
            get
            {
                Init();
                return _defines.PreloadGameEffects;
            }
        }

        public static string GetPlatformName()
        {
            Init();
            return _defines.GetPlatformName();
        }

        public static string GetStoreName()
        {
            Init();
            return _defines.GetStoreName();
        }

        public static string GetStoreLink()
        {
            Init();
            return _defines.GetMarketLink();
        }

        public static void OpenReview()
        {
            Init();
            _defines.OpenReview();
        }

        public static bool ReviewAvailable()
        {
            Init();
            return _defines.ReviewAvailable();
        }
    }
}
