/*
 * Updates a deck's tactic, unit and total card labels every frame from the IDeckProvider found on
 * a configured object. Awake throws if that object has no such component.
 */
using System;
using Assets.Scripts.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
	public class DeckCounters : MonoBehaviour
	{
		private void Awake()
		{
			this._deckProvider = this._deckProviderObject.GetComponent<IDeckProvider>();
			if (this._deckProvider == null)
			{
				throw new UnityException("Deck provider is invalid");
			}
		}

		public void Update()
		{
			this.UpdateDeckCounters();
		}

		private void UpdateDeckCounters()
		{
			// Each label is optional, and nothing is written while the provider has no deck.
			if (this._tacticCounter != null && this._deckProvider.Deck != null)
			{
				this._tacticCounter.text = string.Empty + this._deckProvider.Deck.TacticsCount;
			}
			if (this._unitCounter != null && this._deckProvider.Deck != null)
			{
				this._unitCounter.text = string.Empty + this._deckProvider.Deck.MinionsCount;
			}
			if (this._cardsCounter != null && this._deckProvider.Deck != null)
			{
				int cardsCount = this._deckProvider.Deck.Count();
				this._cardsCounter.text = string.Concat(new object[]
				{
					cardsCount,
					"/",
					Config.Instance.MaxCardsInDeckCount
				});
				// The total is red below the minimum, yellow from the minimum up to one under the
				// maximum, and green at the maximum or above. With a minimum of 30 and a maximum
				// of 40, 29 is red and 40 is green.
				if (cardsCount < Config.Instance.MinCardsInDeckCount)
				{
					this._cardsCounter.color = Color.red;
				}
				else if (cardsCount >= Config.Instance.MinCardsInDeckCount && cardsCount < Config.Instance.MaxCardsInDeckCount)
				{
					this._cardsCounter.color = Color.yellow;
				}
				else
				{
					this._cardsCounter.color = Color.green;
				}
			}
		}

		[SerializeField]
		private GameObject _deckProviderObject;

		private IDeckProvider _deckProvider;

		[SerializeField]
		private Text _cardsCounter;

		[SerializeField]
		private Text _unitCounter;

		[SerializeField]
		private Text _tacticCounter;
	}
}
