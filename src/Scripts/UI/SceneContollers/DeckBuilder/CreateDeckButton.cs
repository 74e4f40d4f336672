/*
 * An entry in the deck list. Awake fills a colour table and an icon-index table, keyed by
 * lowercase faction name, that the Deck setter needs. Assigning Deck tints every FactionColors
 * image, picks the commander icon, and shows the cross when the deck has fewer than
 * Config.Instance.MinCardsInDeckCount cards. Update keeps the close button clickable only for
 * customizable decks. OpenDeck and RemoveDeck hand the deck to DeckManager.
 */
using System.Collections.Generic;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Data;
using Assets.Scripts.UI.Dialog;
using Assets.Scripts.UI.Models.Tooltip;
using Assets.Scripts.UI.SceneContollers.Base;
using UnityEngine;
using UnityEngine.UI;
using CustomObject = Assets.Scripts.Events.CustomObject;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder {
	public class CreateDeckButton : MonoBehaviour {
		public Image[] FactionColors;

		private Deck _deck;
		public Text Name;
		public Text Faction;
		public Image CommanderSprite;
		public Image Cross;
		private bool _isSelected;
		public Sprite[] IconList;
		private Animator _animator;
		public int id;
		public Button CloseButton;
		/// <summary>
		/// Keys are lowercase; SetFaction lowercases before each lookup.
		/// </summary>
		private readonly Dictionary<string, Color32> _colors = new Dictionary<string, Color32>();
		/// <summary>
		/// Maps a faction to its index in IconList, so IconList must hold six sprites in this
		/// order.
		/// </summary>
		private readonly Dictionary<string, int> _factionsDictionary = new Dictionary<string, int>();

		public float Alpha {
			set {
				foreach ( var child in base.GetComponentsInChildren<Image>() ) {
					var color = child.color;
					child.color = new Color( color.r, color.g, color.b, value );
				}
				foreach ( var child in base.GetComponentsInChildren<Text>() ) {
					var color = child.color;
					child.color = new Color( color.r, color.g, color.b, value );
				}
			}
		}

		public void Awake() {
			Cross.gameObject.SetActive( false );
			_colors.Add( "terran", new Color32( 11, 238, 255, 255 ) );
			_colors.Add( "consortium", new Color32( 255, 249, 120, 255 ) );
			_colors.Add( "hajirgog", new Color32( 255, 167, 125, 255 ) );
			_colors.Add( "annunaki", new Color32( 236, 235, 232, 255 ) );
			_colors.Add( "hierarchy", new Color32( 244, 7, 255, 255 ) );
			_colors.Add( "shanti", new Color32( 177, 248, 0, 255 ) );
			_factionsDictionary.Add( "shanti", 0 );
			_factionsDictionary.Add( "terran", 1 );
			_factionsDictionary.Add( "annunaki", 2 );
			_factionsDictionary.Add( "hierarchy", 3 );
			_factionsDictionary.Add( "consortium", 4 );
			_factionsDictionary.Add( "hajirgog", 5 );
			Animator = GetComponent<Animator>();
			Update();
		}

		public void SetFaction( string faction ) {
			// Factions absent from _colors get the fallback colour.
			var messageColor = _colors.ContainsKey( faction.ToLower() ) ? _colors[faction.ToLower()] : new Color32( 145, 179, 238, 255 );
			foreach ( var image in FactionColors ) {
				image.color = messageColor;
			}
			// The faction must be one of the six keys here; the lookup uses the indexer, which
			// throws KeyNotFoundException for other names.
			CommanderSprite.sprite = IconList[_factionsDictionary[faction.ToLower()]];
		}

		public Deck Deck {
			get {
				return _deck;
			}
			set{
				_deck = value;
				// The setter reads Deck.Hero.Faction, so it needs a non-null deck with a hero.
				SetFaction( Deck.Hero.Faction );

				// A deck one card short of the minimum shows the cross; at exactly the minimum it
				// is hidden.
				if ( _deck.Count() < Config.Instance.MinCardsInDeckCount ) {
					Cross.gameObject.SetActive( true );
				} else {
					Cross.gameObject.SetActive( false );
				}
			}
		}

		public Animator Animator {
			get {
				return _animator;
			}
			set {
				_animator = value;
			}
		}

		/// <summary>
		/// Selected shows the name and drops the faction label to y = -10; unselected hides the
		/// name and puts the label back at y = 0.
		/// </summary>
		public void IsSelected( bool flag ) {
			_isSelected = flag;
			if ( _isSelected ) {
				Name.enabled = flag;
				Faction.transform.localPosition = new Vector3( Faction.transform.localPosition.x, -10f, Faction.transform.localPosition.z );
			} else {
				Name.enabled = flag;
				Faction.transform.localPosition = new Vector3( Faction.transform.localPosition.x, 0f, Faction.transform.localPosition.z );
			}
		}

		public void OpenDeck() {
			DeckManager.Instance.LoadCardsInDeck( Deck, true );
		}

		public void RemoveDeck() {
			DeckManager.Instance.RemoveDeckWithId( this.Deck );
		}

		/// <summary>
		/// Before a deck is assigned, CloseButton keeps whatever interactable state it had.
		/// </summary>
		public void Update() {
			if ( Deck != null ) {
				CloseButton.interactable = Deck.Customizable;
			}
		}
	}
}
