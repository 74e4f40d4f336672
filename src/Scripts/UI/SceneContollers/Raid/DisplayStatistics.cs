/*
 * Init binds the show button to TogglePanel, subscribes UpdateStatistics to RaidManager.MapChanged
 * and fills the texts once from the current map. Map changes rewrite the texts whether or not the
 * panel is visible. Opening the panel reads the current map again. OnDestroy removes the
 * subscription only if Init ran.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Raid;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Raid
{
    /// <summary>
    /// The raid statistics panel: battles won and lost, planets liberated and the rewards gathered so
    /// far, read from the current raid map. The button shows and hides the panel.
    /// </summary>
    public class DisplayStatistics : MonoBehaviour
    {
        [SerializeField]
        private Button _showButton;

        [SerializeField]
        private GameObject _panel;

        public Text Victories;
        public Text Defeats;
        public Text LiberatedPlanets;
        public Text Scrap;
        public Text Credits;
        public Text Cards;

        /// <summary>
        /// Set by Init so that OnDestroy unsubscribes only from an event this component actually
        /// joined.
        /// </summary>
        private bool _subscribed;

        public void Init(IUserActionsBinder userActionsBinder)
        {
            userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_showButton), TogglePanel);

            SimpleSingleton<RaidManager>.Instance.MapChanged += UpdateStatistics;
            _subscribed = true;

            UpdateStatistics(SimpleSingleton<RaidManager>.Instance.Map);
        }

        private void TogglePanel()
        {
            // Flips visibility. Only the opening press refreshes the texts, because the closing
            // press has nothing to show.
            _panel.SetActive(!_panel.activeSelf);
            if (_panel.activeSelf)
            {
                UpdateStatistics(SimpleSingleton<RaidManager>.Instance.Map);
            }
        }

        /// <summary>
        /// Without a map, or before the server sent statistics, every counter shows 0.
        /// </summary>
        private void UpdateStatistics(RaidMap map)
        {
            // A map whose Statistics is null gives 0 for every reward counter.
            RewardCollection statistics = map != null ? map.Statistics : null;

            // Prefixing string.Empty turns the number into text, for example 3 becomes "3".
            Victories.text = string.Empty + (statistics != null ? statistics.Victories : 0);
            Defeats.text = string.Empty + (statistics != null ? statistics.Defeats : 0);
            // Read from the map itself, so this count can be non-zero while the statistics are
            // still missing.
            LiberatedPlanets.text = string.Empty + (map != null ? map.VisibleLiberatedPlanets : 0);
            Scrap.text = string.Empty + (statistics != null ? statistics.GetScrapReward() : 0);
            Credits.text = string.Empty + (statistics != null ? statistics.GetCreditsReward() : 0);
            Cards.text = string.Empty + (statistics != null ? statistics.GetCardsCount() : 0);
        }

        private void OnDestroy()
        {
            if (_subscribed)
            {
                SimpleSingleton<RaidManager>.Instance.MapChanged -= UpdateStatistics;
            }
        }
    }
}
