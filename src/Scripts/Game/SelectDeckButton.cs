/*
 * A deck-selection tile in a scrollable list shows a deck's name, card and health counts, faction
 * colours and commander icon, or an empty "create deck" state when no deck is set. Assigning the
 * Deck property drives the whole display refresh: null falls back to IsNewDeck, otherwise
 * SetFaction and UpdateCross run. IsSelected switches between the on and off icon sets and moves
 * the layout. Init must run before any faction lookup because it fills the faction-to-icon-index
 * dictionary. Left clicks are paired by a stopwatch into double clicks that either edit the deck,
 * depending on the loaded scene, or open the create-deck popup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Assets.Dependencies;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.UI.SceneContollers.Common;
using Debug = UnityEngine.Debug;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Game
{
	public class SelectDeckButton : MonoBehaviour,IPointerClickHandler 
	{
		public Image[] FactionColors;

		private  Deck _deck;

        public Text Name;

		public Text Faction;
		
		public Image CommanderSprite;
		
		public Image Cross;

		public Image Cards;

		public Image CardsCountImage;

		public Text CardsCount;

		public Text HealthCount;

		public Image IsAciveImage;
		/// <summary>
		/// Remembered so that a later SetFaction call picks IconList rather than IconListOff.
		/// </summary>
		private bool _isSelected;

		/// <summary>
		/// Both icon arrays are indexed by the values in _factionsDictionary (0 to 6), so each
		/// needs at least seven sprites in that order.
		/// </summary>
		public Sprite[] IconList;
		public Sprite[] IconListOff;
        
        public Image Darken;

		public Sprite EmptyOn;
		public Sprite EmptyOff;

		/// <summary>
		/// Filled only by Init; maps lowercase faction names to icon indices.
		/// </summary>
		private Dictionary<string, int> _factionsDictionary = new Dictionary<string, int>();

		private Animator _animator;

		public bool ChangeLayoutForWhileInActive = true;

		public float ButtonSizeY = 230;

		/// <summary>
		/// Starts at -1, outside the 0..1 alpha range, so the first Alpha assignment always
		/// applies.
		/// </summary>
		private float _alpha = -1;

		/// <summary>
		/// Measures the time since the previous left click for double-click detection.
		/// </summary>
		private Stopwatch _clicksTimer = new Stopwatch();

		/// <summary>
		/// Stays false until Start, so IsSelected calls made during setup, before the first frame,
		/// play no sound.
		/// </summary>
		private bool _allowPlaySound;

		public Vector3 StoredPosition { get; set; }
        public float DarkenAlpha
        {
	        set { Darken.color = new Color( 1, 1, 1, value ); }
        }

        /// <summary>
        /// Writes the alpha onto every child Image and Text while keeping their RGB, and does
        /// nothing when the value equals the last one applied.
        /// </summary>
        public float Alpha
        {
	        set
	        {
		        if ( _alpha != value ) {
			        _alpha = value;
			        foreach ( var image in GetComponentsInChildren<Image>() ) {
				        var c = image.color;
				        image.color = new Color( c.r, c.g, c.b, value );
			        }
			        foreach ( var text in GetComponentsInChildren<Text>() ) {
				        var c = text.color;
				        text.color = new Color( c.r, c.g, c.b, value );
			        }
		        }
	        }
        }

        public void Awake()
		{
			Animator = GetComponent<Animator>();
		}
		
		void Start()
		{
			_allowPlaySound = true;
		}

		/// <summary>
		/// Resets the tile to its empty look: hides the cross and card icon, clears the name, shows
		/// the localized "empty" label and paints every faction image a fixed blue.
		/// </summary>
		public void IsNewDeck()
		{
			Cross.gameObject.SetActive( false );
			Cards.gameObject.SetActive( false );
			Name.text = string.Empty;

			Faction.text = LocalizationHelper.GetString("empty", CaseTranslator.Case.AsIs);

			Color32 color = new Color32(82, 127, 255, 255);

			foreach (var factionColor in FactionColors)
			{
				factionColor.color = color;
			}

			_deck = null;
		}

		/// <summary>
		/// The faction is lowercased before the lookup, so "Terran" and "terran" both resolve to
		/// index 1.
		/// </summary>
		public void SetFaction(string faction)
		{
			Color32 color= SimpleSingleton<FactionColors>.Instance.GetFactionColor(faction);


			Faction.enabled = true;
			
            foreach (var factionColor in FactionColors)
            {
                factionColor.color = color;
            }
	        
			if (_isSelected)
			{
				CommanderSprite.sprite = IconList[_factionsDictionary[faction.ToLower()]];
			}
			else
			{
				CommanderSprite.sprite = IconListOff[_factionsDictionary[faction.ToLower()]];
			}
		}

		/// <summary>
		/// A null deck returns early and leaves the previous display unchanged. The dictionary is
		/// cleared first because Add throws on a key that already exists.
		/// </summary>
		public void Init(Deck deck)
		{
			if (deck == null)
			{
				return;
			}
			

			CommanderSprite.gameObject.SetActive(true);

			_factionsDictionary.Clear();
			_factionsDictionary.Add("shanti", 0);
			_factionsDictionary.Add("terran", 1);
			_factionsDictionary.Add("annunaki", 2);
			_factionsDictionary.Add("hierarchy", 3);
			_factionsDictionary.Add("consortium", 4);
			_factionsDictionary.Add("hajirgog", 5);
			_factionsDictionary.Add("empty", 6);

	        // Assigning through the property rather than the field refreshes the counts, the
	        // faction and the cross.
	        Deck = deck;
            Name.text = deck.Name;
            Faction.text = deck.Name; 
        }
		
		/// <summary>
		/// A null value writes 0 into both counters, then IsNewDeck runs and the setter returns
		/// before Hero is read.
		/// </summary>
		public Deck Deck
		{
			get { return _deck; }
			set
			{
				_deck = value;

				if( CardsCount != null )
					CardsCount.text = string.Empty + (value != null ? value.Count() : 0);
				if( HealthCount != null )
					HealthCount.text = string.Empty + (value != null ? value.Health : 0 );
				
				if (value == null)
				{
					IsNewDeck();
					return;
				}

				SetFaction(Deck.Hero.Faction);
				
				UpdateCross();
				
				if (_deck.Count() == 0)
				{
					Cards.gameObject.SetActive(false);
				}
				else
				{
					Cards.gameObject.SetActive(true);
				}		
				
			}
		}

		/// <summary>
		/// The cross shows when there is no deck, too few cards, any unavailable card or module, or
		/// a locked hero faction while ModeSelectionScene is loaded; for example, with a minimum of
		/// 30, a 29-card deck shows it.
		/// </summary>
		private void UpdateCross()
		{
			if( _deck == null || _deck.Count() < Config.Instance.MinCardsInDeckCount || !_deck.AreAllCardsAvailable || !_deck.AreAllModulesAvailable || 
	            ( AvailableFactions.Instance.IsUnlocked( _deck.Hero.Faction ) == false && "ModeSelectionScene" == ResourceManager.Instance.GetLoadedSceneName() ) )
				Cross.gameObject.SetActive(true);
			else
				Cross.gameObject.SetActive(false);
		}

		/// <summary>
		/// Runs every frame, so availability changes show without reassigning the deck.
		/// </summary>
		public void Update()
		{
			UpdateCross();
		}

		public Animator Animator
		{
			get
			{
				return _animator;
			}
			set
			{
				_animator = value;
			}
		}

		/// <summary>
		/// The sound plays only on selection and only after Start. The layout change (Faction label
		/// at y -10 with the extra images when selected, y 0 without them otherwise) applies only
		/// when ChangeLayoutForWhileInActive is set.
		/// </summary>
		public void IsSelected(bool flag)
		{
			if (flag)
			{
				if ( _allowPlaySound ){
					UnitySingleton<AudioStorage>.Instance.PlayCustomSound("ui_sfx_card_select(fraction)", true);					
				}
			}
			
			_isSelected = flag;
			if (ChangeLayoutForWhileInActive)
			{
				if (_isSelected)
				{
					Faction.transform.localPosition = new Vector3(Faction.transform.localPosition.x, -10,
						Faction.transform.localPosition.z);
					IsAciveImage.gameObject.SetActive(true);
					CardsCountImage.gameObject.SetActive(true);
				}
				else
				{
					Faction.transform.localPosition = new Vector3(Faction.transform.localPosition.x, 0,
						Faction.transform.localPosition.z);
					IsAciveImage.gameObject.SetActive(false);
					CardsCountImage.gameObject.SetActive(false);
				}
			}

			if (Deck != null)
			{
				if (_isSelected)
				{
					CommanderSprite.sprite = IconList[_factionsDictionary[Deck.Hero.Faction.ToLower()]];
				}
				else
				{
					CommanderSprite.sprite = IconListOff[_factionsDictionary[Deck.Hero.Faction.ToLower()]];
				}
			}
			else
			{
				// For an empty slot, the Faction label is hidden while selected and shown
				// otherwise.
				if (_isSelected)
				{
					CommanderSprite.sprite = EmptyOn;
					Faction.enabled = !flag;
				}
				else
				{
					CommanderSprite.sprite = EmptyOff;
					Faction.enabled = !flag;
				}
			}
		}
		
		public void SelectDeck()
		{
			DecksScroll.Instance.RunToItem(this);
		}

		/// <summary>
		/// In ModeSelectionScene the deck is handed to MainMenuManager and the OpenDeckBuilder
		/// command runs; in DeckBuilderScene the deck's cards load directly.
		/// </summary>
		public void EditDeck()
		{
			DecksScroll.Instance.SelectedDeckButton = this;
			if ( ResourceManager.Instance.GetLoadedSceneName() == "ModeSelectionScene" && DecksScroll.Instance.SelectedDeckButton != null )
			{
				MainMenuManager.Instance.EditCurrentDeck = Deck;
				GlobalRoot.Instance.ButtonCommandsStorage.GetCommandByType(ButtonCommandTypes.OpenDeckBuilder).Invoke(new CustomObject(null));
			}
			if ( ResourceManager.Instance.GetLoadedSceneName() == "DeckBuilderScene" )
			{
				DeckManager.Instance.LoadCardsInDeck( Deck, true);
			}
			
		}

		/// <summary>
		/// With DoubleClickMilliseconds at 300, clicks at 0 and 250 ms act, then stop the timer, so
		/// a third click starts a new pair; clicks at 0 and 400 ms restart the timer and make the
		/// second click the new first. Other buttons and blocked states stop the timer.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && !MainMenuManager.Instance.IsDuelScreen && !GameConfig.Instance.BlockEditButton && !GameConfig.Instance.BlockDeleteButton)
			{
				if (_clicksTimer.IsRunning)
				{
					if (_clicksTimer.ElapsedMilliseconds <= Touches.TouchesConsts.DoubleClickMilliseconds)
					{ 
						if (Deck!=null) 
							EditDeck(); 
						else 
							CreateNewDeckClick();
						
						_clicksTimer.Stop();
					}
					else
					{
						_clicksTimer = Stopwatch.StartNew();
					}
				}
				else
				{
					_clicksTimer = Stopwatch.StartNew();
				}
			}
			else
			{
				_clicksTimer.Stop();
			}
		}

		public void CreateNewDeckClick()
		{
			PopupController.Instance.ShowCreateDeckPopup(DeckManager.Instance);
		}
	}
}
