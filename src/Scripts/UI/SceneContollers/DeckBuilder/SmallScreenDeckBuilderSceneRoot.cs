/*
 * Sets up the small-screen deck builder on top of the base scene root: the faction carousel, the
 * filter panel, the dispersion controller and a clear button. If a supply carousel is present, the
 * mana toggles are wrapped in it, and it follows the mana filter. Each frame it sets which buttons
 * are visible for the current deck state.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.UI.Core.Carousel;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class SmallScreenDeckBuilderSceneRoot : DeckBuilderSceneRoot
  {
    [SerializeField, Header("Small screen UI")]
    private SmallScreenDeckBuilderUi _smallScreenUi;

    protected override void OnConstruct()
    {
      base.OnConstruct();
      InitSupplyCarousel();
      _smallScreenUi.FactionsCarousel.Init(UserActionsBinder, _uiOnScene.FactionToggles, _factionFilter);
      _smallScreenUi.FilterPanel.Init(UserActionsBinder, _manaFilter, _searchStringFilter);
      _smallScreenUi.DispersionController.Init(UserActionsBinder);
      UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_smallScreenUi.ButtonClear), ClearFilters);
      _manaFilter.Changed += ManaFilterChanged;
      // CardsAndModules is neither Cards nor Modules, so the module filter lets every card
      // through.
      _cardModuleFilter.Value = CardModuleFilterType.CardsAndModules;
    }

    /// <summary>
    /// Resets only the mana filter (-1 means any cost) and the search text. Each change raises its
    /// own Changed event.
    /// </summary>
    private void ClearFilters()
    {
      _manaFilter.Value = -1;
      _searchStringFilter.Value = string.Empty;
    }

    /// <summary>
    /// Optional: without a supply carousel, the mana toggles are left as they are. Selecting an
    /// item applies that toggle's cost.
    /// </summary>
    private void InitSupplyCarousel()
    {
      if (_smallScreenUi.SupplyCarousel != null)
      {
        _smallScreenUi.SupplyCarousel.Init(UserActionsBinder);
        List<ContainerCarouselItem> containerCarouselItemList = new List<ContainerCarouselItem>();
        for (int index = 0; index < _uiOnScene.SupplyToggles.Length; ++index)
        {
          ManaFilterButton toggleCopied = _uiOnScene.SupplyToggles[index];
          toggleCopied.gameObject.SetActive(true);
          GameObject gameObject = new GameObject("Carousel scroll item");
          gameObject.AddComponent<RectTransform>();
          gameObject.AddComponent<CanvasGroup>();
          ContainerCarouselItem containerCarouselItem = gameObject.gameObject.AddComponent<ContainerCarouselItem>();
          containerCarouselItem.Init(UserActionsBinder, toggleCopied.GetComponent<RectTransform>(), b =>
          {
            if (!b)
              return;
            toggleCopied.SetActive();
          });
          containerCarouselItemList.Add(containerCarouselItem);
        }
        _smallScreenUi.SupplyCarousel.ChangeContent(containerCarouselItemList.Cast<ICarouselItem>(), 0);
      }
    }

    private void ManaFilterChanged()
    {
      if (_smallScreenUi.SupplyCarousel == null)
        return;
      // First throws if no supply toggle has the current value, so there must be a toggle for
      // every value the filter can take, including -1 from ClearFilters.
      _smallScreenUi.SupplyCarousel.ChangeSelectedItem(_smallScreenUi.SupplyCarousel.Items.First(item => (item as ContainerCarouselItem).Child.GetComponent<ManaFilterButton>().ManaFilterValue == _manaFilter.Value), true);
    }

    protected override bool ShowScrapInsteadOfMoney
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// The create button shows only when there is no current deck. The fusion button and the filter
    /// opener are hidden while a hero is being selected, and the fusion button is also hidden when
    /// the config blocks it.
    /// </summary>
    protected override void OnUpdate()
    {
      base.OnUpdate();
      _uiOnScene.CreateDeckButton.gameObject.SetActive(_deckManager.CurrentDeck == null);
      _uiOnScene.FusionButtonToggle.gameObject.SetActive(_deckManager.CurrentState != DeckManager.DeckScreenStates.SelectHero && !SimpleSingleton<GameConfig>.Instance.BlockFusionModeButton);
      _smallScreenUi.FilterPanelOpener.gameObject.SetActive(_deckManager.CurrentState != DeckManager.DeckScreenStates.SelectHero);
    }

    protected override void OnDestruct()
    {
      // Unsubscribes before the base teardown runs.
      _manaFilter.Changed -= ManaFilterChanged;
      base.OnDestruct();
    }
  }
}
