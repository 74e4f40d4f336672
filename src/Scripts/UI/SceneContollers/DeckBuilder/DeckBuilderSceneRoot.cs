/*
 * Builds the deck builder screen. OnConstruct initialises the scene's UI parts and loads every
 * available card and hero skill into one shared Filterer. It then attaches the mana, module,
 * faction, search and several fixed filters to that Filterer, and only after that creates the
 * DeckManager that uses it. The same filter objects go to their toggle buttons and to the deck
 * editor, so UI input and deck editing work on one filter state. The input-registration overrides
 * bind DeckManager methods, so they rely on OnConstruct having set _deckManager, and OnDestruct
 * disposes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.Common;
using Assets.Scripts.UI.SceneContollers.ModeSelection;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.DeckBuilder;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
	public class DeckBuilderSceneRoot : MenuSceneRoot
	{
		[SerializeField, Header("Deck Builder UI")]
		protected DeckBuilderUi _uiOnScene;

		protected DeckManager _deckManager;

		private Filterer<ICard> _cardsFilter;

		protected ManaCostFilter _manaFilter;

		protected FactionFilter _factionFilter;

		protected SearchStringFilter _searchStringFilter;

		protected CardModuleFilter _cardModuleFilter;

		protected override void OnConstruct()
		{
			base.OnConstruct();
			this._uiOnScene.DecksScroll.Init(base.UserActionsBinder);
			this._uiOnScene.CommonDeckRelatedUi.Init(base.UserActionsBinder, this._uiOnScene.SelectedDeckRelatedUi, this._uiOnScene.DecksScroll);
			this._uiOnScene.DispersionManager.Init(base.EventsManager, base.UserActionsBinder);
			SimpleSingleton<ImageCache>.Instance.SetRestrictionMode();
			SelectedDeckOptionsController selectedDeckOptionsController = new SelectedDeckOptionsController(base.UserActionsBinder, this._uiOnScene.SelectedDeckRelatedUi);
			this._cardsFilter = new Filterer<ICard>();
			// The card list goes into the filterer before any filter exists; the filters below are
			// added later to this same instance.
			this.UpdateCards();
			this._manaFilter = new ManaCostFilter();
			// Button arrays may be left unassigned in the scene. A group is initialised only when
			// present, but its filter is still created and added below.
			if (this._uiOnScene.SupplyToggles != null)
			{
				foreach (ManaFilterButton manaFilterButton in this._uiOnScene.SupplyToggles)
				{
					manaFilterButton.Init(base.UserActionsBinder, this._manaFilter);
				}
			}
			this._cardModuleFilter = new CardModuleFilter();
			if (this._uiOnScene.CardsToggle != null)
			{
				foreach (CardModuleFilterButton cardModuleFilterButton in this._uiOnScene.CardsToggle)
				{
					cardModuleFilterButton.Init(base.UserActionsBinder, this._cardModuleFilter);
				}
			}
			this._factionFilter = new FactionFilter();
			if (this._uiOnScene.FactionToggles != null)
			{
				foreach (FactionFilterButton factionFilterButton in this._uiOnScene.FactionToggles)
				{
					factionFilterButton.Init(base.UserActionsBinder, this._factionFilter);
				}
			}
			this._searchStringFilter = new SearchStringFilter();
			if (this._uiOnScene.SearchStringFilterButton != null)
			{
				this._uiOnScene.SearchStringFilterButton.Init(base.UserActionsBinder, this._searchStringFilter);
			}
			// deckFilter and _factionFilter are shared: they are added to the filterer here and
			// also passed to DeckEditor.Init, so both sides act on the same objects.
			DeckFilter deckFilter = new DeckFilter();
			this._cardsFilter.AddFilter(this._manaFilter);
			this._cardsFilter.AddFilter(this._cardModuleFilter);
			this._cardsFilter.AddFilter(this._factionFilter);
			this._cardsFilter.AddFilter(this._searchStringFilter);
			this._cardsFilter.AddFilter(new IdFilter());
			this._cardsFilter.AddFilter(deckFilter);
			this._cardsFilter.AddFilter(new PresentedInUserCollectionFilter());
			this._cardsFilter.AddFilter(new ShowUndispersibleCardsFilter());
			// Created after the filters so it receives a filterer that already holds all eight of
			// them.
			this._deckManager = new DeckManager(base.EventsManager, base.UserActionsBinder, this._uiOnScene.gameObject, this._cardsFilter, this._uiOnScene.DeckEditor, !Versions.IsSmallScreen, selectedDeckOptionsController);
			this._uiOnScene.HeroesScreen.Init(base.UserActionsBinder, delegate(string faction)
			{
				this._deckManager.OnHeroSelect(faction);
			});
			this._uiOnScene.DeckEditor.Init(base.UserActionsBinder, deckFilter, this._factionFilter, this._uiOnScene.CardsField);
			UserState userState = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
			// Concatenating with string.Empty turns the integer count into text. The glow is shown
			// only when at least one booster is owned.
			this._uiOnScene.BoosterCount.text = string.Empty + userState.BoostersCount;
			this._uiOnScene.BoostOpenerButtonGlow.SetActive(userState.BoostersCount > 0);
			DeckManager.Instance.LoadDecksInfo();
			UnitySingleton<MainMenuManager>.Instance.IsDuelScreen = false;
		}

		protected override void RegisterUiInfluences()
		{
			base.RegisterUiInfluences();
			// new Action(...) dereferences _deckManager immediately, so a null manager throws here
			// rather than at click time.
			base.UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(this._uiOnScene.BackButton), new Action(this._deckManager.BackAndCancelButtonClick));
			base.UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(this._uiOnScene.OpenBoosterOpenerButton), ButtonCommandTypes.OpenPacksScene);
			base.UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(this._uiOnScene.CreateDeckButton), delegate
			{
				SimpleSingleton<PopupController>.Instance.ShowCreateDeckPopup(this._deckManager);
			});
            base.UserActionsBinder.OverrideUiInfluenceListener<bool>(new TogglePressedUiInfluence(this._uiOnScene.FusionButtonToggle), delegate
			{
				this._deckManager.OpenFusionMode();
			});
		}

		protected override void RegisterKeyActions()
		{
			base.RegisterKeyActions();
			// Backspace and Escape both go to the same handler as the back button.
			base.UserActionsBinder.OverrideKeyListener(KeyCode.Backspace, ActionTypes.Down, new Action(this._deckManager.BackAndCancelButtonClick));
			base.UserActionsBinder.OverrideKeyListener(KeyCode.Escape, ActionTypes.Down, new Action(this._deckManager.BackAndCancelButtonClick));
		}

		protected override void OnDestruct()
		{
			base.OnDestruct();
			this._deckManager.Dispose();
		}

		private void UpdateCards()
		{
			// Cards come first and hero skills are appended after them. The Requests entries are
			// cast directly, so an entry of another type throws InvalidCastException.
			List<ICard> list = ((AvailableCards)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"]).CardsList.Cast<ICard>().ToList<ICard>();
			list.AddRange(((AvailableHeroSkills)SimpleSingleton<GlobalManager>.Instance.Requests["out.availableheroskills"]).HeroSkills.Cast<ICard>());
			this._cardsFilter.UpdateObjectsList(list);
		}

		protected override bool ShowMoneyInsteadOfRank
		{
			get
			{
				// This scene always shows money, since the getter has no other branch.
				return true;
			}
		}
	}
}
