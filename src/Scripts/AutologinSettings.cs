using Assets.Scripts.Engine;
using Assets.Scripts.Serialization;

namespace Assets.Scripts
{
    /// <summary>
    /// Whether the connectors sign in straight away instead of waiting on the authorization scene.
    /// AutologinEnabled is the player's saved choice; OneSessionAutologin lasts until the
    /// application quits (set before a forced re-login).
    /// </summary>
    public class AutologinSettings : SimpleSingleton<AutologinSettings>
    {
        public const string AUTOLOGIN_ENABLED_KEY = "autologin_enabled";

        protected AutologinSettings()
        {
        }

        public bool AutologinEnabled
        {
            get { return CustomPlayerPrefs.GetInt(AUTOLOGIN_ENABLED_KEY, 0) == 1; }
            set
            {
                CustomPlayerPrefs.SetInt(AUTOLOGIN_ENABLED_KEY, value ? 1 : 0);
                CustomPlayerPrefs.Save();
            }
        }

        public bool OneSessionAutologin { get; set; }
    }
}
