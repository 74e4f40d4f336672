/*
 * Builds and runs the in-game options popup: it decides which buttons to show, labels and wires
 * them, stacks the visible ones vertically, and sends each choice to a confirmation step. Awake
 * does all setup in one pass and ends with UpdateButtonsPosition, which reads the active flags set
 * earlier in Awake. Every Show* handler first calls HideExtendedWindows. On small screens it then
 * opens a shared "are you sure" popup. On larger screens it shows an inline extended node instead.
 * The chosen action (surrender, logout, login, exit, skip tutorial) runs from the confirmation
 * callback or from the inline node.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game;
using Assets.Scripts.Localization;
using Assets.Scripts.Analytics;
using Assets.Scripts.ClientServerInteraction.ConnectorsToServer;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.SceneContollers.Raid;
using UnityEngine.UI;
using Assets.Plugins;

namespace Assets.Scripts.Popups
{
    public class OptionsPopupController : MonoBehaviour, IClosablePopup
    {
        /// <summary>
        /// Top-level action buttons, toggled on or off in Awake according to login mode.
        /// </summary>
        [HeaderAttribute("Buttons")]
        public GameObject LogoutButton;
        public GameObject LoginButton;
        public GameObject ExitButton;

        public Button SurrenderButton;
        public Button OptionsButton;

        [SerializeField]
        private Button _skipTutorialStepButton;

        [SerializeField]
        private Button _reportBugButton;
		
		/// <summary>
		/// Y of the first stacked button on large screens, or of the stack's centre on small
		/// screens.
		/// </summary>
		[SerializeField]
        private int _initialButtonsYPos;

        [SpaceAttribute(10)]
        public RectTransform WindowsParent;

        /// <summary>
        /// Inline confirmation panels used on large screens. HideExtendedWindows turns every one of
        /// them off, so at most one is visible at a time.
        /// </summary>
        public GameObject SurrenderExdendedNode;
        public GameObject LogoutExdendedNode;
        public GameObject LoginExdendedNode;
        public GameObject ExitExdendedNode;
        public GameObject SkipTutorialExdendedNode;
        public GameObject FourthOption;

        [HeaderAttribute("Position and size")]
        public int ButtonYSize = 254;
        /// <summary>
        /// Amount Awake takes off the window height, which ChangeWindowsParams adds back on game
        /// screens.
        /// </summary>
        public int WindowDifferenceInHeight = 200;

        /// <summary>
        /// All labels in this array get the same text, since a button can have more than one label.
        /// </summary>
        public Text[] SurrenderText;
        public Text[] OptionsText;

        public void Surrender()
        {
            GameManager.Instance.Surrender();
            // Unity's overloaded equality makes this false once the object is destroyed, so
            // Destroy is skipped if Surrender closed the popup already.
            if (this != null && gameObject != null)
            {
                Destroy(gameObject);
            }
        }

        public static bool IsRaidActive
        {
            get
            {
                return Versions.IsSmallScreen &&
                       "RaidScene" == SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() &&
                       (RaidSceneController.Instance.GetSceneState() == RaidSceneController.RaidSceneState.DeckSelecting ||
                        RaidSceneController.Instance.GetSceneState() == RaidSceneController.RaidSceneState.Map);
            }
        }
        
        private void Awake()
        {
            // A running match or an active raid counts as a game screen, and only then is the
            // surrender button shown.
            bool isGameScreen = GameManager.HasInstance() || IsRaidActive;

            SurrenderButton.gameObject.SetActive(isGameScreen);
            
            // Shrinks the window by WindowDifferenceInHeight. On game screens the call below adds
            // the same amount back, so menu screens get the shorter window.
            WindowsParent.sizeDelta = new Vector2(WindowsParent.rect.width, WindowsParent.rect.height - WindowDifferenceInHeight);

            if (isGameScreen)
                ChangeWindowsParams(false);

            // All account and exit buttons start hidden, and the branches below turn on only the
            // one that applies.
            LogoutButton.SetActive(false);
            LoginButton.SetActive(false);
            ExitButton.SetActive(false);
            if (FourthOption != null)
                FourthOption.SetActive(false);

            if (SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginMode)
            {
                var allow = !UnitySingleton<PrefsManager>.Instance.FakeDeviceAccount;
                // In guest mode only one account button appears: Logout if the last login was not
                // a guest account, otherwise Login. It is greyed out for fake device accounts.
                var button = !SimpleSingleton<GuestLoginSettings>.Instance.WasLastLoginInGuestAccount ? LogoutButton : LoginButton;
                
                button.SetActive(true);
                button.GetComponent<Button>().interactable = allow;
                button.SetActive(true);
            }
            else
            {
                // Outside guest mode Logout is always shown. It is disabled for fake device
                // accounts, and in GameScene it is disabled unless a tutorial is running.
                var allow = !UnitySingleton<PrefsManager>.Instance.FakeDeviceAccount && (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() != "GameScene" || SimpleSingleton<TutorialsController>.Instance.IsTutorialActive());

                LogoutButton.GetComponent<Button>().interactable = allow;
                LogoutButton.SetActive(true);
            }

            if (SurrenderText != null)
            {
                foreach (var surrenderText in SurrenderText)
                {
                    // "back_to_menu" is used only when a match exists with interaction disabled,
                    // matching the no-confirmation branch of ShowSurrenderExtended. During a raid
                    // the label below overrides both.
                    surrenderText.text = LocalizationHelper.GetString(!GameManager.HasInstance() || GameManager.Instance.ConnectionHandler.InteractionEnabled() ? "surrender" : "back_to_menu", CaseTranslator.Case.MakeFirstLetterUpper);

                    if (IsRaidActive)
                    {
                        surrenderText.text = LocalizationHelper.GetString("abandon_raid", CaseTranslator.Case.MakeFirstLetterUpper);
                    }
                }
            }

            {
                bool interactable = true;

                if (SurrenderButton != null)
                {
                    // Clears listeners added from script before adding ShowSurrenderExtended, so
                    // the handler is registered once.
                    SurrenderButton.onClick.RemoveAllListeners();
                    SurrenderButton.onClick.AddListener(ShowSurrenderExtended);
                }

                // In a raid the surrender button becomes an abandon-raid button. It is forced
                // interactable, and clearing the flag skips the tutorial gate below.
                if (SurrenderButton != null && IsRaidActive)
                {
                    interactable = false;

                    SurrenderButton.interactable = true;
                    SurrenderButton.onClick.RemoveAllListeners();
                    SurrenderButton.onClick.AddListener(ShowSkipRaidExtended);
                }

                if (SurrenderButton != null && interactable)
                {
                    // Outside raids, surrender stays disabled until the tutorial games are
                    // finished.
                    SurrenderButton.interactable = MainMenuManager.Instance.TutorialGamesFinished;
                }

                if (_skipTutorialStepButton != null)
                {
                    _skipTutorialStepButton.gameObject.SetActive(SimpleSingleton<TutorialsController>.Instance.IsTutorialActive());

                    if (SimpleSingleton<TutorialsController>.Instance.IsTutorialActive())
                    {
                        _skipTutorialStepButton.onClick.AddListener(ShowSkipTutorialExtended);
                    }
                }

                // Must run last, because it places buttons by their activeSelf state as set above.
                UpdateButtonsPosition();
            }
        }
		
		private void UpdateButtonsPosition()
        {
            // Order of this list is the top-to-bottom order on screen. Missing buttons are left
            // out, and inactive ones are skipped below, so no gaps appear.
            List<Transform> allButtons = new List<Transform>();
            if (_skipTutorialStepButton != null)
            {
                allButtons.Add(_skipTutorialStepButton.transform);
            }

            if (SurrenderButton != null)
            {
                allButtons.Add(SurrenderButton.transform);
            }

            if (OptionsButton != null)
            {
                allButtons.Add(OptionsButton.transform);
            }

            if (LoginButton != null)
            {
                allButtons.Add(LoginButton.transform);
            }

            if (LogoutButton != null)
            {
                allButtons.Add(LogoutButton.transform);
            }
            
            if (ExitButton != null)
            {
                allButtons.Add(ExitButton.transform);
            }
            
            if (_reportBugButton != null)
            {
                allButtons.Add(_reportBugButton.transform);
            }

            // sortIndex counts only active buttons, so each visible button takes the next slot.
            int sortIndex = 0;
            int activeObjectsCount = 0;
            foreach (Transform button in allButtons)
            {
                if (button.gameObject.activeSelf)
                {
                    activeObjectsCount++;
                }
            }
            
            for (int i = 0; i < allButtons.Count; i++)
            {
                if (!allButtons[i].gameObject.activeSelf)
                {
                    continue;
                }

                // Small screens centre the stack on _initialButtonsYPos. With 3 active buttons,
                // ButtonYSize 254 and a start of 0, (3-1)/2 = 1 gives Y = 254, 0 and -254.
                if (Versions.IsSmallScreen) // Зазор должен быть симметричен, без разделения на сокращенный и расширенный попапы
                {
                    allButtons[i].localPosition = new Vector3(
                        allButtons[i].localPosition.x,
                        _initialButtonsYPos + ((activeObjectsCount - 1) / 2f - sortIndex) * ButtonYSize,
                        allButtons[i].localPosition.z);
                }
                else
                {
                    // Large screens hang the stack downward from _initialButtonsYPos. With the
                    // same 3 buttons the Y values are 0, -254 and -508.
                    allButtons[i].localPosition = new Vector3(
                        allButtons[i].localPosition.x,
                        _initialButtonsYPos - (sortIndex * ButtonYSize),
                        allButtons[i].localPosition.z);
                }
                sortIndex++;
            }
        }

        private void ChangeWindowsParams(bool exitButton)
        {
            int shift = ButtonYSize / 2;

            if (exitButton)
            {
                if (Versions.IsSmallScreen)
                {
                    shift = -shift;
                }
                else
                {
                    shift = 0;
                }
            }

            // Adds back the height Awake removed, restoring the full window for game screens.
            WindowsParent.sizeDelta = new Vector2(WindowsParent.rect.width, WindowsParent.rect.height + WindowDifferenceInHeight);
        }

        public void ShowSurrenderExtended()
        {
            HideExtendedWindows();

            // Same condition that picked the "back_to_menu" label. Here the player leaves at once
            // with no confirmation: the selected replay is cleared and the connection closed
            // before the scene changes.
            if (GameManager.HasInstance() && !GameManager.Instance.ConnectionHandler.InteractionEnabled())
            {
                ReplayController.Instance.SelectedReplay = null;

                GameManager.Instance.CloseConnection();

                // Spectators go back to ModeSelectionScene if they came from it, otherwise to
                // HomeScene. Players always go to ModeSelectionScene.
                if (GameManager.Instance.IsSpectator)
                {
                    if (SceneLoader.Instance.OldSceneName == "ModeSelectionScene")
                    {
                        SceneLoader.Instance.GoToNextScene(SceneLoader.Instance.OldSceneName);
                    }
                    else
                    {
                        SceneLoader.Instance.GoToNextScene("HomeScene");
                    }
                }
                else
                {
                    SceneLoader.Instance.GoToNextScene("ModeSelectionScene");
                }
            }
            else if (Versions.IsSmallScreen) // Используем попап подтверждения для сдачи на маленьком экране
            {
                var confirm = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup().GetComponent<AreYouSurePopup>();

                confirm.ContentString = LocalizationHelper.GetString("surrender_confirmation", CaseTranslator.Case.AsIs);
                confirm.YesClick = (p) =>
                {
                    Surrender();
                };
            }
            else
            {
                SurrenderExdendedNode.SetActive(true);
            }
        }

        public void SkipTutorialClick()
        {
            var confirmPopup = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup().GetComponent<AreYouSurePopup>();

            // The confirmation is set up first and this popup is closed right after. The Yes
            // callback reaches SkipTutorial, which reads only global singletons.
            confirmPopup.ContentString = Strings.Instance.GetString("exit_tutorial_confirmation");
            confirmPopup.YesClick = (popup) =>
            {
                SkipTutorial();
            };

            Close();
        }

        private void SkipTutorial()
        {
            // The analytics event is sent before SkipAllTutorials, so FirstNonCompleteTutorialId
            // still finds the tutorial being skipped.
            var userState = GlobalManager.Instance.GetRequest<UserState>();
            if (userState.AnyNonCompletedTutorials())
            {
                ConcreteAnalyticsEvents.SHSkipTutorial(userState.FirstNonCompleteTutorialId());
            }

            userState.SkipAllTutorials();
            TutorialsController.Instance.SkipScenario();
            // Marks tutorial games finished, which is the flag that gates the surrender button in
            // Awake.
            MainMenuManager.Instance.TutorialGamesFinished = true;

            // Battle tutorial scenarios are skipped only while a match is running.
            if (GameManager.HasInstance())
            {
                TutorialsController.Instance.SkipBattleScenarios();
            }
        }

        public void ShowLogoutExtended()
        {
            HideExtendedWindows();

            if (Versions.IsSmallScreen) // Используем попап подтверждения для выхода на маленьком экране
            {
                var confirm = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup().GetComponent<AreYouSurePopup>();

                confirm.ContentString = LocalizationHelper.GetString("logout_confirmation", CaseTranslator.Case.AsIs);
                confirm.YesClick = (p) =>
                {
                    Logout();
                };
            }
            else
            {
                LogoutExdendedNode.SetActive(true);
            }
        }

        public void ShowLoginExtended()
        {
            HideExtendedWindows();

            if (Versions.IsSmallScreen) // Используем попап подтверждения для входа на маленьком экране
            {
                var confirm = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup().GetComponent<AreYouSurePopup>();

                confirm.ContentString = LocalizationHelper.GetString("login_confirmation", CaseTranslator.Case.AsIs);
                confirm.YesClick = (p) =>
                {
                    Login();
                };
            }
            else
            {
                LoginExdendedNode.SetActive(true);
            }
        }

        public void ShowExitExtended()
        {
            HideExtendedWindows();

            if (Versions.IsSmallScreen) // Используем попап подтверждения для выхода на маленьком экране
            {
                var confirm = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup().GetComponent<AreYouSurePopup>();

                confirm.ContentString = LocalizationHelper.GetString("exit_confirmation", CaseTranslator.Case.AsIs);
                confirm.YesClick = (p) =>
                {
                    ExitGame();
                };
            }
            else
            {
                ExitExdendedNode.SetActive(true);
            }
        }

        public void ShowSkipTutorialExtended()
        {
            HideExtendedWindows();

            if (Versions.IsSmallScreen)
            {
                var confirm = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup().GetComponent<AreYouSurePopup>();

                confirm.ContentString = LocalizationHelper.GetString("skip_tutorial_confirmation", CaseTranslator.Case.AsIs);
                // Unlike the other confirmations, this one also closes the options popup after the
                // action.
                confirm.YesClick = (p) =>
                {
                    SkipTutorial();
                    Close();
                };
            }
            else
            {
                SkipTutorialExdendedNode.SetActive(true);
            }
        }

        public void ShowSkipRaidExtended()
        {
            HideExtendedWindows();

            // Raids use their own surrender popup on every screen size, with no inline node.
            SimpleSingleton<PopupController>.Instance.ShowRaidSurrenderPopup();
        }

        public void Settings()
        {
            // The options popup is destroyed before the settings popup opens, so the two never
            // show together.
            DestroyImmediate(gameObject); 
            SimpleSingleton<PopupController>.Instance.ShowSettingsPopup();
        }

        public void Logout()
        {
            // Logout sets the wants-to-login flag only in guest mode. Login below sets it always,
            // and both then go through MainMenuManager.Logout.
            if (SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginMode)
            {
                SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginPlayerWantsToLogin = true;
            }
            MainMenuManager.Instance.Logout(true);
        }

        public void Login()
        {
            SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginPlayerWantsToLogin = true;
            MainMenuManager.Instance.Logout(true);
        }

        public void ExitGame()
        {
            Application.Quit();
        }

        public void Update()
        {
            // Each frame, a press outside the popup's bounds closes it.
            PopupUpdater.CheckPressOutOfBounds(Close);
        }

        public void OpenReportBugPopup()
        {
            // The bug report popup opens before this one is destroyed.
            SimpleSingleton<PopupController>.Instance.ShowReportBugPopup();
            CloseRequest();
        }

        public void Close()
        {
            // DestroyImmediate removes the popup within the current call rather than at the end of
            // the frame.
            DestroyImmediate(gameObject);
        }

        public void HideExtendedWindows()
        {
            SurrenderExdendedNode.SetActive(false);
            LogoutExdendedNode.SetActive(false);
            LoginExdendedNode.SetActive(false);
            ExitExdendedNode.SetActive(false);
            SkipTutorialExdendedNode.SetActive(false);
        }

        public void CloseRequest()
        {
            Close();
        }
    }
}
