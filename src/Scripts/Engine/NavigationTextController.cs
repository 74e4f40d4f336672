/*
 * Button handlers switch to the home or deck builder scene; both do nothing while a tutorial is
 * active. The controller also refreshes a version label every frame. The label joins the client
 * full version with the server version from the stored authorization request. It is padded with
 * leading spaces on narrow screens when FixAspect is set, and suffixed with the game server name
 * when that is not "live".
 */
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Launchie;
using Assets.Scripts.Engine.Scenes;
using UnityEngine;
using UnityEngine.UI;
using Assets.Plugins;

namespace Assets.Scripts.Engine
{
    public class NavigationTextController : MonoBehaviour
    {
        public Text VersionText;
        public bool FixAspect;
        public bool DisplayVersion;

        public void GoToHomeScreen()
        {
            if (SimpleSingleton<TutorialsController>.Instance.IsTutorialActive())
            {
                return;
            }
            UnitySingleton<SceneLoader>.Instance.GoToNextScene(ScenesList.HOME_SCREEN);
        }

        public void GoToDeckBuilderScreen()
        {
            if (SimpleSingleton<TutorialsController>.Instance.IsTutorialActive())
            {
                return;
            }
            UnitySingleton<SceneLoader>.Instance.GoToNextScene(ScenesList.DECK_BUILDER);
        }

        public void Awake()
        {
            // Running Update once here fills the label before the first frame is drawn.
            Update();
        }

        public void Update()
        {
            if (DisplayVersion)
            {
                var authorization = SimpleSingleton<GlobalManager>.Instance.Requests["out.authorization"] as LobbyAuthorization;

                // Adding string.Empty changes nothing, so the two versions are joined with no
                // separator, e.g. "1.2" and "34" give "1.234".
                var versionText = SimpleSingleton<LaunchieSettings>.Instance.FullVersion + string.Empty + authorization.ServerVersion + string.Empty;
                string viewVersion;
                // Width over height of 1.4 or less counts as narrow, e.g. 1024x768 gives 1.33, so
                // the text gets leading spaces.
                if (FixAspect && (Screen.width * 1.0f / Screen.height) <= 1.4f)
                    viewVersion = "                           v" + versionText;
                else
                    viewVersion = "v" + versionText;
                // The suffix needs an existing PrefsManager whose GameServer differs from "live",
                // e.g. a server named test adds " [test]".
                if (UnitySingleton<PrefsManager>.HasInstance() && UnitySingleton<PrefsManager>.Instance.GameServer != "live")
                    viewVersion += " [" + UnitySingleton<PrefsManager>.Instance.GameServer + "]";
                VersionText.text = viewVersion;
            }
            else
            {
                VersionText.text = string.Empty;
            }
        }
    }
}
