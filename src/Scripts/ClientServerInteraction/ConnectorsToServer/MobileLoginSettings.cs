using Assets.Scripts.Engine;
using Assets.Scripts.Serialization;

namespace Assets.Scripts.ClientServerInteraction.ConnectorsToServer
{
    public class MobileLoginSettings : SimpleSingleton<MobileLoginSettings>
    {
        public const string MOBILE_LOGIN_ENABLED = "mobile_login_enabled";
        public const string MOBILE_FIRST_LOGIN_ENABLED = "mobile_first_login_enabled";
        public const string MOBILE_LOGIN_WAS_LAST = "mobile_login_was_last";

        public bool MobileLoginEnabled
        {
            get
            {
                var isUnityEditor = false;
#if UNITY_EDITOR
                isUnityEditor = true;
#endif

                if (CustomPlayerPrefs.HasKey(MOBILE_LOGIN_ENABLED) == false)
                {
                    CustomPlayerPrefs.SetInt(MOBILE_LOGIN_ENABLED, isUnityEditor ? 0 : 1);

                    CustomPlayerPrefs.Save();
                }

                return CustomPlayerPrefs.GetInt(MOBILE_LOGIN_ENABLED) == 1;
            }

            set
            {
                CustomPlayerPrefs.SetInt(MOBILE_LOGIN_ENABLED, value ? 1 : 0);

                CustomPlayerPrefs.Save();
            }
        }

        public bool MobileFirstLoginEnabled
        {
            get
            {
                var isUnityEditor = false;
#if UNITY_EDITOR
                isUnityEditor = true;
#endif

                if (CustomPlayerPrefs.HasKey(MOBILE_FIRST_LOGIN_ENABLED) == false)
                {
                    CustomPlayerPrefs.SetInt(MOBILE_FIRST_LOGIN_ENABLED, isUnityEditor ? 0 : 1);
                }

                return CustomPlayerPrefs.GetInt(MOBILE_FIRST_LOGIN_ENABLED) == 1;
            }

            set
            {
                CustomPlayerPrefs.SetInt(MOBILE_FIRST_LOGIN_ENABLED, value ? 1 : 0);

                CustomPlayerPrefs.Save();
            }
        }

        public bool WasLastLoginInMobileAccount
        {
            get
            {
                return CustomPlayerPrefs.HasKey(MOBILE_LOGIN_WAS_LAST) && CustomPlayerPrefs.GetInt(MOBILE_LOGIN_WAS_LAST) == 1;
            }

            set
            {
                CustomPlayerPrefs.SetInt(MOBILE_LOGIN_WAS_LAST, value ? 1 : 0);

                CustomPlayerPrefs.Save();
            }
        }
    }
}
