/*
 * Shows a faction's hero progress and rewards inside the profile popup. Start links the faction
 * toggles and the carousel through one shared filter. It then refreshes either for a faction
 * requested earlier or for the current carousel item. Each refresh, whether from a carousel
 * change, LoadInfo or ChangeFaction, runs OnFractionChanged. That method plays the faction's hero
 * animation, fills the level bar and reward list from stored responses, and swaps the progress
 * view for a fight prompt while the faction is locked.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.UI.Core.Button;
using Assets.Scripts.UI.Core.Carousel;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using Assets.Scripts.UI.SceneContollers.Popups;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups.PlayerProfile.Progress
{
    public class ProfileInfoMenuComponent : PopupSceneRoot
    {
        [SerializeField]
        private FactionsCarousel _factionsCarousel;

        [SerializeField]
        private CarouselControl _carouselControl;

        [SerializeField]
        private List<FactionFilterButton> _factionTogglesList;

        [SerializeField]
        private Animator _heroesAnimator;

        [SerializeField]
        private List<Image> _heroesList;

        [SerializeField]
        private Image _heroLevelProgressbarFiller;

        [SerializeField]
        private Text _heroExpToTheNextLevelInPercentsText;

        [SerializeField]
        private Text _heroLevelText;

        [SerializeField]
        private AwardCardPreviewComponent _cardPreviewComponent;

        [SerializeField]
        private AwardsScrollControllerComponent _scrollControllerComponent;

        [SerializeField]
        private ProfileFightCommanderComponent _fightCommanderComponent;

        [SerializeField]
        private GameObject _heroesProgress;

        /// <summary>
        /// Faction asked for by SetFactionInProgressMenu; only Start reads it and then clears it,
        /// so it must be set before Start runs.
        /// </summary>
        private string _selectFactionName;

        /// <summary>
        /// Last faction trigger set on the animator, kept so it can be reset on the next change.
        /// </summary>
        private string _prevAnimationTriggerName;
        

        private void Start()
        {
            // All toggles and the carousel share this one filter instance, so they act on the same
            // selection.
            var activeFactionFilter = new FactionFilter();

            foreach (var toggle in _factionTogglesList)
            {
                toggle.Init(UserActionsBinder, activeFactionFilter);
            }

            _factionsCarousel.Init(UserActionsBinder, _factionTogglesList.ToArray(), activeFactionFilter);
            _carouselControl.SelectedIndexChanged += OnFractionChanged;
            _scrollControllerComponent.Init(_cardPreviewComponent.ShowCardPreview);

            if (!string.IsNullOrEmpty(_selectFactionName))
            {
                ChangeFaction(_selectFactionName);
                _selectFactionName = string.Empty;
            }
            else
            {
                OnFractionChanged(_carouselControl.SelectedItem, -1);
            }
        }

        public void LoadInfo()
        {
            OnFractionChanged(_carouselControl.SelectedItem, -1);
        }

        private void OnFractionChanged(ICarouselItem item, int index)
        {
            var container = item as ContainerCarouselItem;
            var faction = container.GetComponentInChildren<FactionFilterButton>();
            var key = faction.FactionFilterValue;

            // Animator triggers stay set until they are consumed, so the previous faction's
            // trigger is reset first to keep it from firing later.
            if (!string.IsNullOrEmpty(_prevAnimationTriggerName))
            {
                _heroesAnimator.ResetTrigger(_prevAnimationTriggerName);
            }

            _heroesAnimator.SetTrigger("platform");
            _prevAnimationTriggerName = key;
            _heroesAnimator.SetTrigger(_prevAnimationTriggerName);
            

            
            var availableHeroes = (AvailableHeroes)SimpleSingleton<GlobalManager>.Instance.Requests["out.myheroes"];
            var hero = availableHeroes.FindByFaction(key);
            // ExpOnLevel is used as a fraction of the level: 0.5 fills half the bar and shows 50%.
            _heroLevelProgressbarFiller.fillAmount = hero.ExpOnLevel;
            _heroExpToTheNextLevelInPercentsText.text = (hero.ExpOnLevel * 100).ToString() + "%";
            _heroLevelText.text = hero.Level.ToString();
            _scrollControllerComponent.FillData(key, hero.Level);

            // Rewards are listed even for a locked faction; only the progress block is swapped for
            // the fight prompt.
            if (!SimpleSingleton<AvailableFactions>.Instance.IsUnlocked(hero.Faction))
            {
                _fightCommanderComponent.ShowMenu(hero);
                _heroesProgress.SetActive(false);
            }
            else
            {
                _fightCommanderComponent.HideMenu();
                _heroesProgress.SetActive(true);
            }
        }

        public void SetFactionInProgressMenu(string faction)
        {
            _selectFactionName = faction;
        }

        private void ChangeFaction(string faction)
        {
            // Matches the faction by key, ignoring case, and stops at the first match; with no
            // match, nothing is refreshed. An already selected slot is refreshed directly, and any
            // other slot is selected through the carousel.
            foreach( var slot in _carouselControl.Items)
            {
                var container = slot as ContainerCarouselItem;
                var button = container.GetComponentInChildren<FactionFilterButton>();
                var key = button.FactionFilterValue;
                Debug.Log(key.ToLower() + " " + faction.ToLower());
                if (key.ToLower() == faction.ToLower())
                {
                    if (slot == _carouselControl.SelectedItem)
                    {
                        OnFractionChanged(_carouselControl.SelectedItem, -1);
                    }
                    else
                    {
                        _carouselControl.ChangeSelectedItem(slot, false);
                    }
                    break;
                }
            }
        }       
    }
}
