/*
 * Shows the faction filter toggles as a carousel and keeps the carousel and the shared
 * FactionFilter pointing at the same faction. Init stores the toggles, builds the carousel once
 * and then subscribes to the filter and to each toggle's interactable state. Each rebuild moves
 * the toggles out of the old wrappers, wraps each interactable toggle in a new carousel item and
 * restores the previous selection. Selecting an item sets the filter through its toggle. When the
 * filter changes elsewhere, the carousel scrolls to the matching toggle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.Carousel;
using UnityEngine;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class FactionsCarousel : MonoBehaviour
  {
    [SerializeField]
    private CarouselControl _carouselControl;
    /// <summary>
    /// Where toggles go back to when their carousel wrapper is destroyed; it is set once in Init.
    /// </summary>
    private Transform _togglesParent;
    private FactionFilterButton[] _factionToggles;
    private FactionFilter _filter;
    private IUserActionsBinder _userActionsBinder;

    /// <summary>
    /// True while the carousel is animating, for example while it scrolls between items.
    /// </summary>
    public bool IsAnimationInProgress
    {
      get
      {
        return _carouselControl.AnimationInProgress;
      }
    }

    /// <summary>
    /// The first rebuild runs before the event subscriptions, so it raises no filter callbacks
    /// here. OnDestroy assumes Init has run, because it unsubscribes from the stored toggles and
    /// filter.
    /// </summary>
    public void Init(IUserActionsBinder userActionsBinder, FactionFilterButton[] factionToggles, FactionFilter filter)
    {
      _factionToggles = factionToggles;
      _userActionsBinder = userActionsBinder;
      // All toggles must share one parent, because items torn out of the carousel are handed back
      // to the first toggle's parent (a scene without toggles keeps them under the carousel).
      _togglesParent = _factionToggles.Length > 0 ? _factionToggles[0].transform.parent : transform;
      _filter = filter;
      _carouselControl.Init(userActionsBinder);
      UpdateFactionsCarousel();
      _filter.Changed += FactionFilterChanged;
      foreach (FactionFilterButton factionToggle in _factionToggles)
        factionToggle.InteractableStateChanged += UpdateFactionsCarousel;
    }

    private void OnDestroy()
    {
      foreach (FactionFilterButton factionToggle in _factionToggles)
        factionToggle.InteractableStateChanged -= UpdateFactionsCarousel;
      _filter.Changed -= FactionFilterChanged;
    }

    /// <summary>
    /// Scrolls with animation to the first item whose toggle has the filter's new value. If no
    /// visible toggle has that value, the carousel stays where it is.
    /// </summary>
    private void FactionFilterChanged()
    {
      if (_carouselControl == null)
        return;
      // Every item is assumed to be a ContainerCarouselItem whose child holds a
      // FactionFilterButton, as UpdateFactionsCarousel builds them.
      List<ICarouselItem> icarouselItemList = _carouselControl.Items.FindAll(item => (item as ContainerCarouselItem).Child.GetComponent<FactionFilterButton>().FactionFilterValue == _filter.Value);
      if (icarouselItemList.Count <= 0)
        return;
      _carouselControl.ChangeSelectedItem(icarouselItemList[0], true);
    }

    private void UpdateFactionsCarousel()
    {
      if (_carouselControl == null)
        return;
      // Remember which toggle was selected, so the same toggle can be reselected after the content
      // is rebuilt.
      Transform child = _carouselControl.SelectedItem != null ? (_carouselControl.SelectedItem as ContainerCarouselItem).Child : null;
      // Swapping in an empty list hands back the old items. Each toggle is reparented before its
      // wrapper is destroyed, because destroying the wrapper first would destroy the toggle with
      // it.
      foreach (ICarouselItem carouselItem in _carouselControl.ChangeContent(new List<ICarouselItem>(), 0))
      {
        (carouselItem as ContainerCarouselItem).Child.SetParent(_togglesParent, false);
        UnityEngine.Object.DestroyImmediate((carouselItem as ContainerCarouselItem).gameObject);
      }
      List<ContainerCarouselItem> containerCarouselItemList = new List<ContainerCarouselItem>();
      // Items are added in reverse toggle order, so the last carousel index holds the first
      // interactable toggle.
      for (int index = _factionToggles.Length - 1; index >= 0; --index)
      {
        FactionFilterButton toggleCopied = _factionToggles[index];
        // A toggle that is not interactable is hidden and left out of the carousel entirely.
        if (!toggleCopied.Interactable)
        {
          toggleCopied.gameObject.SetActive(false);
        }
        else
        {
          toggleCopied.gameObject.SetActive(true);
          GameObject gameObject = new GameObject("Carousel scroll item");
          gameObject.AddComponent<RectTransform>();
          gameObject.AddComponent<CanvasGroup>();
          ContainerCarouselItem containerCarouselItem = gameObject.gameObject.AddComponent<ContainerCarouselItem>();
          // The callback acts only when the item becomes selected (true), and then applies that
          // toggle's faction.
          containerCarouselItem.Init(_userActionsBinder, toggleCopied.GetComponent<RectTransform>(), b =>
          {
            if (!b)
              return;
            toggleCopied.SetActive();
          });
          containerCarouselItemList.Add(containerCarouselItem);
        }
      }
      _carouselControl.ChangeContent(containerCarouselItemList.Cast<ICarouselItem>(), 0);
      // Reselects the remembered toggle without animation if it is still present. With no earlier
      // selection it picks the last index: for toggles A, B and C the list is C, B, A, so index 2
      // selects A.
      if (child != null)
      {
        ICarouselItem selectedItem = _carouselControl.Items.FirstOrDefault(ici => (ici as ContainerCarouselItem).Child == child);
        if (selectedItem != null)
          _carouselControl.ChangeSelectedItem(selectedItem, false);
      }
      else
        _carouselControl.ChangeSelectedIndex(containerCarouselItemList.Count - 1, false);
    }
  }
}
