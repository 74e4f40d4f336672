/*
 * Shows one deck's cards as a vertical list of reused button objects inside a ScrollRect, and
 * exposes that deck through IDeckProvider. LoadDeck sizes the scroll content, sets a scroll
 * position, and then places one button per deck entry. Update recomputes each active button's
 * transparency every frame from how far it has scrolled.
 */
using System;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.UI.Core;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
	public class DeckCardsView : MonoBehaviour, IDeckProvider
	{
		public Transform CardsNodeTransform
		{
			get
			{
				return this._cardsNode.transform;
			}
		}

		/// <summary>
		/// Holding an arrow key changes the normalized position by deltaTime, so one second covers
		/// the full 0–1 range. The helper is added once, so repeated Init calls rebind it instead
		/// of stacking components.
		/// </summary>
		public void Init(IUserActionsBinder binder, Action<bool> onScrollDeck)
		{
			binder.OverrideKeyListener(KeyCode.DownArrow, ActionTypes.Hold, new Action(this.HandleDownKeyPress));
			binder.OverrideKeyListener(KeyCode.UpArrow, ActionTypes.Hold, new Action(this.HandleUpKeyPress));
			if (this._scrollRectHelper == null)
			{
				this._scrollRectHelper = this._cardsScroll.gameObject.AddComponent<ScrollRectHelper>();
			}
			this._scrollRectHelper.Init(onScrollDeck);
		}

		private void HandleDownKeyPress()
		{
			if (!base.isActiveAndEnabled)
			{
				return;
			}
			this._cardsScroll.verticalNormalizedPosition -= 1f * Time.deltaTime;
		}

		private void HandleUpKeyPress()
		{
			if (!base.isActiveAndEnabled)
			{
				return;
			}
			this._cardsScroll.verticalNormalizedPosition += 1f * Time.deltaTime;
		}

		public void Show()
		{
			// Hides every pooled button and collapses the content to 500 by 0 at the origin.
			GameObject gameObject = this._cardsNode.gameObject;
			for (int i = 0; i < gameObject.transform.childCount; i++)
			{
				gameObject.transform.GetChild(i).gameObject.SetActive(false);
			}
			this._cardsScroll.gameObject.SetActive(true);
			ScrollRect cardsScroll = this._cardsScroll;
			cardsScroll.content.sizeDelta = new Vector2(500f, 0f);
			cardsScroll.content.anchoredPosition = new Vector2(0f, 0f);
		}

		public void Hide()
		{
			this._cardsScroll.gameObject.SetActive(false);
		}

		public void LoadDeck(Deck deck, LoadDeckBehaviour loadBehaviour)
		{
			this._currentDeck = deck;
			int num = (deck != null) ? deck.CardsList.Count : 0;
			ScrollRect cardsScroll = this._cardsScroll;
			float y = (this._cardsScroll.transform as RectTransform).sizeDelta.y;
			float y2 = cardsScroll.content.sizeDelta.y;
			// The height is the larger of the viewport height and one _buttonSize per entry. With
			// the default 85 and 10 entries that is 850.
			cardsScroll.content.sizeDelta = new Vector2(500f, Mathf.Max(y, this._buttonSize * (float)num * 1f));
			// The first button's y is half the height left after one button: 382.5 for 850. Each
			// later button sits 85 lower, so the tenth is at -382.5.
			float y3 = (cardsScroll.content.sizeDelta.y - this._buttonSize) / 2f;
			switch (loadBehaviour)
			{
			case LoadDeckBehaviour.Undefined:
				// y2 is the old height. Shifting by half the change keeps the view roughly in
				// place: going from 600 to 850 moves it by -125. The other two cases give +125 and
				// -125 for the same sizes.
				cardsScroll.content.anchoredPosition = new Vector2(0f, cardsScroll.content.anchoredPosition.y + (y2 - cardsScroll.content.sizeDelta.y) / 2f);
				break;
			case LoadDeckBehaviour.ScrollToEnd:
				cardsScroll.content.anchoredPosition = new Vector2(0f, (cardsScroll.content.sizeDelta.y - y) / 2f);
				break;
			case LoadDeckBehaviour.ScrollToStart:
				cardsScroll.content.anchoredPosition = new Vector2(0f, -(cardsScroll.content.sizeDelta.y - y) / 2f);
				break;
			}
			for (int i = 0; i < this._cardsNode.transform.childCount; i++)
			{
				this._cardsNode.transform.GetChild(i).gameObject.SetActive(false);
			}
			for (int j = 0; j < num; j++)
			{
				// Children are reused by index, and a button is instantiated only when there are
				// too few children. Extras stay hidden by the loop above. A null deck means zero
				// entries, so CardsList is never read.
				GameObject gameObject = (this._cardsNode.transform.childCount <= j) ? UnityEngine.Object.Instantiate<GameObject>(SimpleSingleton<ResourceLoader>.Instance.LoadDpiSensitive<GameObject>("CardButtonPrefab")) : this._cardsNode.transform.GetChild(j).gameObject;
				gameObject.SetActive(true);
				gameObject.GetComponent<CreateCardButton>().Init(deck.CardsList[j]);
				gameObject.transform.SetParent(this._cardsNode.transform);
				gameObject.transform.localPosition = new Vector3(5f, y3 - (float)j * this._buttonSize, -5f);
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			}
			if (this._gameAbilities != null)
			{
				for (int k = 0; k < this._gameAbilities.Length; k++)
				{
					// Ability slot k is shown only if the deck has a module at index k.
					if (deck != null && deck.ModulesList.Count > k)
					{
						this._gameAbilities[k].gameObject.SetActive(true);
						this._gameAbilities[k].UpdateAbilityState(deck.ModulesList[k], k, false);
					}
					else
					{
						this._gameAbilities[k].gameObject.SetActive(false);
					}
				}
			}
			this.UpdateDeckButtons();
		}

		private void UpdateDeckButtons()
		{
			float y = this._cardsScroll.content.anchoredPosition.y;
			for (int i = 0; i < this._cardsNode.transform.childCount; i++)
			{
				if (this._cardsNode.transform.GetChild(i).gameObject.activeSelf)
				{
					Transform child = this._cardsNode.transform.GetChild(i);
					RectTransform rectTransform = child.transform as RectTransform;
					float y2 = rectTransform.anchoredPosition.y;
					// num is the button's scrolled offset shifted by 120. The x position is reset
					// to 35 on every pass.
					float num = y2 + y - 120f;
					rectTransform.anchoredPosition = new Vector2(35f, rectTransform.anchoredPosition.y);
					CreateCardButton component = child.GetComponent<CreateCardButton>();
					if (component != null)
					{
						// Alpha is 0 outside [-1000, 555]. Inside that range it is 1 while |num| ≤
						// 540 and falls over the next 250: -700 gives 0.36 and -790 gives 0.
						if (num > this._maxOffsetForAnyVisibility || num < this._minOffsetForAnyVisibility)
						{
							component.Alpha = 0f;
						}
						else
						{
							component.Alpha = Mathf.Max(0f, 1f - Mathf.Max(0f, Mathf.Abs(num) - this._absOffsetForAnyVisibility) / this._offsetFromMaxToAnyVisibility);
						}
					}
				}
			}
		}

		private void Update()
		{
			this.UpdateDeckButtons();
		}

		public Deck Deck
		{
			get
			{
				return this._currentDeck;
			}
		}

		[SerializeField]
		private GameObject _cardsNode;

		[SerializeField]
		private ScrollRect _cardsScroll;

		private ScrollRectHelper _scrollRectHelper;

		[SerializeField]
		private GameAbility[] _gameAbilities;

		private Deck _currentDeck;

		[SerializeField]
		private float _maxOffsetForAnyVisibility = 555f;

		[SerializeField]
		private float _minOffsetForAnyVisibility = -1000f;

		[SerializeField]
		private float _absOffsetForAnyVisibility = 540f;

		[SerializeField]
		private float _offsetFromMaxToAnyVisibility = 250f;

		[SerializeField]
		private float _buttonSize = 85f;
	}
}
