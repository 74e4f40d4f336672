/*
 * Holds the deck builder scene's inspector references in public fields and has no behaviour of its
 * own. DeckBuilderSceneRoot reads them in OnConstruct and when binding buttons, and passes several
 * of them on to the objects it initialises.
 */
using Assets.Scripts.UI.SceneContollers.Common;
using Assets.Scripts.UI.SceneContollers.ModeSelection;
using Assets.Scripts.Game;
using Assets.Scripts.Localization;
using Assets.Scripts.Localization.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
	public class DeckBuilderUi : MonoBehaviour
	{
		public CommonDeckRelatedUi CommonDeckRelatedUi;

		public DecksScroll DecksScroll;

		public DispersionManager DispersionManager;

		public DeckEditor DeckEditor;

		public GameObject BoardPanel;

		public GameObject CardPreviewAnchor;

		public Tooltip TooltipPreview;

		public Text[] BackButtonText;

		public GameObject[] cardsScrollButtons;

		public GameObject NewDeckFusionParent;

		public GameObject NewDeckSimpleParent;

		public ChooseHeroObject HeroesScreen;

		public GameObject HeroesList;

		public GameObject FusionBlock;

		public GameObject CardsCounterNode;

		public InputField CurrentDeckName;

		public Image Faction;

		public GameObject DeckNameNode;

		public Camera UiCamera;

		public Camera MainCamera;

		public InputField InputDeckName;

		public Toggle FusionButton;

		public GameObject SearchFiltersButton;

		public GameObject NameFilterNode;

		public GameObject ManaCarouselObject;

		public GameObject ClearFiltersObject;

		public Toggle UndispersibleFilter;

		public GameObject FactionsFilterGroup;

		public GameObject DecksNode;

		public GameObject CardsNode;

		public ScrollRect CardsScroll;

		public GameObject DeckBuilderUiGameObject;

		public RectTransform DeckBuilderUiGameObjectCanvas;

		public Image DeckIcon;

		public GameObject FactionsPanel;

		public GameObject BoostOpenerButtonGlow;

		public GameObject LeftPanelGameObject;

		public GameObject[] DecksGameObject;

		public GameObject[] NewDeckGameObjects;

		public GameObject[] BoostersGameObject;

		/// <summary>
		/// The scene root fills this from the user's booster count during construction.
		/// </summary>
		public Text BoosterCount;

		public GameObject FusionBuilderUI;

		/// <summary>
		/// This toggle, not FusionButton, is the one the scene root binds to opening fusion mode.
		/// </summary>
		public Toggle FusionButtonToggle;

		/// <summary>
		/// Passed to DeckEditor.Init together with the shared deck and faction filters.
		/// </summary>
		public DeckBuilderCardField CardsField;

		public SearchStringFilterButton SearchStringFilterButton;

		/// <summary>
		/// These three filter button arrays and SearchStringFilterButton may be left unassigned;
		/// the scene root skips any that are null.
		/// </summary>
		public CardModuleFilterButton[] CardsToggle;

		public ManaFilterButton[] SupplyToggles;

		public FactionFilterButton[] FactionToggles;

		public FactionsCarousel FactionCarousel;

		public FactionsCarousel ChooseHeroFactionCarousel;

		public SelectedDeckRelatedUi SelectedDeckRelatedUi;

		public Button OpenBoosterOpenerButton;

		public Button CreateDeckButton;

		/// <summary>
		/// Clicks go to the same DeckManager handler as the Backspace and Escape keys.
		/// </summary>
		public Button BackButton;

		public FilterPanel FilterPanel;
	}
}
