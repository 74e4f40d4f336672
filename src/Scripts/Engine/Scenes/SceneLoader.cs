/*
 * Moves between scenes by way of the splash scene. GoToNextScene stores the target name and loads
 * the splash scene, and LoadNextScene runs a coroutine that prepares the session and then loads
 * the stored target. That coroutine frees unused assets, loads URLs, connects, initializes the
 * main menu, waits for loading and tutorials, restores in-app purchases, validates bundles and
 * loads the target asynchronously. Progress goes through ProgressSetter, first from a helper that
 * eases toward a cap while each step waits, then from the real load between 0.8 and 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using Assets.Dependencies;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.ClientServerInteraction.ConnectorsToServer;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Helpers;
using Assets.Scripts.Localization;
using Assets.Scripts.Platforms.Inapps;
using Assets.Scripts.Popups;
using Assets.Scripts.Popups.PlayerProfile.Common;
using UnityEngine.Events;

namespace Assets.Scripts.Engine.Scenes
{
    public class SceneLoader : UnitySingleton<SceneLoader>
    {
        private AsyncOperation _currentOperation;
        /// <summary>
        /// Target scene for LoadScene; it starts as the home scene.
        /// </summary>
        private string sceneName = ScenesList.HOME_SCREEN;

        /// <summary>
        /// Holds the previous target after GoToNextScene. It is checked at the end of loading to
        /// reopen the avatar popup after a game.
        /// </summary>
        public string OldSceneName { get; set; }

        /// <summary>
        /// Used through SetProgress, which skips a null setter, and directly during the final scene
        /// load.
        /// </summary>
        public IProgressSetter ProgressSetter { get; set; }

        /// <summary>
        /// Set when LoadScene starts and reset to null at its end. It stays non-null while the
        /// connection-error popup waits.
        /// </summary>
        public Coroutine LoadSceneCoroutine { get; set; }

        public string SceneName
        {
            get
            {
                return sceneName;
            }
            set
            {
                sceneName = value;
            }
        }

        public System.Action PublicAction;

        protected SceneLoader()
        { }

        /// <summary>
        /// Raises Logout when the loader is created, so state is reset at startup; the connection
        /// initializer is created first, so the connectors of the previous session are closed.
        /// </summary>
        protected override void LateAwake()
        {
            base.LateAwake();
            SimpleSingleton<ClientServerInitializer>.Instance.EmptyMethodToCreateInstance();
            GlobalRoot.Instance.EventsManager.Notify(EventTypes.Logout);
        }
        public void LoadNextScene()
        {
            LoadSceneCoroutine = StartCoroutine(LoadScene());
        }

        public void SetNextScene(string sceneName)
        {
            SceneName = sceneName;
        }

        public void GoToNextScene(string sceneName)
        {
            // Recorded before SceneName changes, so OldSceneName holds the previous target.
            OldSceneName = SceneName;
            SetNextScene(sceneName);
            // The target itself is not loaded here: the splash scene loads now, and LoadScene
            // loads the target later.
            SimpleSingleton<ResourceManager>.Instance.LoadScene(ScenesList.SPLASH_SCENE, LoadSceneMode.Single);
        }

        private void SetProgress(float progress)
        {
            if (ProgressSetter != null)
            {
                ProgressSetter.SetProgress(progress);
            }
        }

        /// <summary>
        /// Each tick closes a tenth of the remaining gap to max without reaching it. From 0.2
        /// toward 0.8 the values are 0.26, 0.314, 0.3626 and so on.
        /// </summary>
        private IEnumerator ProgressCoroutine(float initial, float max, float time)
        {
            while (true)
            {
                yield return new WaitForSeconds(time);
                initial += (max - initial) / 10f;
                SetProgress(initial);
            }
        }
        private Coroutine _currentCoroutine;
        private void RenewCoroutine(float initial, float max, float time)
        {
            // Stopping the previous helper first leaves only one coroutine writing progress.
            if (_currentCoroutine != null)
            {
                StopCoroutine(_currentCoroutine);
            }

            _currentCoroutine = StartCoroutine(ProgressCoroutine(initial, max, time));
        }

        private IEnumerator LoadScene()
        {
            SetProgress(0.0f);
            SimpleSingleton<ImageCache>.Instance.ClearCache();
            RenewCoroutine(0.0f, 0.1f, 0.1f);
            // Waits frame by frame until the asset unload finishes.
            _currentOperation = Resources.UnloadUnusedAssets();
            while (!_currentOperation.isDone)
            {
                yield return null;
            }
            SimpleSingleton<SessionLoader>.Instance.EmptyMethodToCreateInstance();
            RenewCoroutine(0.1f, 0.2f, 0.1f);
            SimpleSingleton<UrlsReceiver>.Instance.LoadUrls();
            while (SimpleSingleton<UrlsReceiver>.Instance.InProgress)
            {
                yield return null;
            }
            RenewCoroutine(0.2f, 0.8f, 0.15f);
            // On a URL error, shows a popup whose close quits the application, then waits forever,
            // so the target scene is never loaded.
            if (SimpleSingleton<UrlsReceiver>.Instance.AnyErrors)
            {
                InformationPopup popup = SimpleSingleton<PopupController>.Instance.ShowInvalidLoginPopup().GetComponent<InformationPopup>();
                popup.CloseEvent += Application.Quit;
                popup.SetContentText(SimpleSingleton<Strings>.Instance.GetString("sorry_connection_problems"));
                while (true)
                {
                    yield return null;
                }
            }
            // A first load is one where no MainMenuManager exists yet. The flag is passed to
            // Connect and later gates the guest-login popups and the extra mobile connect.
            var firstLoad = !UnitySingleton<MainMenuManager>.HasInstance();
            UnitySingleton<ConnectorSelector>.Instance.Connect(firstLoad, ConnectorSelector.ConnectorType.None);
            while (UnitySingleton<ConnectorSelector>.Instance.InProgress)
            {
                yield return null;
            }
            UnitySingleton<MainMenuManager>.Instance.Init();

            UserState userstate = SimpleSingleton<GlobalManager>.Instance.GetRequest<UserState>();
            if (userstate.ShortRequest && UnitySingleton<MainMenuManager>.Instance.TutorialGamesFinished)
            {
                userstate.Perfom();
            }
            // Long request mode is on only while waiting for the loading popup; common mode is
            // restored right after.
            UnitySingleton<HelperCheckInternetConnection>.Instance.SetLongRequestMode();
            // Keeps waiting while the popup is unloaded or reports errors.
            while (!LoadingPopup.IsLoaded() || LoadingPopup.AnyErrors())
            {
                yield return null;
            }
            UnitySingleton<HelperCheckInternetConnection>.Instance.SetCommonRequestMode();
            if (firstLoad)
            {
                SimpleSingleton<GuestLoginSettings>.Instance.CheckPopupsForGuestLogin();
            }

            SimpleSingleton<ResourceManager>.Instance.TagManager.ValidateGameStateTagsMask();
            if (PublicAction != null)
            {
                PublicAction();
            }
            // While tutorial games are unfinished, first waits for the main connector to connect,
            // then for the tutorials to finish. Once they are finished, both loops end at once.
            Connector connector = SimpleSingleton<ConnectorStorage>.Instance.GetMainConnector(ClientServerConst.MAIN_SOCKET_URL);
            while (!UnitySingleton<MainMenuManager>.Instance.TutorialGamesFinished && !connector.IsConnected)
            {
                yield return null;
            }
            while (!UnitySingleton<MainMenuManager>.Instance.TutorialGamesFinished)
            {
                yield return null;
            }

            // Purchases are restored only after the tutorial wait and before bundle validation.
            InappsController.Restore();

            // Bundle validation must complete before the scene load starts.
            yield return StartCoroutine(SimpleSingleton<ResourceManager>.Instance.ValidateBundles());

            _currentOperation = SimpleSingleton<ResourceManager>.Instance.LoadSceneAsync(SceneName, LoadSceneMode.Single);

            // The eased progress stops here so it does not overwrite the real load progress below.
            if (_currentCoroutine != null)
            {
                StopCoroutine(_currentCoroutine);
            }

            while (!_currentOperation.isDone)
            {
                // Maps the operation's 0 to 1 progress onto 0.8 to 1.0, e.g. progress 0.5 gives
                // 0.8 + 0.1 = 0.9.
                ProgressSetter.SetProgress(0.8f + _currentOperation.progress / 5.0f);
                yield return null;
            }
            // Login-and-password sessions also connect the mobile connector, but only on the first
            // load.
            if (UnitySingleton<ConnectorSelector>.Instance.IsLoginAndPasswordAuthentification &&
                firstLoad)
            {
                UnitySingleton<MobileConnectorWhenNotMobileAuthIsUsing>.Instance.Connect();
            }
            ProgressSetter.SetProgress(1.0f);
            // Returning from a game started in the avatar menu reopens the profile avatars popup
            // on the saved faction. Both flags are then cleared so this happens once.
            if (OldSceneName == ScenesList.GAME_SCENE && UnitySingleton<MainMenuManager>.Instance.MatchFromAvatarMenu)
            {
                var popup = SimpleSingleton<PopupController>.Instance.ShowProfileAvatarsPopup();
                popup.GetComponent<ProfilePopup>().SetFactionInProgressMenu(UnitySingleton<MainMenuManager>.Instance.MatchFromAvatarMenuFaction);
                UnitySingleton<MainMenuManager>.Instance.MatchFromAvatarMenu = false;
                UnitySingleton<MainMenuManager>.Instance.MatchFromAvatarMenuFaction = string.Empty;
            }
            LoadSceneCoroutine = null;
        }
    }
}
