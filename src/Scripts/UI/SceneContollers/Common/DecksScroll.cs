using System.Collections.Generic;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.SceneContollers.ModeSelection;
using UnityEngine;

namespace Assets.Scripts.UI.SceneContollers.Common
{
	/// <summary>
	/// Vertical scroll of the player's deck tiles: one tile per deck, plus an empty tile for a new deck
	/// while the collection is not full. The selected tile is scrolled to the centre and becomes the
	/// main menu's selected deck.
	/// </summary>
	public class DecksScroll : NoSingleton<DecksScroll>, IDeckSelector
	{
		private const float SCROLL_SPEED = 12f;
		private const float SNAP_DISTANCE = 0.5f;

		public RectTransform Content;
		public GameObject DeckButtonPrefab;
		public float ButtonSizeY = 230f;

		private readonly List<SelectDeckButton> _buttons = new List<SelectDeckButton>();
		private SelectDeckButton _selectedDeckButton;
		private int _targetIndex = -1;
		private string _previousDeckId;
		private bool _isDeckSelectingInProgress;

		public bool RemovingDeckInProgress { get; set; }

		public SelectDeckButton SelectedDeckButton
		{
			get { return _selectedDeckButton; }
			set
			{
				if (_selectedDeckButton != null && _selectedDeckButton != value)
				{
					_selectedDeckButton.IsSelected(false);
				}
				_selectedDeckButton = value;
				if (_selectedDeckButton != null)
				{
					_selectedDeckButton.IsSelected(true);
				}
				UnitySingleton<MainMenuManager>.Instance.SelectedDeck = _selectedDeckButton != null && _selectedDeckButton.Deck != null ? _selectedDeckButton : null;
			}
		}

		public Deck SelectedDeck
		{
			get { return _selectedDeckButton != null ? _selectedDeckButton.Deck : null; }
		}

		public bool IsDeckSelectingInProgress
		{
			get { return _isDeckSelectingInProgress; }
		}

		public void Init(IUserActionsBinder actionsBinder)
		{
			LoadDecks();
		}

		/// <summary>
		/// Rebuilds the tiles from the loaded deck list and keeps the selection on the same deck when
		/// it is still there (on the deck chosen by FindPreviousDeck while a removal is in progress).
		/// </summary>
		public void LoadDecks()
		{
			string selectedId = RemovingDeckInProgress ? _previousDeckId : SelectedDeckId();
			List<Deck> decks = LoadedDecks();
			int tilesCount = decks.Count;
			if (CanCreateDeck())
			{
				tilesCount++;
			}
			for (int i = 0; i < tilesCount; i++)
			{
				SelectDeckButton button = i < _buttons.Count ? _buttons[i] : CreateButton();
				button.gameObject.SetActive(true);
				button.transform.localPosition = new Vector3(0f, -i * ButtonSizeY, 0f);
				if (i < decks.Count)
				{
					button.Init(decks[i]);
				}
				else
				{
					button.Deck = null;
				}
				button.IsSelected(false);
			}
			for (int i = _buttons.Count - 1; i >= tilesCount; i--)
			{
				Destroy(_buttons[i].gameObject);
				_buttons.RemoveAt(i);
			}
			_selectedDeckButton = null;
			int index = IndexOfDeck(selectedId);
			// The deck chosen on another screen: its button went with that screen's scene (and reads as null), its deck stays.
			SelectDeckButton chosen = UnitySingleton<MainMenuManager>.Instance.SelectedDeck;
			if (index < 0 && !ReferenceEquals(chosen, null) && chosen.Deck != null)
			{
				index = IndexOfDeck(chosen.Deck.Id);
			}
			if (index < 0 && _buttons.Count > 0)
			{
				index = 0;
			}
			if (index >= 0)
			{
				SelectIndex(index, false);
			}
			else
			{
				SelectedDeckButton = null;
			}
		}

		public void RunToItem(SelectDeckButton button)
		{
			int index = _buttons.IndexOf(button);
			if (index >= 0)
			{
				SelectIndex(index, true);
			}
		}

		/// <summary>
		/// Scrolls to the deck with this id, rebuilding the tiles first when the deck is new to them.
		/// </summary>
		public void RunToItem(string deckId)
		{
			int index = IndexOfDeck(deckId);
			if (index < 0)
			{
				LoadDecks();
				index = IndexOfDeck(deckId);
			}
			if (index >= 0)
			{
				SelectIndex(index, true);
			}
		}

