/*
 * Shows the end-of-game or disconnect message and decides where to go when it is dismissed.
 * ShowPopup first checks the stored room authorization. On a disconnect with Rc 0, it reloads
 * GameScene right away and shows no popup. Otherwise the popup shows the text, and on a disconnect
 * it relabels the button "Reconnect" and stores the flag that ContinueClick reads later.
 */
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Popups;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Engine.Scenes;

namespace Assets.Scripts.Game.PopupControllers
{
    public class EndGamePopupController : Popup
    {
        public tk2dTextMesh EndGameMessage;
        public tk2dTextMesh ButtonText;
        private bool _disconnect;
        /// <summary>
        /// After the popup is removed, scene changes happen only when GameScene is the loaded
        /// scene. A stored disconnect sets IsReconnect and reloads GameScene; otherwise play
        /// returns to ModeSelectionScene.
        /// </summary>
        public void ContinueClick()
        {
            RemovePopup();            

            if (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() != "GameScene")
            {
                return;
            }

            if (_disconnect)
            {
                UnitySingleton<MainMenuManager>.Instance.IsReconnect = true;
                UnitySingleton<SceneLoader>.Instance.GoToNextScene("GameScene");
            }
            else
            {
                UnitySingleton<SceneLoader>.Instance.GoToNextScene("ModeSelectionScene");
            }
        }

        public static void ShowPopup(string text, bool disconnect)
        {
            RoomAuthorization authorization = (RoomAuthorization)GlobalManager.Instance.Requests["out.roomauthorization"];
            // An Rc of 0 combined with a disconnect skips the popup entirely.
            if (authorization.Rc == 0)
            {
                if (disconnect)
                {
                    UnitySingleton<SceneLoader>.Instance.GoToNextScene("GameScene");
                    return;
                }
            }


            UnitySingleton<PopupsController>.Instance.ShowPopup("EndGamePopup", (createdPopup) =>
            {
                var popup = createdPopup as EndGamePopupController;
                var EndGame = popup.EndGameMessage;

                EndGame.text = text;

                if (disconnect)
                {
                    popup.ButtonText.text = "Reconnect";
                }

                // The flag is stored on the instance so that ContinueClick can choose the
                // reconnect path.
                popup._disconnect = disconnect;

            }, true, true, false);
        }
    }
}
