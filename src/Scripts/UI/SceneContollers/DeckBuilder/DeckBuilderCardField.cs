/*
 * Shows a filtered, sorted card collection as a paged grid of pooled card and module objects in
 * the deck builder. Init creates both object pools, subscribes to filter changes and collection
 * updates, binds the page buttons and swipes, then calls Update. Update works out the column count
 * from the canvas rect and calls LoadCards, which fills the current page's Rows×Cols slots.
 * ApplyFilters sorts each new list and reloads page 0. Page navigation hands off to the faction
 * swapper at either end of the list before reloading.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.UI.Core;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using UniLinq;
using Assets.Scripts.Game.Data;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.Game.ArenaConfig;
using Assets.Scripts.Game.Touches;
using UnityEngine.UI;
using Assets.Scripts.Localization;
using Assets.A_A_Test_place.Script;
using static Assets.Scripts.UI.SceneContollers.DeckBuilder.DeckManager;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
	public class DeckBuilderCardField : NoSingleton<DeckBuilderCardField>, ICardField
	{
		/// <summary>
		/// Raised at the end of every LoadCards, after TotalYOffset has been rebuilt, even when the
		/// page is empty.
		/// </summary>
		public event Action TotalOffsetChanged;

		/// <summary>
		/// Set only by RememberCurrentCardsScrollPosition.
		/// </summary>
		public float RememberedCardsScrollPositionY { get; private set; }

		public float CurrentCardsScrollPositionY
		{
			get
			{
				if (_cardsScrollContent == null) return 0;
				return _cardsScrollContent.transform.localPosition.y;
			}
		}

		public int Page
		{
			get { return _page; }
		}

		/// <summary>
		/// Sum of the height plus gap of each row that received at least one card on the current
		/// page; reset to 0 on every LoadCards.
		/// </summary>
		public float TotalYOffset { get; private set; }

		[SerializeField]
		private bool _allowCalculatedXOffsets;

		/// <summary>
		/// Not serialized; Update overwrites it from the canvas width, and Update already runs
		/// inside Init.
		/// </summary>
		private int Cols = 3;
		[SerializeField] private int Rows = 2;

		/// <summary>
		/// Starting size of each pool; LoadCards raises it to the filtered count so every filtered
		/// card has a card object and a module object.
		/// </summary>
		private int _prefabsCount = 16;

		/// <summary>
		/// Subtracted from the canvas width, measured in 1536-unit-high reference space, before
		/// dividing by CardsWidth to get the column count.
		/// </summary>
		[SerializeField] private int _colsOffset = -2048;
		[SerializeField] private float _cardsScale = 1f;

		/// <summary>
		/// Horizontal gap as a fraction of the collider width, so each column step is 1.2222
		/// collider widths.
		/// </summary>
		[SerializeField] private float _xDistanceBetweenCards = 0.22222222f;
		/// <summary>
		/// Vertical gap as a fraction of the card height, added between rows.
		/// </summary>
		[SerializeField] private float _ySizeOffset = 0.2f;

		[SerializeField] private float _cardSize = 300f;

		[SerializeField] private Text _pageText;

		[SerializeField] private GameObject _deckBuilderUiGameObjectCanvas;

		[SerializeField] private Button _nextButton;
		[SerializeField] private Button _prevButton;

		[SerializeField] private Transform _cardsScrollContent;

		/// <summary>
		/// Sorted by ApplyFilters; page cell (row i, column c) reads index i*Cols+c.
		/// </summary>
		List<ICard> filteredList = new List<ICard>();
		public readonly List<ModuleInfo> ModulesList = new List<ModuleInfo>();
		List<GameCompositeCard> CardsList = new List<GameCompositeCard>();

		Filterer<ICard> _cardsFilter;

		private int CardsWidth
		{
			get { return (int)(_cardSize * _cardsScale); }
		}

		private int _currentWidth;
		private float _currentRectWidth;

		/// <summary>
		/// Leftover column fraction shared among the gaps; applied only when
		/// _allowCalculatedXOffsets is set.
		/// </summary>
		private float _xOffset = 0;

		private int _page = 0;
		private Func<bool> _isCardPreviewShowing;

		/// <summary>
		/// Calls the delegate passed to Init, so it cannot be read before Init.
		/// </summary>
		public bool IsCardPreviewShowing
		{
			get { return _isCardPreviewShowing(); }
		}

		private IDeckBuilderContext _deckBuilderContext;
		private IFactionSwapper _factionSwapper;
		private IEventsManager _eventsManager;
		private Action<bool> _onScrollDeck;
		/// <summary>
		/// False until Update's first layout pass, which forces that first pass to run.
		/// </summary>
		private bool _set;

		/// <summary>
		/// Context, swapper and pools must exist before Update runs, because Update calls
		/// LoadCards, and that code reads the context. The swipe listener is added only off small
		/// screens; OnDestroy checks the same flag.
		/// </summary>
		public void Init(IUserActionsBinder actionsBinder, IEventsManager eventsManager, Filterer<ICard> cardsFilter, IDeckBuilderContext deckBuilderContext, IFactionSwapper factionSwapper, Action<bool> onScrollDeck, Func<bool> isCardPreviewShowing)
		{
			_deckBuilderContext = deckBuilderContext;
			_factionSwapper = factionSwapper;
			_eventsManager = eventsManager;
			_onScrollDeck = onScrollDeck;

			_isCardPreviewShowing = isCardPreviewShowing;
			for (int i = 0; i < _prefabsCount; i++)
			{
				AddCardInfo();
			}
			for (int i = 0; i < _prefabsCount; i++)
			{
				AddModuleInfo();
			}
			_cardsFilter = cardsFilter;
			_cardsFilter.Changed += ApplyFilters;
			_eventsManager.Subscribe(EventTypes.UserCollectionUpdated, UpdateCardsCount);
			Update();


			actionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_prevButton), PreviousButtonClick);
			actionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_nextButton), NextButtonClick);

			if (!Versions.IsSmallScreen)
			{
				TouchController.Instance.AddListener(ScTouchType.HorizontalSwipe, MobileSwipeListener);
			}
		}

		/// <summary>
		/// Modules are scaled 1.4× the card scale; LoadCards later rescales every shown object,
		/// cards included, by the same 1.4× factor.
		/// </summary>
		private void AddModuleInfo()
		{
			var go = Instantiate(Resources.Load("ModulesPrefab")) as GameObject;
			ModulesList.Add(go.GetComponent<ModuleInfo>());
			go.transform.SetParent(transform);
			go.transform.localScale = new Vector3(1.4f * _cardsScale, 1.4f * _cardsScale, 1);
		}

		private void AddCardInfo()
		{
			var go = Instantiate(Resources.Load("CardsAndUnits/CardPrefab")) as GameObject;
			CardsList.Add(go.GetComponent<GameCompositeCard>());
			go.transform.SetParent(transform);
			go.transform.localScale = new Vector3(_cardsScale, _cardsScale, 1);
		}

		private void HideCards()
		{
			foreach (var cardInfo in CardsList)
			{
				cardInfo.gameObject.SetActive(false);
			}
		}

		private void HideModules()
		{
			foreach (var moduleInfo in ModulesList)
			{
				moduleInfo.gameObject.SetActive(false);
			}
		}

		public void ClearBoard()
		{
			HideModules();
			HideCards();
		}

		/// <summary>
		/// Jumps to the page that holds the card, e.g. index 7 at 6 per page gives page 1; an
		/// unknown uid gives -1, and -1/6 is 0, so page 0.
		/// </summary>
		public void PointOnCard(string uid)
		{
			int index = filteredList.FindIndex(x => x.StringId == uid);
			ReloadCards(index / (Rows * Cols));
		}

		/// <summary>
		/// Reloads with disableLocks set, so lock effects are forced off before UpdateLocks
		/// decides.
		/// </summary>
		public void ReloadCards(int page)
		{
			_page = page;
			LoadCards(true);
		}

		/// <summary>
		/// Refreshes counts and tint for the current page without laying it out again. Each slot
		/// checks both pools, because only the object that LoadCards activated for that slot is
		/// active.
		/// </summary>
		public void UpdateCardsCount(CustomObject co)
		{
			int pgc = Page * Rows;
			for (int i = pgc; i < pgc + Rows; i++)
			{
				for (int c = 0; c < Cols; c++)
				{
					if (i * Cols + c < filteredList.Count)
					{
						var go = CardsList[(i % Rows) * Cols + c].gameObject;
						if (go.gameObject.activeSelf)
						{
							var card = filteredList[i * Cols + c];
							CreateAndFillCountText(go.GetComponent<ICardVisualObject>(), card, true);
						}

						var go2 = ModulesList[(i % Rows) * Cols + c].gameObject;
						if (go2.gameObject.activeSelf)
						{
							ICard card = filteredList[i * Cols + c];
							CreateAndFillCountText(go2.GetComponent<ICardVisualObject>(), card, true);
						}
					}
				}

			}
		}

		/// <summary>
		/// Rows run over global row indexes Page*Rows to Page*Rows+Rows-1. For example, Rows 2,
		/// Cols 3, Page 1 gives cards 6 to 11 in slots 0 to 5. A slot index (i%Rows)*Cols+c is
		/// never larger than its card index, so growing the pools to the filtered count keeps every
		/// slot in range.
		/// </summary>
		public void LoadCards(bool disableLocks = false)
		{
			for (int i = _prefabsCount; i < filteredList.Count; i++)
			{
				AddCardInfo();
				AddModuleInfo();
			}
			_prefabsCount = Mathf.Max(_prefabsCount, filteredList.Count);
			// Hides every pooled object, so only the slots filled below stay visible.
			ClearBoard();
			var resizer = (1.4f * _cardsScale);

			TotalYOffset = 0f;
			int yOffsetIndex = -1;

			int pgc = Page * Rows;
			for (int i = pgc; i < pgc + Rows; i++)
			{
				for (int c = 0; c < Cols; c++)
				{
					if (i * Cols + c < filteredList.Count)
					{
						ICard card = filteredList[i * Cols + c];
						GameObject cardGo;
						if (card.IsHeroSkill)
						{
							cardGo = ModulesList[((i % Rows) * Cols) + c].gameObject;
						}
						else
						{
							cardGo = CardsList[((i % Rows) * Cols) + c].gameObject;
						}
						var go = cardGo;
						go.transform.SetParent(transform);
						go.transform.localScale = new Vector3(resizer, resizer, 1);

						ICardVisualObject targetObject;
						
						if (card.IsHeroSkill)
						{
							var moduleInfo = go.GetComponent<ModuleInfo>();
							moduleInfo.UpdateModuleInfo(card as HeroSkill);
							moduleInfo.IsNewCard(AvailableCards.Instance.CheckNewCard(moduleInfo.HeroSkill.StringId));
							moduleInfo.IsLimitCard(true);

							// The lock effect is created once per pooled object and reused on
							// later loads; it starts disabled until UpdateLocks decides.
							if (moduleInfo.LimitImage.transform.childCount == 0)
							{
								var limitEffect = Instantiate(Resources.Load("EffectLock")) as GameObject;

								limitEffect.transform.parent = moduleInfo.LimitImage.transform;
								limitEffect.transform.localScale = Vector3.one;
								limitEffect.transform.localPosition = new Vector3(0,95,0);
							}
							moduleInfo.LimitImage.transform.GetChild(0).GetComponent<EffectSkeleton>().IsEnabled = false;

							if (disableLocks)
							{
								moduleInfo.LimitImage.transform.GetChild(0).GetComponent<EffectSkeleton>().ForceDisableEffect();
							}

							targetObject = moduleInfo;
						}
						else
						{
							var cardInfo = go.GetComponent<GameCompositeCard>();
							cardInfo.UpdateGameCard(Card.FromCompressedCard(card as CompressedCard));
							cardInfo.Card.IsNewCard(AvailableCards.Instance.CheckNewCard(cardInfo.Card.Card.StringId));
							cardInfo.Card.IsLimitCard(true);

							if (cardInfo.Card.LimitImage.transform.childCount == 0)
							{
								var limitEffect = Instantiate(Resources.Load("EffectLock")) as GameObject;

								limitEffect.transform.parent = cardInfo.Card.LimitImage.transform;
								limitEffect.transform.localScale = Vector3.one;
								// Spell cards get a higher lock offset than other cards.
								limitEffect.transform.localPosition = new Vector3(0, cardInfo.Card.Card.IsSpell ? 110 : 90, 0);
							}
							cardInfo.Card.LimitImage.transform.GetChild(0).GetComponent<EffectSkeleton>().IsEnabled = false;

							if (disableLocks)
							{
								cardInfo.Card.LimitImage.transform.GetChild(0).GetComponent<EffectSkeleton>().ForceDisableEffect();
							}

							cardInfo.Card.ActiveEffect.ActivateFactionGlow(filteredList[i * Cols + c].Faction);

							targetObject = cardInfo;
						}

						Vector3 colliderSize = targetObject.CardGameObject.GetComponent<BoxCollider>().size;
						// For example, collider width 100 with resizer 1.4 gives 122.22 × 1.4 ≈
						// 171.1 per column.
						float xSize = (colliderSize.x + (_xDistanceBetweenCards * colliderSize.x)) * resizer;

						
						if (_allowCalculatedXOffsets)
						{
							xSize = xSize * (1 + _xOffset);
						}

						float ySize = colliderSize.y * resizer;
						
						// Each page row adds its height to TotalYOffset only once, on its first
						// filled cell, because rows are visited in order.
						if ((i % Rows) > yOffsetIndex)
						{
							yOffsetIndex = (i % Rows);
							TotalYOffset += (ySize + ySize * _ySizeOffset);
						}

						// Centres the row. With Cols 3 and xSize 100 the columns land at -100, 0
						// and 100.
						float xPos = -(Cols - 1) * (xSize / 2);
						float yPos = (ySize * 0.75f);

						go.gameObject.SetActive(true);
						// Row r sits r × (ySize × (1 + _ySizeOffset)) below yPos.
						go.transform.localPosition = new Vector3(xPos + xSize * c, yPos - (ySize + ySize * _ySizeOffset) * (i % Rows), 0);

						CreateAndFillCountText(targetObject, card, true);
					}
				}
			}

			OnTotalOffsetChanged();

			// Runs after every slot is filled, so lock states use the data just loaded.
			UpdateLocks();
		}

		/// <summary>
		/// Callers always pass drawCount true; false would send -1 as the count. The tint is chosen
		/// in order: a semi-transparent cyan for non-dispersible cards in the Dispersion state,
		/// grey for cards with a count of 0, and fully transparent otherwise.
		/// </summary>
		private void CreateAndFillCountText(ICardVisualObject cardView, ICard cardData, bool drawCount)
		{
			cardView.SetCountInUserCollection(!drawCount ? -1 : cardData.CountInUserCollection);

			if (_deckBuilderContext.CurrentState == DeckScreenStates.Dispersion && !cardData.IsDispersible)
			{
				var cards = cardView.CardGameObject.GetComponentsInChildren<FakeCardRenderer>();
				foreach (var card in cards)
				{
					card.GetComponent<SpriteRenderer>().color = new Color32(0, 234, 206, 128);
				}
				
			}
			else if(cardData.CountInUserCollection == 0)
			{
				var cards = cardView.CardGameObject.GetComponentsInChildren<FakeCardRenderer>();
				foreach (var card in cards)
				{
					card.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.63f);
				}
			}
			else
			{
				var cards = cardView.CardGameObject.GetComponentsInChildren<FakeCardRenderer>();
				foreach (var card in cards)
				{
					card.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
				}
			}
		}

		/// <summary>
		/// Works only in the ManageDeck state; in other states the locks stay as LoadCards left
		/// them. Both pool objects of a slot are updated, including the hidden one, which may still
		/// hold data from an earlier page. A card in the deck enables the lock effect;
		/// CheckIsAvailable then picks the sprite through IsLocked.
		/// </summary>
		public void UpdateLocks()
		{
			if (_deckBuilderContext.CurrentState == DeckScreenStates.ManageDeck)
			{
				int pgc = Page * Rows;
				for (int i = pgc; i < pgc + Rows; i++)
				{
					for (int c = 0; c < Cols; c++)
					{
						if (i * Cols + c < filteredList.Count)
						{
							GameCompositeCard cardInfo = CardsList[(i % Rows) * Cols + c];
							ModuleInfo moduleInfo = ModulesList[(i % Rows) * Cols + c];

							if (cardInfo.Card.Card != null && cardInfo.Card.Card.CompressedCard != null)
							{
								if (_deckBuilderContext.CurrentDeck != null && _deckBuilderContext.CurrentDeck.CheckIsInDeck(cardInfo.Card.Card.CompressedCard))
								{
									cardInfo.Card.LimitImage.transform.GetChild(0).GetComponent<EffectSkeleton>().IsEnabled = true;

									if (_deckBuilderContext.CurrentDeck.CheckIsAvailable(cardInfo.Card.Card.CompressedCard))
									{
										cardInfo.Card.LimitImage.transform.GetChild(0).GetComponent<LockSpriteSelector>().IsLocked(true);
									}
									else
									{
										cardInfo.Card.LimitImage.transform.GetChild(0).GetComponent<LockSpriteSelector>().IsLocked(false);
									}
								}
								else
								{
									cardInfo.Card.LimitImage.transform.GetChild(0).GetComponent<EffectSkeleton>().IsEnabled = false;
								}
							}
							

							if (moduleInfo.HeroSkill != null)
							{
								if (_deckBuilderContext.CurrentDeck != null && _deckBuilderContext.CurrentDeck.CheckIsInDeck(moduleInfo.HeroSkill))
								{
									moduleInfo.LimitImage.transform.GetChild(0).GetComponent<EffectSkeleton>().IsEnabled = true;

									if (_deckBuilderContext.CurrentDeck.CheckIsAvailable(moduleInfo.HeroSkill))
									{
										moduleInfo.LimitImage.transform.GetChild(0).GetComponent<LockSpriteSelector>().IsLocked(true);
									}
									else
									{
										moduleInfo.LimitImage.transform.GetChild(0).GetComponent<LockSpriteSelector>().IsLocked(false);
									}
								}
								else
								{
									moduleInfo.LimitImage.transform.GetChild(0).GetComponent<EffectSkeleton>().IsEnabled = false;
								}
							}
						}

					}

				}
			}
			
		}

		/// <summary>
		/// The image cache is trimmed first, then the page steps back. Below page 0 the faction
		/// swapper is asked to move back.
		/// </summary>
		public void PreviousButtonClick()
		{
			ClearCardResources();

			int lastPage = Page;
			bool hasChangedFaction = false;
			_page = Page - 1;
			if (Page < 0)
			{
				_page = 0;

				hasChangedFaction = _factionSwapper.PreviousFaction();

				if (!hasChangedFaction)
				{
					// If the faction can't change, this wraps to the last page. For example, 13
					// cards at 6 per page gives 13/6 - 0 = 2, and 12 cards gives 12/6 - 1 = 1.
					// With an empty list the result is kept at 0.
					_page = Mathf.Max(0, filteredList.Count / (Rows * Cols) - ((filteredList.Count % (Rows * Cols) > 0) ? 0 : 1));
				}
			}

			// When the faction changed and the page stayed at 0, this returns without LoadCards.
			if (Page == lastPage && hasChangedFaction)
			{
				return;
			}

			LoadCards(true);
		}

		/// <summary>
		/// Advances only if the next page's first index exists. For example, with 13 cards at 6 per
		/// page, page 1 moves to page 2 because 12 &lt; 13. On page 2, 18 ≥ 13, so the swapper is
		/// asked instead; if it does not change faction, the same page reloads.
		/// </summary>
		public void NextButtonClick()
		{
			ClearCardResources();

			int lastPage = Page;
			bool hasChangedFaction = false;
			if ((Page + 1) * Rows * Cols < filteredList.Count)
			{
				_page = Page + 1;
			}
			else
			{
				hasChangedFaction = _factionSwapper.NextFaction();
			}

			if (Page == lastPage && hasChangedFaction)
			{
				return;
			}

			LoadCards(true);
		}

		/// <summary>
		/// Acts only when the pointer is over the deck-builder canvas; a positive scroll value goes
		/// to the previous page.
		/// </summary>
		void OnMouseScrolled(float target)
		{
			bool correctCanvas = false;
			
			foreach (var hit in RaycastUtils.GetRaycastedCanvasObjects(Input.mousePosition))
			{
				if (_deckBuilderUiGameObjectCanvas == hit)
				{
					correctCanvas = true;
					break;
				}
			}

			if (!correctCanvas)
			{
				return;
			}

			if (target > 0)
			{
				PreviousButtonClick();
			}
			else
			{
				NextButtonClick();
			}
		}

		void MobileSwipeListener(TouchItem item)
		{
			SwipeTouchItem swipeItem = item as SwipeTouchItem;
			// A swipe toward larger x (left to right) goes to the previous page, any other goes to
			// the next page.
			if (swipeItem.StartPos.x < swipeItem.EndPos.x)
			{
				PreviousButtonClick();
			}
			else
			{
				NextButtonClick();
			}
		}

		private void ClearCardResources()
		{
			// Clears the image cache and unloads unused assets once more than 80 sprites are
			// loaded; this runs before each page change.
			if (ImageCache.Instance.SpritesLoadedCount > 80)
			{
				ImageCache.Instance.ClearCache();
				Resources.UnloadUnusedAssets();
			}
		}

		public void Update()
		{
			// Guards the page-count division below against a zero cell count.
			if (Rows * Cols == 0)
			{
				_pageText.text = LocalizationHelper.GetString("page", CaseTranslator.Case.MakeFirstLetterUpper) + " 1/1";
			}
			else
			{
				int filteredLength = filteredList.Count;

				// The total is |count-1|/(Rows*Cols)+1. For example, 13 cards at 6 per page gives
				// 12/6+1 = 3, and 0 cards gives 1/6+1 = 1.
				_pageText.text = LocalizationHelper.GetString("page", CaseTranslator.Case.MakeFirstLetterUpper)
					+ " " + (Page + 1) + "/" + ((Math.Abs(filteredLength - 1) / (Rows * Cols)) + 1);
			}

			RectTransform rect = _deckBuilderUiGameObjectCanvas.GetComponent<RectTransform>();
			// The layout is recomputed only on the first call or when the screen width or canvas
			// rect width changes.
			if (_currentWidth == Screen.width && _set && _currentRectWidth == rect.rect.width)
			{
				return;
			}
			_set = true;
			_currentWidth = Screen.width;
			_currentRectWidth = rect.rect.width;
			// For example, a 1920×1080 rect gives 1536/1080 × 1920 ≈ 2730.67. With offset -2048
			// and width 300, Cols = 682/300 = 2, the fraction = 682.67/300 - 2 ≈ 0.276, and
			// _xOffset ≈ 0.276/3 ≈ 0.092.
			float rawWidth = 1536f / rect.rect.height * rect.rect.width;

			Cols = ((int)rawWidth + _colsOffset) / CardsWidth;

			var colsFraction = ((rawWidth + _colsOffset) / CardsWidth - Cols);

			_xOffset = colsFraction / (Cols + 1);

			LoadCards();
		}

		/// <summary>
		/// Undoes what Init registered, using the same small-screen check for the swipe listener.
		/// </summary>
		public void OnDestroy()
		{
			if (!Versions.IsSmallScreen)
			{
				TouchController.Instance.RemoveListener(ScTouchType.HorizontalSwipe, MobileSwipeListener);
			}
			_eventsManager.Unsubscribe(EventTypes.UserCollectionUpdated, UpdateCardsCount);
			_cardsFilter.Changed -= ApplyFilters;
		}

		public void ApplyFilters(List<ICard> filteredCardsList)
		{
			// Hero skills come first, then cards are ordered by faction, cost and name; the view
			// always resets to page 0.
			filteredList = filteredCardsList.OrderBy(x => x.IsHeroSkill ? 0 : 1).ThenBy(x => x.Faction).ThenBy(x => x.Cost).ThenBy(x => x.Name).ToList();
			ReloadCards(0);
		}

		protected virtual void OnTotalOffsetChanged()
		{
			// Copies the handler to a local, so a subscriber removed between the null check and
			// the call cannot cause a null invoke.
			Action handler = TotalOffsetChanged;
			if (handler != null) handler();
		}

		public void RememberCurrentCardsScrollPosition()
		{
			RememberedCardsScrollPositionY = CurrentCardsScrollPositionY;
		}

		public void OnScrollDeck(bool isDeckScrolling)
		{
			// Forwards to the callback given in Init.
			_onScrollDeck(isDeckScrolling);
		}
	}
}