		public void PrevDeck()
		{
			int index = _buttons.IndexOf(_selectedDeckButton);
			if (index > 0)
			{
				SelectIndex(index - 1, true);
			}
		}

		public void NextDeck()
		{
			int index = _buttons.IndexOf(_selectedDeckButton);
			if (index >= 0 && index < _buttons.Count - 1)
			{
				SelectIndex(index + 1, true);
			}
		}

		/// <summary>
		/// Remembers the deck to select once the selected one is removed: the one above it, or the one
		/// below when it is the first.
		/// </summary>
		public void FindPreviousDeck()
		{
			_previousDeckId = null;
			int index = _buttons.IndexOf(_selectedDeckButton);
			if (index < 0)
			{
				return;
			}
			for (int i = index - 1; i >= 0 && _previousDeckId == null; i--)
			{
				_previousDeckId = DeckIdAt(i);
			}
			for (int i = index + 1; i < _buttons.Count && _previousDeckId == null; i++)
			{
				_previousDeckId = DeckIdAt(i);
			}
		}

		public void GoToPreviousDeck()
		{
			LoadDecks();
			int index = IndexOfDeck(_previousDeckId);
			if (index >= 0)
			{
				SelectIndex(index, true);
			}
		}

		public void GoToFirstUnlockedDeck()
		{
			for (int i = 0; i < _buttons.Count; i++)
			{
				Deck deck = _buttons[i].Deck;
				if (deck != null && deck.Hero != null && SimpleSingleton<AvailableFactions>.Instance.IsUnlocked(deck.Hero.Faction))
				{
					SelectIndex(i, true);
					return;
				}
			}
		}

		private void Update()
		{
			if (!_isDeckSelectingInProgress || Content == null)
			{
				return;
			}
			Vector2 position = Content.anchoredPosition;
			float target = _targetIndex * ButtonSizeY;
			float y = Mathf.Lerp(position.y, target, Mathf.Clamp01(Time.deltaTime * SCROLL_SPEED));
			if (Mathf.Abs(target - y) <= SNAP_DISTANCE)
			{
				y = target;
				_isDeckSelectingInProgress = false;
			}
			Content.anchoredPosition = new Vector2(position.x, y);
		}

		private void SelectIndex(int index, bool animate)
		{
			_targetIndex = index;
			SelectedDeckButton = _buttons[index];
			if (Content == null)
			{
				return;
			}
			if (animate)
			{
				_isDeckSelectingInProgress = true;
			}
			else
			{
				_isDeckSelectingInProgress = false;
				Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, index * ButtonSizeY);
			}
		}

		private SelectDeckButton CreateButton()
		{
			GameObject tile = DeckButtonPrefab != null ? Instantiate(DeckButtonPrefab) : new GameObject("DeckButton");
			tile.transform.SetParent(Content != null ? Content : transform, false);
			SelectDeckButton button = tile.GetComponent<SelectDeckButton>();
			if (button == null)
			{
				button = tile.AddComponent<SelectDeckButton>();
			}
			_buttons.Add(button);
			return button;
		}

		private int IndexOfDeck(string deckId)
		{
			if (string.IsNullOrEmpty(deckId))
			{
				return -1;
			}
			return _buttons.FindIndex(b => b.Deck != null && b.Deck.Id == deckId);
		}

		private string DeckIdAt(int index)
		{
			return _buttons[index].Deck != null ? _buttons[index].Deck.Id : null;
		}

		private string SelectedDeckId()
		{
			return _selectedDeckButton != null && _selectedDeckButton.Deck != null ? _selectedDeckButton.Deck.Id : null;
		}

		private static List<Deck> LoadedDecks()
		{
			IResponse response;
			if (!SimpleSingleton<GlobalManager>.Instance.Requests.TryGetValue("out.availablecollections", out response) || !(response is AvailableDecks))
			{
				return new List<Deck>();
			}
			return ((AvailableDecks)response).AllDecks;
		}

		private static bool CanCreateDeck()
		{
			IResponse response;
			if (!SimpleSingleton<GlobalManager>.Instance.Requests.TryGetValue("out.availablecollections", out response) || !(response is AvailableDecks))
			{
				return false;
			}
			return ((AvailableDecks)response).Count() < Config.Instance.MaxDecksInCollectionCount && !SimpleSingleton<GameConfig>.Instance.BlockCreateDeckButton;
		}
	}
}
