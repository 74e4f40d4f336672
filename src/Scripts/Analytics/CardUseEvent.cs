/*
 * An immutable record of one card or hero skill use. Both public constructors copy id, faction,
 * cost, energy and quality from a Card or a HeroSkill into one private constructor, which also
 * stamps the current Unix time. Read-only properties expose the stored values.
 */
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Analytics
{
	/// <summary>
	/// A card or module played (or drawn) in a match, with the state of both commanders at that
	/// moment, for the match statistics.
	/// </summary>
	public class CardUseEvent
	{
		private readonly string _cardId;
		private readonly string _cardFaction;
		private readonly int _cardCost;
		private readonly int _energy;
		private readonly string _cardRarity;
		private readonly int _turn;
		private readonly int _currentHp;
		private readonly int _currentEnemyHp;
		private readonly double _timeStamp;

		/// <summary>
		/// A card's ManaCost becomes CardCost, EnergyCost becomes Energy, and Quality becomes
		/// CardRarity.
		/// </summary>
		public CardUseEvent(Card card, int turn, int currentHp, int currentEnemyHp)
			: this(card.StringId, card.Faction, card.ManaCost, card.EnergyCost, card.Quality, turn, currentHp, currentEnemyHp)
		{
		}

		/// <summary>
		/// A skill's Mana and Energy fill the same slots as a card's costs, so both kinds read
		/// alike.
		/// </summary>
		public CardUseEvent(HeroSkill card, int turn, int currentHp, int currentEnemyHp)
			: this(card.StringId, card.Faction, card.Mana, card.Energy, card.Quality, turn, currentHp, currentEnemyHp)
		{
		}

		private CardUseEvent(string cardId, string faction, int cost, int energy, string rarity, int turn, int currentHp, int currentEnemyHp)
		{
			_cardId = cardId;
			_cardFaction = faction;
			_cardCost = cost;
			_energy = energy;
			_cardRarity = rarity;
			_turn = turn;
			_currentHp = currentHp;
			_currentEnemyHp = currentEnemyHp;
			// The time is taken at construction, so it records when the use happened rather than
			// when the record is read.
			_timeStamp = Timestamp.DoubleValue;
		}

		public string CardId { get { return _cardId; } }
		public string CardFaction { get { return _cardFaction; } }
		public int CardCost { get { return _cardCost; } }
		public int Energy { get { return _energy; } }
		public string CardRarity { get { return _cardRarity; } }
		public int Turn { get { return _turn; } }
		public int CurrentHp { get { return _currentHp; } }
		public int CurrentEnemyHp { get { return _currentEnemyHp; } }
		public double TimeStamp { get { return _timeStamp; } }
	}
}
