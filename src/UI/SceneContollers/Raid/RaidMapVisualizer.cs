using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Raid;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SceneContollers.Raid
{
    /// <summary>
    /// Shows the raid map: one button per star system under SystemsParent (named "System_" + id, its
    /// text telling where the fleet is, what is captured and what can be reached), the fleets left,
    /// and the description of the chosen system with the move and battle buttons.
    /// </summary>
    public class RaidMapVisualizer : MonoBehaviour
    {
        public const string SYSTEM_OBJECT_PREFIX = "System_";

        public RectTransform SystemsParent;
        public Text FleetsText;

        public GameObject SystemDescription;
        public Text SystemName;
        public Text SystemFaction;
        public Text SystemBattles;
        public Text SystemDifficulty;

        [SerializeField]
        private Button _moveButton;

        [SerializeField]
        private Button _playButton;

        [SerializeField]
        private Button _closeDescriptionButton;

        private readonly Dictionary<string, GameObject> _systemObjects = new Dictionary<string, GameObject>();
        private RaidMap _map;
        private RaidSystem _chosenSystem;

        public void Init(IUserActionsBinder userActionsBinder)
        {
            userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_moveButton), MoveToChosenSystem);
            userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_playButton), StartBattle);
            userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_closeDescriptionButton), delegate { SetChosenSystem(null); });

            SetChosenSystem(null);
        }

        /// <summary>
        /// Rebuilds the system buttons for the new map; a chosen system that is still on the map stays
        /// chosen with its fresh data. A null map clears everything.
        /// </summary>
        public void UpdateMap(RaidMap map)
        {
            _map = map;

            foreach (GameObject systemObject in _systemObjects.Values)
            {
                Destroy(systemObject);
            }
            _systemObjects.Clear();

            if (map == null)
            {
                FleetsText.text = "0";
                SetChosenSystem(null);
                return;
            }

            FleetsText.text = string.Empty + map.Fleets;

            foreach (RaidSystem system in map.SystemsList)
            {
                _systemObjects[system.Id] = CreateSystemObject(system);
            }

            RaidSystem chosen = null;
            if (_chosenSystem != null && map.Systems != null)
            {
                map.Systems.TryGetValue(_chosenSystem.Id, out chosen);
            }
            SetChosenSystem(chosen);
        }

        /// <summary>
        /// Shows the description of the system, or hides it for null.
        /// </summary>
        public void SetChosenSystem(RaidSystem system)
        {
            _chosenSystem = system;

            SystemDescription.SetActive(system != null);
            if (system == null)
            {
                _moveButton.gameObject.SetActive(false);
                _playButton.gameObject.SetActive(false);
                return;
            }

            SystemName.text = system.Name;
            SystemFaction.text = system.Faction;
            SystemBattles.text = system.BattlesLeft + "/" + system.TotalBattlesToCapture;
            SystemDifficulty.text = string.Empty + system.Difficulty;

            bool isCurrent = _map != null && system.Id == _map.Current;
            _moveButton.gameObject.SetActive(!isCurrent && CanMoveTo(system));
            _playButton.gameObject.SetActive(isCurrent && system.BattlesLeft > 0 && !SimpleSingleton<RaidManager>.Instance.LookingForGameInProgress);
        }

        private GameObject CreateSystemObject(RaidSystem system)
        {
            var systemObject = new GameObject(SYSTEM_OBJECT_PREFIX + system.Id);
            systemObject.transform.SetParent(SystemsParent, false);

            Text label = systemObject.AddComponent<Text>();
            label.text = system.Name + " (" + SystemStateText(system) + ")";

            Button button = systemObject.AddComponent<Button>();
            button.onClick.AddListener(delegate { SetChosenSystem(system); });

            return systemObject;
        }

        private string SystemStateText(RaidSystem system)
        {
            if (system.Id == _map.Current)
            {
                return "fleet here";
            }
            if (system.BattlesLeft <= 0)
            {
                return "captured";
            }
            return CanMoveTo(system) ? "reachable" : "unreachable";
        }

        /// <summary>
        /// RaidMap.CanMove needs both ends on the map, so a map without its current system answers no.
        /// </summary>
        private bool CanMoveTo(RaidSystem system)
        {
            return _map != null && _map.Systems != null && _map.Current != null
                && _map.Systems.ContainsKey(_map.Current) && _map.Systems.ContainsKey(system.Id)
                && _map.CanMove(system.Id);
        }

        private void MoveToChosenSystem()
        {
            if (_chosenSystem != null && CanMoveTo(_chosenSystem))
            {
                SimpleSingleton<RaidManager>.Instance.RaidMove(_chosenSystem.Id);
            }
        }

        private void StartBattle()
        {
            SimpleSingleton<RaidManager>.Instance.Play();
            SetChosenSystem(_chosenSystem);
        }
    }
}
