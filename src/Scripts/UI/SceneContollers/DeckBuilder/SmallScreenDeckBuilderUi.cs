/*
 * Holds scene references for the small-screen deck builder; the scene root reads them to set up
 * its carousels, filter panel, clear button and dispersion controller.
 */
using Assets.Scripts.UI.Core.Carousel;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class SmallScreenDeckBuilderUi : MonoBehaviour
  {
    public FactionsCarousel FactionsCarousel;
    public CarouselControl SupplyCarousel;
    public Button ButtonClear;
    public FilterPanel FilterPanel;
    public Toggle FilterPanelOpener;
    public SmallScreenDispersionController DispersionController;
    public Button CreateDeckButton;
  }
}
