/*
 * Holds the two-player match snapshot the client renders from and keeps it current. Board.Init
 * parses a full board message into per-player arrays (slots 0 and 1), building heroes and units
 * through the global request factories, and Perfom hands the result to GameManager. BoardLight
 * parses a smaller message without avatars, shirts or units. Its Perfom copies those fields into
 * the Board that GameManager already holds and sends that board again, so a full Board must have
 * arrived first. DestroyUnit, ObjectChanged and StatsChangerById then edit and search the unit
 * lists in place by unit id.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Log;

namespace Assets.Scripts.Game.Data
{
    public class Board : BaseResponse
    {
        /// <summary>
        /// Every per-player array is indexed by player slot, 0 or 1, matching the two-slot sizes
        /// set in the constructor.
        /// </summary>
        string[] _playersNames;
        string[] _playersAvatars;
        int[] _playersRanks;
        int[] _cardsNumber;
        string[] _shirts;
        int _stepNumber;
        /// <summary>
        /// One list of units per player; both stay null until Init builds them, and DestroyUnit,
        /// ObjectChanged and StatsChangerById all read both lists.
        /// </summary>
        List<Unit>[] _unitsLists;
        HeroUnit[] _heroes;
        int[] _cardsInDeck;
        private int _stage;

        /// <summary>
        /// Allocates two-slot arrays so Init can write through the getters by index instead of
        /// creating new arrays.
        /// </summary>
        public Board()
        {
            _cardsInDeck = new int[2];
            _playersNames = new string[2];
            _playersAvatars = new string[2];
            _shirts = new string[2];
            _playersRanks = new int[2];
            _cardsNumber = new int[2];
            _unitsLists = new List<Unit>[2];
            _heroes = new HeroUnit[2];
        }

        /// <summary>
        /// Takes over the light board's array references, so afterwards this Board and the
        /// BoardLight share the same arrays. Avatars, shirts and unit lists are left as they were.
        /// </summary>
        public void UpdateFromBoardStateLight(BoardLight board)
        {
            _playersNames = board.PlayersNames;
            _playersRanks = board.PlayersRanks;
            _cardsNumber = board.CardsNumber;
            _stepNumber = board.StepNumber;
            _cardsInDeck = board.CardsInDeck;
            _stage = board.Stage;
            _heroes = board.Heroes;
        }

        public int Stage
        {
            get { return _stage; }
        }

        public int[] CardsNumber
        {
            get { return _cardsNumber; }
        }

        public int StepNumber
        {
            get { return _stepNumber; }
        }

        public List<Unit>[] UnitsLists
        {
            get { return _unitsLists; }
        }

        public HeroUnit[] Heroes
        {
            get { return _heroes; }
        }

        public string[] PlayersNames
        {
            get { return _playersNames; }
        }

        public string[] PlayersAvatars
        {
            get { return _playersAvatars; }
        }

        public int[] CardsInDeck
        {
            get { return _cardsInDeck; }
        }

        public int[] PlayersRanks
        {
            get { return _playersRanks; }
        }

        public string[] Shirts
        {
            get { return _shirts; }
        }

        /// <summary>
        /// Fills the constructor's arrays in place, element by element. Each JSON array is walked
        /// by its own count, so a message with two entries fills slots 0 and 1.
        /// </summary>
        public override IResponse Init(JSONObject json)
        {
            ScLogger.I("board: " + json, ScLogger.ModuleType.GameSocket);
            JSONObject jCardsLeft = json[TYPE_KEY_CARDS_LEFT];
            for (int i = 0; i < jCardsLeft.Count; i++)
            {
                CardsInDeck[i] = (int)jCardsLeft[i].n;
            }
            JSONObject jCards = json[TYPE_KEY_CARDS];
            for(int i = 0; i<jCards.Count;i++)
            {
                CardsNumber[i] = (int)jCards[i].n;
            }
            JSONObject jPlayers = json[TYPE_KEY_PLAYERS];
            for (int i = 0; i < jPlayers.Count; i++)
            {
                PlayersNames[i] = jPlayers[i].str;
            }
            JSONObject jAvatars = json[TYPE_KEY_AVATARS];
            ScLogger.I("avatars = " + jAvatars, ScLogger.ModuleType.Unknown);
            // Avatars may be absent as a whole, and a null entry becomes an empty string so the
            // slot never holds a JSON null.
            if (jAvatars != null)
            {
                for (int i = 0; i < jAvatars.Count; i++)
                {
                    if (jAvatars[i].IsNull)
                    {
                        PlayersAvatars[i] = string.Empty;
                    }
                    else
                    {
                        PlayersAvatars[i] = jAvatars[i].str;
                    }
                }
            }
            JSONObject jShirts = json[TYPE_KEY_SHIRTS];
            for (int i = 0; i < jShirts.Count; i++)
            {
                Shirts[i] = jShirts[i].str;
            }
            JSONObject jRanks = json[TYPE_KEY_RANK];
            for (int i = 0; i < jRanks.Count; i++)
            {
                PlayersRanks[i] = (int)jRanks[i].n;
            }
            // A missing step field leaves the step number at 0.
            json.GetField(ref _stepNumber, TYPE_KEY_STEP, s => { _stepNumber = 0; });
            
            JSONObject jHeroes = json[TYPE_KEY_HEROES];
            for (int i = 0; i < jHeroes.Count; i++)
            {
                // Heroes are built through the factory registered as "herounit", and units below
                // through the one under TYPE_KEY_UNIT.
                Heroes[i] = (HeroUnit)SimpleSingleton<GlobalManager>.Instance.Requests["herounit"].Create(jHeroes[i], false);
            }
            JSONObject jUnits = json[TYPE_KEY_UNITS];
            for (int i = 0; i < jUnits.Count; i++)
            {
                // Each player's list is recreated, so units from an earlier Init on this object
                // are dropped rather than appended to.
                UnitsLists[i] = new List<Unit>();
                for (int j = 0; j < jUnits[i].Count; j++)
                {
                    UnitsLists[i].Add((Unit)SimpleSingleton<GlobalManager>.Instance.Requests[TYPE_KEY_UNIT].Create(jUnits[i][j], false));
                }
            }

            json.GetField(ref _type, TYPE_KEY_TYPE, s => { _type = null; });
            // When the stage field is missing the stage is set to 4.
            json.GetField(ref _stage, "stage", s => { _stage = 4; });

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new Board();
        }

        /// <summary>
        /// Removes every unit in either list whose Id matches. Stepping j back after RemoveAt keeps
        /// the next element, which has shifted into slot j, from being skipped.
        /// </summary>
        public void DestroyUnit(Unit unit)
        {
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < _unitsLists[i].Count; j++)
                {
                    if (unit.Id == _unitsLists[i][j].Id)
                    {
                        _unitsLists[i].RemoveAt(j);
                        j--;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each unit whose Id equals the changed unit's Id with the new object at the same
        /// index, so list order is preserved. Objects that are not Units are ignored.
        /// </summary>
        public void ObjectChanged(IResponse obj)
        {
            if (obj is Unit)
            {
                Unit tempUnit = obj as Unit;
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < _unitsLists[i].Count; j++)
                    {
                        if (tempUnit.Id == _unitsLists[i][j].Id)
                        {
                            _unitsLists[i].RemoveAt(j);
                            _unitsLists[i].Insert(j, tempUnit);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Works like the overload above but matches on targetId instead of the incoming unit's own
		/// Id, so the new unit takes over the slot of whichever unit had that id.
		/// </summary>
		public void ObjectChanged(IResponse obj, string targetId)
		{
			if (obj is Unit)
			{
				Unit tempUnit = obj as Unit;
				for (int i = 0; i < 2; i++)
				{
					for (int j = 0; j < _unitsLists[i].Count; j++)
					{
						if (targetId == _unitsLists[i][j].Id)
						{
							_unitsLists[i].RemoveAt(j);
							_unitsLists[i].Insert(j, tempUnit);
						}
					}
				}
			}
		}

        /// <summary>
        /// GameManager gets the board first; for spectators the match is then started as soon as
        /// the board arrives.
        /// </summary>
        public override void Perfom()
        {
            NoSingleton<GameManager>.Instance.UpdateBoard(this);
            if (NoSingleton<GameManager>.Instance.IsSpectator)
                NoSingleton<GameManager>.Instance.StartGameMatch();
        }

        /// <summary>
        /// Searches both players' units first and then the two heroes, returning the first object
        /// whose Id matches, or null when nothing matches. A unit wins if a unit and a hero share
        /// an id.
        /// </summary>
        public IStatsChanger StatsChangerById(string id)
        {
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < _unitsLists[i].Count; j++)
                {
                    if (id == _unitsLists[i][j].Id)
                    {
                        return _unitsLists[i][j];
                    }
                }
            }
            for (int i = 0; i < 2; i++)
            {
                if (Heroes[i].Id == id)
                {
                    return Heroes[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Partial board update: the same per-player fields as Board minus avatars, shirts and units,
    /// plus a mana slot per player.
    /// </summary>
    public class BoardLight : BaseResponse
    {
        string[] _playersNames;
        int[] _playersRanks;
        int[] _cardsNumber;
        int _stepNumber;
        int[] _cardsInDeck;
        private int _stage;

        HeroUnit[] _heroes;
        /// <summary>
        /// A two-slot array allocated in the constructor; Init does not fill it.
        /// </summary>
        private List<int>[] _mana;

        public BoardLight()
        {
            _cardsInDeck = new int[2];
            _playersNames = new string[2];
            _playersRanks = new int[2];
            _cardsNumber = new int[2];
            Mana = new List<int>[2];
            _heroes = new HeroUnit[2];
        }

        public HeroUnit[] Heroes
        {
            get { return _heroes; }
        }

        public int Stage
        {
            get { return _stage; }
        }

        public int[] CardsNumber
        {
            get { return _cardsNumber; }
        }

        public int StepNumber
        {
            get { return _stepNumber; }
        }

        public string[] PlayersNames
        {
            get { return _playersNames; }
        }

        public int[] CardsInDeck
        {
            get { return _cardsInDeck; }
        }

        public int[] PlayersRanks
        {
            get { return _playersRanks; }
        }

        public List<int>[] Mana
        {
            get { return _mana; }
            set { _mana = value; }
        }

        /// <summary>
        /// Parses like Board.Init, except that ranks are read for as many entries as the players
        /// array has.
        /// </summary>
        public override IResponse Init(JSONObject json)
        {
            ScLogger.I("board: " + json, ScLogger.ModuleType.GameSocket);
            JSONObject jCardsLeft = json[TYPE_KEY_CARDS_LEFT];
            for (int i = 0; i < jCardsLeft.Count; i++)
            {
                CardsInDeck[i] = (int)jCardsLeft[i].n;
            }
            JSONObject jCards = json[TYPE_KEY_CARDS];
            for(int i = 0; i<jCards.Count;i++)
            {
                CardsNumber[i] = (int)jCards[i].n;
            }
            JSONObject jPlayers = json[TYPE_KEY_PLAYERS];
            for (int i = 0; i < jPlayers.Count; i++)
            {
                PlayersNames[i] = jPlayers[i].str;
            }
            JSONObject jRanks = json[TYPE_KEY_RANK];
            for (int i = 0; i < jPlayers.Count; i++)
            {
                PlayersRanks[i] = (int)jRanks[i].n;
            }

            JSONObject jHeroes = json[TYPE_KEY_HEROES];
            for (int i = 0; i < jHeroes.Count; i++)
            {
                Heroes[i] = (HeroUnit)SimpleSingleton<GlobalManager>.Instance.Requests["herounit"].Create(jHeroes[i], false);
            }

            json.GetField(ref _stepNumber, TYPE_KEY_STEP, s => { _stepNumber = 0; });
            json.GetField(ref _type, TYPE_KEY_TYPE, s => { _type = null; });
            json.GetField(ref _stage, "stage", s => { _stage = 4; });

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new BoardLight();
        }

        /// <summary>
        /// Merges into GameManager's existing board instead of replacing it. With no board yet it
        /// logs an error and the update is dropped.
        /// </summary>
        public override void Perfom()
        {
            Board boardResp = NoSingleton<GameManager>.Instance.BoardState;
            if (boardResp == null)
            {
                ScLogger.E("Board Is Null!", ScLogger.ModuleType.GameSocket);
                return;
            }
            boardResp.UpdateFromBoardStateLight(this);
            NoSingleton<GameManager>.Instance.UpdateBoard(boardResp);
        }
    }
}
