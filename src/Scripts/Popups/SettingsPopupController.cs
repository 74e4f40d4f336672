/*
 * Runs the settings popup: on Awake it reads the current audio, quality, resolution, screen mode,
 * locale, privacy, card shirt and account values from shared singletons, shows them in labels and
 * toggles, and only then attaches listeners. Arrow buttons step private indices into cached
 * arrays, and each step refreshes a label and the arrow states through UpdateArrowsState. Audio,
 * log, replay, emote, notification and planet toggles write to their stores at once, while
 * language and quality/screen changes wait for the apply handlers. A tab strip is laid out from a
 * list of button types, and the special-codes tab shows mentor and trainee data read from a cached
 * server response. The popup also registers with LocalePrefs as an observer and unregisters in
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Assets.Scripts.ClientServerInteraction.ConnectorsToServer;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.Referals;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Localization;
using Assets.Scripts.Log;
using Assets.Scripts.Popups.Settings;
using Assets.Scripts.ScreenHelpers;
using Assets.Plugins;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
    /// <summary>
    /// Works as a LocalePrefs observer (Notify) and as a closable popup (CloseRequest), so outside
    /// code can refresh its texts or close it without knowing its layout.
    /// </summary>
    public class SettingsPopupController : MonoBehaviour, IObserver, IClosablePopup
    {
        /// <summary>
        /// Holds -1 until Awake sets it; the Prev/Next guards return early for any value outside
        /// the array, so pressing an arrow before Awake has run changes nothing.
        /// </summary>
        int _localeIndex = -1;
        int _qualityIndex = -1;
        int _resolutionIndex = -1;
        /// <summary>
        /// One of three privacy choices, 0 to 2, which NextShowHandIndex and PrevShowHandIndex
        /// cycle through.
        /// </summary>
        int _showHandIndex = -1;
        public Image CurrentCardShirtImage;
        public GameObject CurrentShirtText;
        public Toggle EmotesToggle;
        public Toggle EnableNotifications;
        public Button LeftQualityArrow;
        public Button LeftResolutionArrow;
        public Button LeftScreenModeArrow;
        public Button LeftShirtArrow;
        public Text LocaleDef;
        public Toggle LogToggle;
        public Slider MusicSlider;
        public Text QualityDef;
        public Toggle ReplayToggle;
        public Text ResolutionDef;
        public Text HandIndexDef;
        public Button RightQualityArrow;
        public Button RightResolutionArrow;
        public Button RightScreenModeArrow;
        public Button RightShirtArrow;
        public Text ScreenModeDef;
        public Button ShirtsApplyButton;
        public Slider SoundSlider;

        /// <summary>
        /// Collapsed on every placed tab button in CreateButtons.
        /// </summary>
        [SerializeField, Header("Buttons Creation")] private GameObject _separator;
        /// <summary>
        /// Pool of every tab button; CreateButtons hides them all, then turns on and places only
        /// the ones it asks for, matched by SettingsPopupParams.GetButtonByType.
        /// </summary>
        [SerializeField] private GameObject[] _allButtons;
        /// <summary>
        /// Container that CreateButtons resizes to fit the shown tabs and centres vertically in its
        /// parent.
        /// </summary>
        [SerializeField] private RectTransform _allButtonsRoot;

        [SerializeField, Header("Account")] private GameObject _changeEmailParent;
        [SerializeField] private Button _changeNicknameButton;
        [SerializeField] private GameObject _convertAccountToSecuredParent;
        [SerializeField] private GameObject _connectMobileAccountParent;
        [SerializeField] private GameObject _connectSteamAccountParent;
        [SerializeField] private Text _account_changeNameText;
        [SerializeField] private InputField _account_changeEmailField;

        [SerializeField, Header("Special Codes")] private Text _codes_PlayerStatus;
        [SerializeField] private Text _codes_PlayerStatusComment;
        [SerializeField] private InputField _codes_codeInput;
        [SerializeField] private GameObject _codes_recruitCodeObject;
        [SerializeField] private Text _codes_recruitCode;
        [SerializeField] private ReferalVisualInfo _codes_traineeReferral;
        /// <summary>
        /// Fixed number of trainee rows; a professional with more trainers than rows sees only the
        /// first ones.
        /// </summary>
        [SerializeField] private ReferalVisualInfo[] _codes_referals;

        [SerializeField, Header("Graphics Tab")] private Toggle _dynamicPlanetToggle;
        [SerializeField] private GameObject _graphicsResolutionGameObject;
        [SerializeField] private GameObject _graphicsOtherGroupGameObject;

        /// <summary>
        /// Order is Windowed, FullScreen, WindowedFullScreen, and _indexScreenMode indexes this
        /// array and is also cast to ScreenMode, so the order must match the enum's numeric values.
        /// </summary>
        ScreenMode[] _arrayScreenModes;
        bool _changeResInProgress;
        string _currentShirtId;
        [SerializeField] private Text _currentShirtText;
        [SerializeField] private Text _currentShirtName;
        Dictionary<ScreenMode, string> _dictScreenModesDescription;
        /// <summary>
        /// Serves both as the array index and as the ScreenMode value, because it starts as the
        /// casted current mode in InitScreenModes.
        /// </summary>
        int _indexScreenMode;

        /// <summary>
        /// Becomes true near the end of Awake; until then the slider handlers ignore value changes.
        /// </summary>
        bool _isLoaded;
        string[] _locales;
        /// <summary>
        /// Mode last applied, so OnApplyQualitySettings can tell when the player leaves
        /// WindowedFullScreen for Windowed and needs the window-move coroutine.
        /// </summary>
        ScreenMode _prevScreenMode;
        string[] _qualities;
        Resolution[] _resolutions;

        /// <summary>
        /// LocalePrefs calls this while the popup is registered; the locale and quality labels are
        /// the two that get rebuilt here from localized strings.
        /// </summary>
        public void Notify()
        {
            SetLocale();
            SetQuality();
        }

        public void CloseRequest()
        {
            Close();
        }

        /// <summary>
        /// Each control gets its value before any listener is attached at the end of this method,
        /// so setting isOn or value here does not write back into the stores.
        /// </summary>
        public void Awake()
        {
            MusicSlider.value = UnitySingleton<AudioEnabler>.Instance.MusicVolume;
            SoundSlider.value = UnitySingleton<AudioEnabler>.Instance.AudioVolume;

            // The replay and log toggles are read only when both exist, yet listeners are later
            // added to both without a check.
            if (ReplayToggle != null && LogToggle != null)
            {
                ReplayToggle.isOn = UnitySingleton<PrefsManager>.Instance.ReplayEnabled;
                LogToggle.isOn = UnitySingleton<PrefsManager>.Instance.LogEnabled;
            }

            // Quality names come from Unity, and the current level is their index, so the arrows
            // step through Unity's own quality list.
            _qualities = QualitySettings.names;
            _qualityIndex = QualitySettings.GetQualityLevel();

            _resolutions = SimpleSingleton<ScreenManager>.Instance.SupportedResolutions;
            _resolutionIndex = 0; //Resolution for Windowed mode by default
            // SetPrivacy(false) only draws this value; it does not write it back to
            // PrivacySettings.
            _showHandIndex = SimpleSingleton<PrivacySettings>.Instance.ShowHandIndex;

            SetPrivacy(false);

            _locales = LocaleConst.LocalesList.ToArray();
            // Starts at the first locale, so a saved locale missing from the list shows as index
            // 0.
            _localeIndex = 0;
            for (int i = 0; i < _locales.Length; ++i)
            {
                if (_locales[i] == SimpleSingleton<LocalePrefs>.Instance.CurrentLocaleFromPrefs)
                {
                    _localeIndex = i;
                    break;
                }
            }

            // No break here, so when several supported resolutions equal the screen size the last
            // one wins; with no match the index stays 0.
            for (int i = 0; i < _resolutions.Length; ++i)
            {
                if (_resolutions[i].width == Screen.width && _resolutions[i].height == Screen.height)
                {
                    _resolutionIndex = i;
                }
            }

            SetResolution();
            SetQuality();
            SetLocale();
            InitScreenModes();

            InitAccountPart();

            EnableNotifications.isOn = UnitySingleton<AppWindowExpandChecker>.Instance.ShowNotifications;
            _isLoaded = true;

            SimpleSingleton<LocalePrefs>.Instance.RegisterObserver(this);
            UpdateArrowsState();

            // Assigned before the emote listener is attached, so loading the saved value does not
            // trigger a save.
            EmotesToggle.isOn = UnitySingleton<PrefsManager>.Instance.EmotesBlocked;

            CurrentCardShirtImage.sprite = UnitySingleton<ShirtManager>.Instance.GetCurrentCardShirtSprite();
            // The preview starts on the equipped shirt, so the apply button's second test compares
            // that id with CurrentShirt again.
            _currentShirtId = AvailableShirts.Instance.CurrentShirt;
            CurrentShirtText.SetActive(true);
            ShirtsApplyButton.interactable = AvailableShirts.Instance.IsUnlocked(_currentShirtId) && _currentShirtId != AvailableShirts.Instance.CurrentShirt;
            // An arrow stays enabled only while stepping in its direction yields a different id.
            LeftShirtArrow.interactable = AvailableShirts.Instance.GetPreviousShirt(_currentShirtId) != _currentShirtId;
            RightShirtArrow.interactable = AvailableShirts.Instance.GetNextShirt(_currentShirtId) != _currentShirtId;
            SetShirtInfo();

            CreateButtons();

            InitGraphicsTab();

            // Draws the referral tab from whatever response is already cached, then asks the
            // server for a fresh status.
            OnReferalsUpdated();
            UpdateReferalsInfo();

            // Strips whitespace from the code the player types as they type it.
            _codes_codeInput.onValueChanged.AddListener(OnSpecialCodeInputFieldChanged);

            // The controls' bindings that the prefab holds.
            SoundSlider.onValueChanged.AddListener(value => OnSoundClicked(true));
            // Both slider lambdas pass true, which the handlers ignore because they read the
            // slider itself.
            MusicSlider.onValueChanged.AddListener(value => OnMusicClicked(true));
            LogToggle.onValueChanged.AddListener(SwitchLogState);
            ReplayToggle.onValueChanged.AddListener(SwitchReplaysState);
            EmotesToggle.onValueChanged.AddListener(SwitchEmotesState);
            EnableNotifications.onValueChanged.AddListener(SwitchNotificationsState);
            _dynamicPlanetToggle.onValueChanged.AddListener(isOn => OnChangeDynamicPlanetState());
            LeftQualityArrow.onClick.AddListener(PrevQuality);
            RightQualityArrow.onClick.AddListener(NextQuality);
            LeftResolutionArrow.onClick.AddListener(PrevResolution);
            RightResolutionArrow.onClick.AddListener(NextResolution);
            LeftScreenModeArrow.onClick.AddListener(PrevScreenMode);
            RightScreenModeArrow.onClick.AddListener(NextScreenMode);
            LeftShirtArrow.onClick.AddListener(PreviuosShirtPress);
            RightShirtArrow.onClick.AddListener(NextShirtPress);
            ShirtsApplyButton.onClick.AddListener(ApplyShirt);
            _changeNicknameButton.onClick.AddListener(Account_ChangeNameClicked);
        }

        /// <summary>
        /// Runs after Awake, when the user state and login settings are read to choose which
        /// account rows appear.
        /// </summary>
        void Start()
        {
            // The nickname button is locked for as long as a tutorial is active when the popup
            // opens.
            _changeNicknameButton.interactable = !SimpleSingleton<TutorialsController>.Instance.IsTutorialActive();

            var state = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests[@"userstate"];
            // A user with no account email while guest or mobile login is on sees the
            // convert-to-secured row instead of the email row; for example no email with guest
            // login on hides the email row.
            if (!state.HaveAccountEmail && (SimpleSingleton<GuestLoginSettings>.Instance.GuestLoginEnabled || SimpleSingleton<MobileLoginSettings>.Instance.MobileLoginEnabled))
            {
                _changeEmailParent.SetActive(false);
                _convertAccountToSecuredParent.SetActive(true);
            }
            else
            {
                _changeEmailParent.SetActive(true);
                _convertAccountToSecuredParent.SetActive(false);
            }

            // Both connect rows start hidden; the mobile row is then shown only for a user with no
            // Google Play id who signed in with login and password, and the Steam row stays
            // hidden.
            _connectMobileAccountParent.SetActive(false);
            _connectSteamAccountParent.SetActive(false);

            _connectMobileAccountParent.SetActive(string.IsNullOrEmpty(state.GooglePlayAccountId) && UnitySingleton<ConnectorSelector>.Instance.IsLoginAndPasswordAuthentification);
        }

        /// <summary>
        /// Builds the localized screen mode names and starts the selection on the mode
        /// ScreenManager reports as current.
        /// </summary>
        private void InitScreenModes()
        {
            _arrayScreenModes = new[] {ScreenMode.Windowed, ScreenMode.FullScreen, ScreenMode.WindowedFullScreen};
            _dictScreenModesDescription = new Dictionary<ScreenMode, string>();
            _dictScreenModesDescription.Add(
                ScreenMode.Windowed,
                LocalizationHelper.GetString("screenmode_w", CaseTranslator.Case.MakeFirstLetterUpper));
            _dictScreenModesDescription.Add(
                ScreenMode.FullScreen,
                LocalizationHelper.GetString("screenmode_fs", CaseTranslator.Case.MakeFirstLetterUpper));
            _dictScreenModesDescription.Add(
                ScreenMode.WindowedFullScreen,
                LocalizationHelper.GetString("screenmode_wfs", CaseTranslator.Case.MakeFirstLetterUpper));

            // Casting the enum straight to an index relies on _arrayScreenModes listing modes in
            // their numeric order.
            _indexScreenMode = (int) SimpleSingleton<ScreenManager>.Instance.CurrentScreenMode;
            _prevScreenMode = SimpleSingleton<ScreenManager>.Instance.CurrentScreenMode;
            SetScreenMode();
        }

        /// <summary>
        /// Each label is optional; a missing one is skipped, so the other can still be filled.
        /// </summary>
        private void SetShirtInfo()
        {
            if (_currentShirtName != null)
            {
                _currentShirtName.text = UnitySingleton<ShirtManager>.Instance.GetShirtName(_currentShirtId);
            }

            if (_currentShirtText != null)
            {
                _currentShirtText.text = UnitySingleton<ShirtManager>.Instance.GetShirtDescription(_currentShirtId);
            }
        }

        /// <summary>
        /// Only moves the preview; nothing is sent until ApplyShirt. The apply button turns on only
        /// for an unlocked shirt other than the equipped one.
        /// </summary>
        public void NextShirtPress()
        {
            _currentShirtId = AvailableShirts.Instance.GetNextShirt(_currentShirtId);
            CurrentCardShirtImage.sprite = UnitySingleton<ShirtManager>.Instance.GetCardShirtSpriteById(_currentShirtId);
            ShirtsApplyButton.interactable = AvailableShirts.Instance.IsUnlocked(_currentShirtId) && _currentShirtId != AvailableShirts.Instance.CurrentShirt;
            // The current-shirt marker is shown only while the preview is the equipped shirt.
            CurrentShirtText.SetActive(_currentShirtId == AvailableShirts.Instance.CurrentShirt);
            LeftShirtArrow.interactable = AvailableShirts.Instance.GetPreviousShirt(_currentShirtId) != _currentShirtId;
            RightShirtArrow.interactable = AvailableShirts.Instance.GetNextShirt(_currentShirtId) != _currentShirtId;
            SetShirtInfo();
        }

        /// <summary>
        /// Mirrors NextShirtPress, stepping back instead of forward.
        /// </summary>
        public void PreviuosShirtPress()
        {
            _currentShirtId = AvailableShirts.Instance.GetPreviousShirt(_currentShirtId);
            CurrentCardShirtImage.sprite = UnitySingleton<ShirtManager>.Instance.GetCardShirtSpriteById(_currentShirtId);
            ShirtsApplyButton.interactable = AvailableShirts.Instance.IsUnlocked(_currentShirtId) && _currentShirtId != AvailableShirts.Instance.CurrentShirt;
            CurrentShirtText.SetActive(_currentShirtId == AvailableShirts.Instance.CurrentShirt);
            LeftShirtArrow.interactable = AvailableShirts.Instance.GetPreviousShirt(_currentShirtId) != _currentShirtId;
            RightShirtArrow.interactable = AvailableShirts.Instance.GetNextShirt(_currentShirtId) != _currentShirtId;
            SetShirtInfo();
        }

        /// <summary>
        /// Sends the previewed id through the main menu connection and marks it current in the UI
        /// without waiting for any reply.
        /// </summary>
        public void ApplyShirt()
        {
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SetShirt(_currentShirtId);
            ShirtsApplyButton.interactable = false;
            CurrentShirtText.SetActive(true);
        }

        /// <summary>
        /// Disables an arrow at the end of its range; for example with six quality levels and index
        /// 5, right is off and left is on.
        /// </summary>
        private void UpdateArrowsState()
        {
            LeftQualityArrow.interactable = _qualityIndex != 0;
            RightQualityArrow.interactable = _qualityIndex != _qualities.Length - 1;
            LeftResolutionArrow.interactable = _resolutionIndex != 0;
            RightResolutionArrow.interactable = _resolutionIndex != _resolutions.Length - 1;
            LeftScreenModeArrow.interactable = _indexScreenMode != 0;
            RightScreenModeArrow.interactable = _indexScreenMode != _arrayScreenModes.Length - 1;

            // The resolution is not chosen in WindowedFullScreen, so both resolution arrows are
            // locked there whatever the index.
            var selectedScreenMode = (ScreenMode)_indexScreenMode;
            if (selectedScreenMode == ScreenMode.WindowedFullScreen)
            {
                LeftResolutionArrow.interactable = false;
                RightResolutionArrow.interactable = false;
            }
        }

#region PrivacyPart

        /// <summary>
        /// Pass false to redraw only; pass true to also store the choice in PrivacySettings.
        /// </summary>
        private void SetPrivacy(bool sendToServer)
        {
            HandIndexDef.text = LocalizationHelper.GetString(SimpleSingleton<PrivacySettings>.Instance.DescriptionByIndex(_showHandIndex),
                CaseTranslator.Case.MakeFirstLetterUpper) + string.Empty;
            if (sendToServer)
            {
                SimpleSingleton<PrivacySettings>.Instance.ShowHandIndex = _showHandIndex;
            }
        }

        /// <summary>
        /// Wraps forward: 0, 1, 2, then 3 becomes 3 % 3 = 0.
        /// </summary>
        public void NextShowHandIndex()
        {
            ++_showHandIndex;
            if (_showHandIndex >= 3)
            {
                _showHandIndex %= 3;
            }

            SetPrivacy(true);
        }

        /// <summary>
        /// Wraps backward: 0 minus 1 gives -1, which becomes 2.
        /// </summary>
        public void PrevShowHandIndex()
        {
            --_showHandIndex;
            if (_showHandIndex < 0)
            {
                _showHandIndex = 2;
            }

            SetPrivacy(true);
        }

#endregion

        /// <summary>
        /// Shows the chosen resolution as width, x, height, for example 1920x1080.
        /// </summary>
        private void SetResolution()
        {
            ResolutionDef.text = _resolutions[_resolutionIndex].width + @"x" + _resolutions[_resolutionIndex].height;
        }

        /// <summary>
        /// Clamps at the first entry rather than wrapping, matching the left arrow being disabled
        /// at index 0.
        /// </summary>
        public void PrevResolution()
        {
            if (_resolutionIndex < 0 || _resolutionIndex >= _resolutions.Length)
            {
                return;
            }

            --_resolutionIndex;
            if (_resolutionIndex < 0)
            {
                _resolutionIndex = 0;
            }

            SetResolution();
            UpdateArrowsState();
        }

        /// <summary>
        /// Clamps at the last entry; with four resolutions, index 3 stays 3.
        /// </summary>
        public void NextResolution()
        {
            if (_resolutionIndex < 0 || _resolutionIndex >= _resolutions.Length)
            {
                return;
            }

            ++_resolutionIndex;
            if (_resolutionIndex >= _resolutions.Length)
            {
                _resolutionIndex = _resolutions.Length - 1;
            }

            SetResolution();
            UpdateArrowsState();
        }

        /// <summary>
        /// Turns the locale code into its description, lowercases it to form a string key, then
        /// upper-cases the first letter of the translated text.
        /// </summary>
        private void SetLocale()
        {
            LocaleDef.text = SimpleSingleton<CaseTranslator>.Instance.TranslateCase(
                SimpleSingleton<Strings>.Instance.GetString(LocaleConst.GetLocaleDescription(_locales[_localeIndex]).ToLower()),
                CaseTranslator.Case.MakeFirstLetterUpper);
        }

        /// <summary>
        /// Unlike quality and resolution, locales wrap: from index 0 it jumps to the last locale.
        /// </summary>
        public void PrevLocale()
        {
            if (_localeIndex < 0 || _localeIndex >= _locales.Length)
            {
                return;
            }

            --_localeIndex;
            if (_localeIndex < 0)
            {
                _localeIndex = _locales.Length - 1;
            }

            SetLocale();
        }

        /// <summary>
        /// Wraps to 0 past the end; with three locales, index 2 becomes 0.
        /// </summary>
        public void NextLocale()
        {
            if (_localeIndex < 0 || _localeIndex >= _locales.Length)
            {
                return;
            }

            ++_localeIndex;
            if (_localeIndex >= _locales.Length)
            {
                _localeIndex = 0;
            }

            SetLocale();
        }

        /// <summary>
        /// Quality names double as string keys once lowercased, so a level named High is looked up
        /// under high.
        /// </summary>
        private void SetQuality()
        {
            QualityDef.text = SimpleSingleton<CaseTranslator>.Instance.TranslateCase(
                SimpleSingleton<Strings>.Instance.GetString(_qualities[_qualityIndex].ToLower()),
                CaseTranslator.Case.MakeFirstLetterUpper);
        }

        /// <summary>
        /// Clamps at Windowed, the first mode, and refreshes the arrows, which also locks or
        /// unlocks the resolution arrows.
        /// </summary>
        public void PrevScreenMode()
        {
            if (_indexScreenMode < 0 || _indexScreenMode >= _arrayScreenModes.Length)
            {
                return;
            }

            --_indexScreenMode;
            if (_indexScreenMode < 0)
            {
                _indexScreenMode = 0;
            }

            SetScreenMode();
            UpdateArrowsState();
        }

        /// <summary>
        /// Casts the index to ScreenMode, which works only while the array order matches the enum
        /// values.
        /// </summary>
        private void SetScreenMode()
        {
            var selectedScreenMode = (ScreenMode)_indexScreenMode;
            ScreenModeDef.text = _dictScreenModesDescription[selectedScreenMode];
        }

        /// <summary>
        /// Clamps at the lowest level; the level is applied only by OnApplyQualitySettings.
        /// </summary>
        public void PrevQuality()
        {
            if (_qualityIndex < 0 || _qualityIndex >= _qualities.Length)
            {
                return;
            }

            --_qualityIndex;
            if (_qualityIndex < 0)
            {
                _qualityIndex = 0;
            }

            SetQuality();
            UpdateArrowsState();
        }

        /// <summary>
        /// Clamps at the highest level, for example six levels stop at index 5.
        /// </summary>
        public void NextQuality()
        {
            if (_qualityIndex < 0 || _qualityIndex >= _qualities.Length)
            {
                return;
            }

            ++_qualityIndex;
            if (_qualityIndex >= _qualities.Length)
            {
                _qualityIndex = _qualities.Length - 1;
            }

            SetQuality();
            UpdateArrowsState();
        }

        /// <summary>
        /// Clamps at WindowedFullScreen, the last mode.
        /// </summary>
        public void NextScreenMode()
        {
            if (_indexScreenMode < 0 || _indexScreenMode >= _arrayScreenModes.Length)
            {
                return;
            }

            ++_indexScreenMode;
            if (_indexScreenMode >= _arrayScreenModes.Length)
            {
                _indexScreenMode = _arrayScreenModes.Length - 1;
            }

            SetScreenMode();
            UpdateArrowsState();
        }

        private void OnScreenModeSelectionChanged(int selectedIndex)
        {
        }

        /// <summary>
        /// A locale that differs from the active one opens the new-session popup; the choice is
        /// saved to prefs in every case.
        /// </summary>
        public void OnApplyLanguageSettings()
        {
            if (_locales[_localeIndex] != SimpleSingleton<LocalePrefs>.Instance.CurrentLocale)
            {
                SimpleSingleton<PopupController>.Instance.ShowNewSessionPopup();
            }

            SimpleSingleton<LocalePrefs>.Instance.CurrentLocaleFromPrefs = _locales[_localeIndex];
        }

        /// <summary>
        /// Applies quality first, then the screen mode and resolution, records the mode in
        /// _prevScreenMode and saves it through ScreenManager.
        /// </summary>
        public void OnApplyQualitySettings()
        {
            QualitySettings.SetQualityLevel(_qualityIndex, true);
            // Set only when the window-move coroutine will close the popup itself, since closing
            // now would destroy this object and end the coroutine.
            bool closeAfterMove = false;
            if (_resolutions != null)
            {
                var selectedScreenMode = _arrayScreenModes[_indexScreenMode];

                switch (selectedScreenMode)
                {
                    case ScreenMode.Windowed:
                        // Leaving WindowedFullScreen for Windowed goes through CoroutineMoveWindow
                        // instead of a single SetResolution call.
                        if (_prevScreenMode == ScreenMode.WindowedFullScreen)
                        {
                            StartCoroutine(CoroutineMoveWindow());
                            closeAfterMove = true;
                            _prevScreenMode = ScreenMode.Windowed;
                        }
                        else
                        {
                            Screen.SetResolution(_resolutions[_resolutionIndex].width, _resolutions[_resolutionIndex].height, false);
                            _prevScreenMode = ScreenMode.Windowed;
                        }
                        break;
                    case ScreenMode.FullScreen:
                        Screen.SetResolution(_resolutions[_resolutionIndex].width, _resolutions[_resolutionIndex].height, true);
                        _prevScreenMode = ScreenMode.FullScreen;
                        break;
                    // Only records the mode here; no resolution call is made for it in this
                    // method.
                    case ScreenMode.WindowedFullScreen:
                        _prevScreenMode = ScreenMode.WindowedFullScreen;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();

                }

                SimpleSingleton<ScreenManager>.Instance.SaveScreenMode(selectedScreenMode);
            }

            // Redraws the label from the chosen index after the change.
            SetResolution();
            if (!closeAfterMove)
            {
                CloseRequest();
            }
        }

        /// <summary>
        /// Leaves full screen, waits one physics step, then strips the window borders through
        /// BorderlessOptions.
        /// </summary>
        private IEnumerator ApplyWindowedFullScreenMode()
        {
            Screen.fullScreen = false; // If set fullScreen while don't change resolution, it does nothing.
            yield return new WaitForFixedUpdate();
            BorderlessOptions.QuickDisableBorders();
        }

        /// <summary>
        /// Sets a size one pixel smaller, then the real one, a physics step apart, for example
        /// 1919x1079 then 1920x1080, before moving the window and closing the popup.
        /// </summary>
        private IEnumerator CoroutineMoveWindow()
        {
            Screen.SetResolution(_resolutions[_resolutionIndex].width - 1, _resolutions[_resolutionIndex].height - 1, false);
            yield return new WaitForFixedUpdate();

            Screen.SetResolution(_resolutions[_resolutionIndex].width, _resolutions[_resolutionIndex].height, false);
            yield return new WaitForFixedUpdate();

            BorderlessOptions.MoveWindowBottom(15);
            CloseRequest();
        }

        public void QuitClick()
        {
            Application.Quit();
        }

        /// <summary>
        /// Stores the slider value, not the argument, and saves; ignored until Awake finishes so
        /// the initial value is not written back.
        /// </summary>
        public void OnSoundClicked(bool isOn)
        {
            if (!_isLoaded)
            {
                return;
            }

            UnitySingleton<AudioEnabler>.Instance.AudioVolume = SoundSlider.value;
            UnitySingleton<AudioEnabler>.Instance.Save();
        }

        /// <summary>
        /// Same as OnSoundClicked, for music volume.
        /// </summary>
        public void OnMusicClicked(bool isOn)
        {
            if (!_isLoaded)
            {
                return;
            }

            UnitySingleton<AudioEnabler>.Instance.MusicVolume = MusicSlider.value;
            UnitySingleton<AudioEnabler>.Instance.Save();
        }

        /// <summary>
        /// Surrenders the current game through GameManager and then removes the popup.
        /// </summary>
        public void Surrender()
        {
            NoSingleton<GameManager>.Instance.Surrender();
            Destroy(gameObject);
        }

        /// <summary>
        /// Uses the toggle's own state rather than the argument, then saves PrefsManager.
        /// </summary>
        public void SwitchLogState(bool isOn)
        {
            UnitySingleton<PrefsManager>.Instance.LogEnabled = LogToggle.isOn;
            UnitySingleton<PrefsManager>.Instance.Save();
        }

        /// <summary>
        /// Unlike the other toggles, no Save call follows this assignment.
        /// </summary>
        public void SwitchNotificationsState(bool isOn)
        {
            UnitySingleton<AppWindowExpandChecker>.Instance.ShowNotifications = EnableNotifications.isOn;
        }

        /// <summary>
        /// Flips the toggle by code; the listener attached in Awake may also call
        /// SwitchNotificationsState, so the value is written again with the same result.
        /// </summary>
        public void SwitchToggleNotificationState()
        {
            EnableNotifications.isOn = !EnableNotifications.isOn;
            SwitchNotificationsState(EnableNotifications.isOn);
        }

        public void SwitchReplaysState(bool isOn)
        {
            UnitySingleton<PrefsManager>.Instance.ReplayEnabled = ReplayToggle.isOn;
            UnitySingleton<PrefsManager>.Instance.Save();
        }

        public void SwitchEmotesState(bool isOn)
        {
            UnitySingleton<PrefsManager>.Instance.EmotesBlocked = EmotesToggle.isOn;
            UnitySingleton<PrefsManager>.Instance.Save();
        }

        /// <summary>
        /// Each frame passes Close to PopupUpdater.CheckPressOutOfBounds as the action to run.
        /// </summary>
        public void Update()
        {
            PopupUpdater.CheckPressOutOfBounds(Close, null);
        }

        /// <summary>
        /// Unregisters from LocalePrefs so later locale changes do not call Notify on a destroyed
        /// popup.
        /// </summary>
        public void OnDestroy()
        {
            SimpleSingleton<LocalePrefs>.Instance.RemoveObserver(this);
        }

        /// <summary>
        /// Destroys at once, which also triggers OnDestroy and unregisters the observer.
        /// </summary>
        public void Close()
        {
            DestroyImmediate(gameObject);
        }

#region Graphics

        /// <summary>
        /// Loads the dynamic planet flag before its listener is attached in Awake, so loading does
        /// not save.
        /// </summary>
        private void InitGraphicsTab()
        {
            _dynamicPlanetToggle.isOn = UnitySingleton<PrefsManager>.Instance.DynamicPlanet;

            //I can not recalc bounds for better UI, because values from screenmanager are inaccurate (in window mod)
            //So I'll hardcode again
            _graphicsResolutionGameObject.SetActive(false);
            // Keeps the group's x and z and sets only its local y.
            Vector3 position = _graphicsOtherGroupGameObject.transform.localPosition;
            _graphicsOtherGroupGameObject.transform.localPosition = new Vector3(position.x, 361.6f, position.z);
        }

        /// <summary>
        /// Reads the toggle state and saves PrefsManager at once.
        /// </summary>
        public void OnChangeDynamicPlanetState()
        {
            UnitySingleton<PrefsManager>.Instance.DynamicPlanet = _dynamicPlanetToggle.isOn;
            UnitySingleton<PrefsManager>.Instance.Save();
        }
#endregion

#region Account
        /// <summary>
        /// Fills the name label from the cached user state and the email field from the saved
        /// login.
        /// </summary>
        private void InitAccountPart()
        {
            var userState = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            _account_changeNameText.text = userState.Name;
            _account_changeEmailField.text = SimpleSingleton<GlobalManager>.Instance.Prefs.Login;
        }

        public void Account_ChangeNameClicked()
        {
            SimpleSingleton<PopupController>.Instance.ShowChangeNickNamePopup();
        }

        public void AccountConvertToSecuredButtonClicked()
        {
            SimpleSingleton<PopupController>.Instance.ShowRegisterUserByEmailPopup();
        }

        /// <summary>
        /// Starts linking a mobile account; on success OnAccountConnected hides the connect row.
        /// </summary>
        public void AccountConnectButtonClicked()
        {
            ScLogger.I("Start Account Connection", ScLogger.ModuleType.Unknown);
            UnitySingleton<MobileConnectorWhenNotMobileAuthIsUsing>.Instance.ConnectAccount(OnAccountConnected);
        }

        private void OnAccountConnected()
        {
            _connectMobileAccountParent.SetActive(false);
        }

        /// <summary>
        /// Repeats InitAccountPart so outside code can refresh the name and email after they
        /// change.
        /// </summary>
        public void UpdateAccountVisualPart()
        {
            var userState = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            _account_changeNameText.text = userState.Name;
            _account_changeEmailField.text = SimpleSingleton<GlobalManager>.Instance.Prefs.Login;
        }

        //Change the position of the buttons according to the list of buttons
        private void CreateButtons()
        {
            // The list order is the on-screen order, top to bottom.
            var buttonsList = new List<SettingsPopupParams.ButtonType>();
            buttonsList.Add(SettingsPopupParams.ButtonType.Account);

            // Small screens get one combined graphics and sound tab instead of two.
            if (Versions.IsSmallScreen)
            {
                buttonsList.Add(SettingsPopupParams.ButtonType.GraphicsSound);
            }
            else
            {
                buttonsList.Add(SettingsPopupParams.ButtonType.Graphics);
                buttonsList.Add(SettingsPopupParams.ButtonType.Sound);
            }

            // The customisation tab is added only while NoSingleton<GameManager> has no instance.
            if (!NoSingleton<GameManager>.HasInstance())
            {
                buttonsList.Add(SettingsPopupParams.ButtonType.Customisation);
            }

            buttonsList.Add(SettingsPopupParams.ButtonType.Privacy);
            buttonsList.Add(SettingsPopupParams.ButtonType.Language);
            buttonsList.Add(SettingsPopupParams.ButtonType.SpecialCodes);

            CreateButtons(buttonsList.ToArray());
        }

        /// <summary>
        /// Each placed button sits ButtonsOffsetY below the previous one, starting at
        /// FirstButtonPosY.
        /// </summary>
        private void CreateButtons(SettingsPopupParams.ButtonType[] buttons)
        {
            //Disable all buttons
            foreach (var button in _allButtons)
            {
                button.SetActive(false);
            }

            // Makes the first placed toggle the only one turned on, so exactly one tab opens
            // selected.
            var isTogglePlaced = false;

            //Enable the right number of buttons in the correct order
            int buttonsCount = 0;
            for (int i = 0; i < buttons.Length; ++i)
            {
                var buttonObject = SettingsPopupParams.GetButtonByType(buttons[i], _allButtons);
                // An unknown type is logged and skipped without counting, so no gap is left where
                // it would have gone.
                if (buttonObject == null)
                {
                    ScLogger.E("Settings Popup: Unknown Button Type!", ScLogger.ModuleType.Unknown);
                }
                else
                {
                    buttonObject.SetActive(true);

                    //Setup position
                    buttonObject.transform.localPosition = new Vector3(
                        0,
                        SettingsPopupParams.FirstButtonPosY - SettingsPopupParams.ButtonsOffsetY * buttonsCount,
                        0
                    );

                    //Place the toggle, we need to select only one toggle, the first one if any
                    var toggle = buttonObject.GetComponent<Toggle>();
                    if (toggle != null)
                    {
                        toggle.isOn = !isTogglePlaced;
                        isTogglePlaced = true;
                    }


                    ++buttonsCount;

                    _separator.SetActive(false);
                }
            }

            //Recalulcate parent's size. Place it in center of the parent
            if (_allButtonsRoot != null)
            {
                // Sizes the container to the shown buttons and centres it; for example offset 60,
                // six buttons and a 600-high parent give height 360 and a top inset of 120.
                float rootHeight = SettingsPopupParams.ButtonsOffsetY*buttonsCount;
                var rootParent = _allButtonsRoot.parent.GetComponent<RectTransform>();
                _allButtonsRoot.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, (rootParent.rect.height - rootHeight) / 2, rootHeight);
            }
        }
#endregion


#region Special codes
        /// <summary>
        /// Removes spaces, line breaks and tabs; writing the result back fires this handler again,
        /// but the text is already stripped, so nothing more changes.
        /// </summary>
        public void OnSpecialCodeInputFieldChanged(string text)
        {
            text = text.Replace(" ", string.Empty)
                        .Replace("\n", string.Empty)
                        .Replace("\r", string.Empty)
                        .Replace("\t", string.Empty);

            _codes_codeInput.text = text;
        }

        /// <summary>
        /// Asks for fresh referral data only when the tab turns on; turning it off, or a missing
        /// button or toggle, does nothing.
        /// </summary>
        public void OnSpecialCodesToggleSwithed()
        {
            var button = SettingsPopupParams.GetButtonByType(SettingsPopupParams.ButtonType.SpecialCodes, _allButtons);
            if (button == null)
            {
                return;
            }

            var toggle = button.GetComponent<Toggle>();
            if (toggle == null)
            {
                return;
            }

            if (toggle.isOn)
            {
                UpdateReferalsInfo();
            }
        }

        /// <summary>
        /// Only sends the request; OnReferalsUpdated draws whatever response is cached under
        /// referalstatus.
        /// </summary>
        private void UpdateReferalsInfo()
        {
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetReferralStatus();
        }

        /// <summary>
        /// Draws the special-codes tab from the cached response and returns early, leaving the tab
        /// as it was, when the response has no referral info.
        /// </summary>
        public void OnReferalsUpdated()
        {
            var requestData = (ReferalsInfoResponse)SimpleSingleton<GlobalManager>.Instance.Requests["referalstatus"];
            if (requestData.ReferrralInfo == null)
            {
                return;
            }


            var playerStatusComment = "";

            switch (requestData.ReferrralInfo.Status)
            {
                case ReferralStatus.Trainee:
                    var traineeReferralInfo = requestData.ReferrralInfo as TraineeReferralInfo;
                    // The mentor line shows only with a mentor name and a positive deadline;
                    // otherwise the row is cleared.
                    if (!string.IsNullOrEmpty(traineeReferralInfo.MentorName) && traineeReferralInfo.Deadline > 0)
                    {
                        _codes_traineeReferral.Init(SimpleSingleton<Strings>.Instance.GetString(@"mentor") + ":", traineeReferralInfo.MentorName, traineeReferralInfo.Deadline);
                        _codes_traineeReferral.AddBrackets();

                    }
                    else
                    {
                        _codes_traineeReferral.Init(string.Empty, string.Empty, 0);
                    }

                    foreach (var referal in _codes_referals)
                    {
                        referal.gameObject.SetActive(false);
                    }

                    break;
                case ReferralStatus.Professional:
                    var professionalReferralInfo = requestData.ReferrralInfo as ProfessionalReferralInfo;

                    // Chooses the plural ending by count: 1 gets none, 2 to 4 get
                    // two_three_four_ending, and anything else, 0 included, gets five_ending.
                    int referralsCount = professionalReferralInfo.Trainers.Count;
                    string suffix = string.Empty;
                    if (referralsCount == 1)
                    {
                        suffix = string.Empty;
                    }
                    else if (referralsCount == 2 || referralsCount == 3 || referralsCount == 4)
                    {
                        suffix = SimpleSingleton<Strings>.Instance.GetString(@"two_three_four_ending");
                    }
                    else
                    {
                        suffix = SimpleSingleton<Strings>.Instance.GetString(@"five_ending");
                    }

                    // For example three trainers give a comment like [ 3 trainee ] followed by the
                    // two_three_four ending.
                    playerStatusComment += @"[ " + referralsCount
                                                 + @" " + SimpleSingleton<Strings>.Instance.GetString(@"trainee") + suffix
                                                 + @" ]";

                    _codes_recruitCode.text = professionalReferralInfo.ReferralCode;

                    // Shared by both loops: the first fills rows up to the trainer count or row
                    // count, whichever is smaller, the second hides the rest; two trainers and
                    // five rows leave rows 2 to 4 hidden.
                    int index = 0;
                    for (; index < professionalReferralInfo.Trainers.Count; ++index)
                    {
                        if (index >= _codes_referals.Length)
                            break;

                        var info = professionalReferralInfo.Trainers[index];
                        _codes_referals[index].Init(SimpleSingleton<RanksStorage>.Instance.GetRankName(info.Rank), info.Name, info.Deadline);
                        _codes_referals[index].gameObject.SetActive(true);
                    }

                    for (; index < _codes_referals.Length; ++index)
                    {
                        _codes_referals[index].gameObject.SetActive(false);
                    }

                    break;
                default:
                    // Any status other than Trainee or Professional shows the no-mentor note and
                    // hides every trainee row.
                    playerStatusComment += @"[ " + SimpleSingleton<Strings>.Instance.GetString(@"no_mentor") + @" ]";

                    foreach(var referal in _codes_referals)
                    {
                        referal.gameObject.SetActive(false);
                    }
                    break;
            }

            // The status title comes from a key that ReferralsConsts picks for each status.
            _codes_PlayerStatus.text = SimpleSingleton<Strings>.Instance
                .GetString(ReferralsConsts.GetStringKeyByStatus(requestData.ReferrralInfo.Status));

            _codes_PlayerStatusComment.text = playerStatusComment;

            // The recruit code shows only for professionals, and the mentor row only for trainees.
            _codes_recruitCodeObject.SetActive(requestData.ReferrralInfo.Status == ReferralStatus.Professional);
            _codes_traineeReferral.gameObject.SetActive(requestData.ReferrralInfo.Status == ReferralStatus.Trainee);
        }

        public void ShowHelpButtonClicked()
        {
            SimpleSingleton<PopupController>.Instance.ShowMentorshipRulesPopup();
        }

        /// <summary>
        /// Sends the typed code through the main menu connection and clears the field at once,
        /// before any reply.
        /// </summary>
        public void CheckPromoCode()
        {
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.UsePromoCode(_codes_codeInput.text);
            _codes_codeInput.text = string.Empty;
        }

        /// <summary>
        /// Copies the code as the label shows it, so it holds the last professional code drawn.
        /// </summary>
        public void OnCopyCodeClicked()
        {
            UniPasteBoard.SetClipBoardString(_codes_recruitCode.text);
        }

#endregion
    }
}
