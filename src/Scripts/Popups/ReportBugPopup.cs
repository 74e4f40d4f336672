/*
 * Provides a "Report Bug" button drawn through IMGUI and the popup it opens. The button appears
 * only when no popup is open, the loaded scene is not the launcher, connect or splash scene, and
 * no hyperspace effect is playing. The popup pre-fills the login. Submit writes the report text
 * into the current client analytics pack, marks it as an error pack and saves it, then switches
 * from the main block to the thank-you block.
 */
using System;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
    public class ReportBugFeedbackGuiPart : Assets.Plugins.IGuiPart
    {
        public void OnGUI()
        {
            // only on game scenes :)
            if (SimpleSingleton<PopupController>.Instance.Count == 0
                && SimpleSingleton<AssetManagement.ResourceManager>.Instance.GetLoadedSceneName() != "_LauncherScene"
                && SimpleSingleton<AssetManagement.ResourceManager>.Instance.GetLoadedSceneName() != "ConnectScene"
                && SimpleSingleton<AssetManagement.ResourceManager>.Instance.GetLoadedSceneName() != "SplashScene")
            {
                if (UnitySingleton<GlobalHyperspaceEffect>.HasInstance() == false || UnitySingleton<GlobalHyperspaceEffect>.Instance.IsPlaying() == false)
                {
                    if (GUILayout.Button("Report Bug"))
                    {
                        SimpleSingleton<PopupController>.Instance.ShowReportBugPopup();
                    }
                }
            }
        }
    }

    public class ReportBugPopup : MonoBehaviour, IClosablePopup
    {
        public enum ReportBugStates
        {
            MainBlock,
            ThankYouBlock
        }

        public Text EmailField;

        public InputField TextField;

        public Toggle SignToggle;

        public GameObject[] MainBlock;
        public GameObject[] ThankYouBlock;

        /// <summary>
        /// Defaults to MainBlock. Visibility is applied only by UpdateBlock, which Submit calls
        /// after changing the state.
        /// </summary>
        private ReportBugStates _state;

        public void Awake()
        {
			EmailField.text = SimpleSingleton<GlobalManager>.Instance.Prefs.Login;
		}

		public void UpdateBlock()
        {
            foreach (var go in MainBlock)
            {
                go.SetActive(_state == ReportBugStates.MainBlock);
            }
            foreach (var go in ThankYouBlock)
            {
                go.SetActive(_state == ReportBugStates.ThankYouBlock);
            }
        }

        public void Submit()
        {
            _state = ReportBugStates.ThankYouBlock;

            // The user id stays empty when no UserState response is cached or it has no Uid.
            var userId = string.Empty;
            var user = SimpleSingleton<GlobalManager>.Instance.GetRequest<UserState>();
            if (user != null && user.Uid != null)
                userId = user.Uid;

            // The report line is the timestamp, the user id, the platform and the typed text, for
            // example "...; User_Id: 42; Platform: WindowsPlayer: text".
            var text = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.ffffff") + "; User_Id: " + userId + "; Platform: " + Application.platform + ": " + TextField.text;
            
            UnitySingleton<ClientServerAnalytics>.Instance.CurrentPack.MarkAsPackWithError(text);
            UnitySingleton<ClientServerAnalytics>.Instance.SaveOnePack(UnitySingleton<ClientServerAnalytics>.Instance.CurrentPack.Path);

            UpdateBlock();
        }

        public void Close()
        {
            // Uses Destroy, so the object goes away at the end of the frame instead of
            // immediately.
            Destroy(gameObject);
        }

        public void Update()
        {
            PopupUpdater.CheckPressOutOfBounds(Close);
        }

        public void CloseRequest()
        {
            Close();
        }

    }

}
