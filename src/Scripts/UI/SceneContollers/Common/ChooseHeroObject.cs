/*
 * Drives the hero choice screen from a single faction filter. Init creates the filter, hands it to
 * every faction toggle and the carousel, and binds the info and select buttons. Whenever the
 * filter changes, the shown hero info and image are refreshed from the player's available heroes.
 * Each frame, the select button's interactable state is recomputed from the faction's unlock state
 * and two config switches. Init must run before Update or OnDestroy, since both use the filter it
 * creates.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.MenuControllers.PlayMenu;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;


namespace Assets.Scripts.UI.SceneContollers.Common
{
    public class ChooseHeroObject : MonoBehaviour
    {
        [SerializeField] private FactionsCarousel _factionsCarousel;
        [SerializeField] private HeroImageController _heroImageController;
        [SerializeField] private Button _selectHeroButton;
        public Button SelectHeroButton { get { return _selectHeroButton;} }
        [SerializeField] private Button _fullInfoButton;
        public Button FullInfoButton { get { return _fullInfoButton;} }

        [SerializeField] private FactionFilterButton[] _heroFactionToggles;
        [SerializeField]
        private HeroInfo _heroInfo;

        /// <summary>
        /// Called with the currently filtered faction value when the select button is pressed.
        /// </summary>
        private Action<string> _onHeroSelected;

        private FactionFilter _factionFilter;
        public FactionFilter FactionFilter
        {
            get { return _factionFilter;}
        }

        public void Init(UserActionsBinder actionsBinder, Action<string> onHeroSelected)
        {
            _factionFilter = new FactionFilter();
            _onHeroSelected = onHeroSelected;

            if (_heroFactionToggles != null)
            {
                foreach (var t in _heroFactionToggles)
                {
                    t.Init(actionsBinder, _factionFilter);
                }
            }

            // Called once directly so the view matches the filter's initial value before any
            // change event fires.
            UpdateHero();
            _factionFilter.Changed += this.UpdateHero;

            actionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_fullInfoButton), this.ShowHeroInfoPopup);
            actionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_selectHeroButton), this.SelectHero);

            if (_factionsCarousel != null)
            {
                _factionsCarousel.Init(actionsBinder, _heroFactionToggles, _factionFilter);
            }
        }

        private void OnDestroy()
        {
            _factionFilter.Changed -= this.UpdateHero;
        }

        private void UpdateHero()
        {
            // The hero list is read from a shared request registry under this key and cast, and
            // the lookup happens on every refresh rather than being cached.
            var heroSelector = (AvailableHeroes)GlobalManager.Instance.Requests["out.myheroes"];
            var hero = heroSelector.FindByFaction(FactionFilter.Value);

            // A faction with no hero leaves the previous hero info on screen.
            if (hero != null)
            {
                _heroInfo.UpdateHero(hero);
            }

            if (FactionFilter.Value != null)
            {
                _heroImageController.SetImage(FactionFilter.Value, false);
            }
        }

        public void Show(string chosenFaction)
        {
           _factionFilter.Value = "annunaki";
        }

        public void UpdateAvailableFactions(IEnumerable<string> availableFactions)
        {
            foreach (var factionButton in _heroFactionToggles)
            {
                // Names are compared lower-cased, so "Foo" enables a button whose value is "foo",
                // and an empty collection disables every button.
                if (availableFactions.Any() && availableFactions.Any(factionName => factionName.ToLower() == factionButton.FactionFilterValue.ToLower()))
                {
                    factionButton.Interactable = true;
                }
                else
                {
                    factionButton.Interactable = false;
                }
            }
        }

        /// <summary>
        /// Enables every toggle regardless of what UpdateAvailableFactions last set.
        /// </summary>
        public void OpenAllFactions()
        {
            foreach (var factionButton in _heroFactionToggles)
            {
                factionButton.Interactable = true;
            }
        }

        public FactionFilterButton GetFilterButton(string faction)
        {
            // Returns the first toggle whose value matches ignoring case, or null when none does.
            foreach (var factionButton in _heroFactionToggles)
            {
                if (faction.ToLower() == factionButton.FactionFilterValue.ToLower())
                {
                    return factionButton;
                }
            }
            return null;
        }
 
        private void SelectHero()
        {
            if (_onHeroSelected != null)
            {
                _onHeroSelected(FactionFilter.Value);
            }
        }

        private void ShowHeroInfoPopup()
        {
            var heroName = FactionFilter.Value;
            var heroSelector = (AvailableHeroes)GlobalManager.Instance.Requests["out.myheroes"];
            var hero = heroSelector.HeroesList.Find(s => s.Faction.ToLower() == heroName);
            if (hero != null)
            {
                PopupController.Instance.ShowHeroInfoPopup(hero);
            }
        }

        private void Update()
        {
            var factionIsUnlocked = AvailableFactions.Instance.IsUnlocked(FactionFilter.Value.ToLower());
            // ActivateChooseHeroButton wins over everything else. With it false,
            // BlockChooseHeroButton set to true disables the button even for an unlocked faction.
            _selectHeroButton.interactable = (!GameConfig.Instance.BlockChooseHeroButton && factionIsUnlocked) ||
                                             GameConfig.Instance.ActivateChooseHeroButton;
        }
    }
}
