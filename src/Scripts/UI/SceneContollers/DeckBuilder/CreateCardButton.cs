/*
 * A row for one card in the deck list. It shows the card's name, cost, icon and "x" count. A click
 * removes the row's card through the deck editor. A right click forwards to
 * DeckManager.SearchCardRightClick, but only in DeckBuilderScene with no popup open. Each frame
 * Update allows clicks only while a current deck exists and is customizable, except in preview
 * mode or RaidScene, where interactable is left as it was. OnMouseDown clears preview mode.
 */
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Popups;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder {
	public class CreateCardButton : MonoBehaviour, IPointerClickHandler {
		public Text Name;
		public Text Count;
		public Text Cost;
		public Image Icon;
		public CompressedCard CurrentCard;
		private Button _button;
		public bool Preview { get; set; }

		public void Awake() {
			_button = GetComponent<Button>();
			Update();
		}

		public void Update() {
			if ( this.Preview || ResourceManager.Instance.GetLoadedSceneName() == "RaidScene" ) {
				return;
			}
			this._button.interactable = ( DeckManager.Instance.CurrentDeck != null ) && DeckManager.Instance.CurrentDeck.Customizable;
		}

		public void OnMouseDown() {
			this.Preview = false;
		}

		public void OnClick() {
			if ( Preview ) {
				return;
			}
			// Refreshes interactable before removing; removal itself needs DeckManager and a
			// non-null DeckEditor.
			Update();
			if ( DeckManager.HasInstance() && DeckManager.Instance.DeckEditor != null ) {
				DeckManager.Instance.DeckEditor.RemoveCard( this.gameObject );
			}
		}

		public void Init( CompressedCard card ) {
			// Name, icon and cost are redrawn only when the card name changes; the count is always
			// refreshed, e.g. Count 3 shows "x3".
			if ( CurrentCard == null || CurrentCard.Name != card.Name ) {
				CurrentCard = card;
				Name.text = card.Name;
				Icon.sprite = ImageCache.Instance.CreateSpriteWithDefault( card.StringId, card.IsSpell ? ImageCache.TextureType.Spell : ImageCache.TextureType.Module );
				Icon.transform.localScale = new Vector3( 1.5f, 1.5f, 1 );
				Cost.text = card.ManaCost.ToString();
			}
			Count.text = "x" + card.Count;
		}

		public void OnRightClick() {
			if ( ResourceManager.Instance.GetLoadedSceneName() == "DeckBuilderScene" && !PopupsController.Instance.IsAnyPopupsOnScene() ) {
				DeckManager.Instance.SearchCardRightClick( this );
			}
		}

		/// <summary>
		/// Write-only and not stored: it sets the alpha of every child Image and Text and keeps
		/// their RGB.
		/// </summary>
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

		/// <summary>
		/// Only the right button is handled here.
		/// </summary>
		public void OnPointerClick( PointerEventData eventData ) {
			if ( eventData.button == PointerEventData.InputButton.Right ) {
				this.OnRightClick();
			}
		}
	}
}
