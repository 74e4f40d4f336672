/*
 * Init has to run before anything else. It wires each mode button and each close button to the
 * shared commands storage, then sets State to Disabled, which hides the backdrop and both panels.
 * After that, every write to State redraws the panels. The backdrop shows whenever either panel is
 * open, and at most one of the two panels is active at a time. A click reaches
 * _commandsStorage.Execute with its command type and user data.
 */
using Assets.Scripts.Events;
using Assets.Scripts.UI.Core.ButtonCommands;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Home
{
    /// <summary>
    /// The panels that the small-screen home scene opens over itself: the missions panel and the
    /// game modes panel, with a shared backdrop. Button commands switch State; the mode buttons
    /// choose a game mode and the close buttons and the backdrop close the group.
    /// </summary>
    public class HomeScenePopupsGroup : MonoBehaviour
    {
        [SerializeField]
        private GameObject _background;

        [SerializeField]
        private GameObject _missionsPanel;

        [SerializeField]
        private GameObject _modesPanel;

        [SerializeField]
        private Button _casualButton;

        [SerializeField]
        private Button _rankedButton;

        [SerializeField]
        private Button _practiceButton;

        [SerializeField]
        private Button[] _closeButtons;

        private IButtonCommandsStorage _commandsStorage;
        /// <summary>
        /// Holds Disabled, the enum's first value, until Init or a caller sets it.
        /// </summary>
        private HomeScenePopupsGroupState _state;

        public HomeScenePopupsGroupState State
        {
            get { return _state; }
            set
            {
                _state = value;
                // Redraws even when the new value equals the old one, so a repeated write also
                // restores the panels.
                UpdatePanels();
            }
        }

        public void Init(IButtonCommandsStorage commandsStorage)
        {
            _commandsStorage = commandsStorage;

            // Mode buttons send an empty user object.
            AddCommand(_casualButton, ButtonCommandTypes.ChooseCasualGame, CustomObject.Empty);
            AddCommand(_rankedButton, ButtonCommandTypes.ChooseRankedGame, CustomObject.Empty);
            AddCommand(_practiceButton, ButtonCommandTypes.ChoosePracticeGame, CustomObject.Empty);

            if (_closeButtons != null)
            {
                foreach (var closeButton in _closeButtons)
                {
                    // Close buttons send this group as the command's user data.
                    AddCommand(closeButton, ButtonCommandTypes.CloseAllModeSelectionPopups, new CustomObject(this));
                }
            }

            // Set through the property rather than the field, so the panels match the state at
            // startup instead of keeping whatever was active in the scene.
            State = HomeScenePopupsGroupState.Disabled;
        }

        private void AddCommand(Button button, ButtonCommandTypes commandType, CustomObject userData)
        {
            if (button == null)
            {
                return;
            }

            // The lambda keeps this call's command type and user data. It reads _commandsStorage
            // only when clicked.
            button.onClick.AddListener(() => _commandsStorage.Execute(commandType, userData));
        }

        private void UpdatePanels()
        {
            // For example, MissionsEnabled gives backdrop on, missions panel on and modes panel
            // off.
            SetActive(_background, _state != HomeScenePopupsGroupState.Disabled);
            SetActive(_missionsPanel, _state == HomeScenePopupsGroupState.MissionsEnabled);
            SetActive(_modesPanel, _state == HomeScenePopupsGroupState.ModesEnabled);
        }

        private static void SetActive(GameObject panel, bool active)
        {
            if (panel != null)
            {
                panel.SetActive(active);
            }
        }
    }
}
