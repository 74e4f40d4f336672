/*
 * Drives the client side of one match scene. Init picks a socket controller (live, spectator,
 * replay or the test simulator), and server responses arrive through EnqueueMessage. Update then
 * performs those responses one at a time from the Messages queue, holding back while the pause set
 * from each message's own time runs or while any queried object is still busy. The performed
 * responses call back into the On... handlers here, which keep two views of the board in step: the
 * Board model in _boardState and the GameCompositeCard lists in UnitsList, where slot i is seat i
 * once InitLists has run. Player input reaches the mouse listeners and button overrides registered
 * on the IUserActionsBinder and ends as ConnectionHandler calls such as MakeAction, NextTurn or
 * SelectStartHand. A finished game runs through GameFinished, the prizes popup and LeaveGameScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Assets.A_A_Test_place.Script;
using Assets.Scripts.Analytics;
using Assets.Scripts.Animations;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Audio;
using Assets.Scripts.Configs;
using Assets.Scripts.Effects;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.Lobby;
using Assets.Scripts.Game.Data.Tutorials;
using Assets.Scripts.Game.Effects;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Game.GameManagerUnits;
using Assets.Scripts.Game.History;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.SocketControllers;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.UserStateModification;
using Assets.Scripts.Game.Visualizers;
using Assets.Scripts.Localization;
using Assets.Scripts.Log;
using Assets.Scripts.Platforms;
using Assets.Scripts.Popups;
using Assets.Scripts.Prefabs;
using Assets.Scripts.Raid;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.Stacking;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Plugins;
using Assets.Scripts.Emotes;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Text = UnityEngine.UI.Text;

namespace Assets.Scripts.Game
{
    public class GameManager : NoSingleton<GameManager>
    {
        /// <summary>
        /// Starts as the shared empty helper. UpdateBoard swaps in a GameContextHelper the first
        /// time the current helper reports IsNull, and GameFinished puts a new EmptyContextHelper
        /// back after the match statistics are written.
        /// </summary>
        private IContextHelper _contextHelper = EmptyContextHelper.Instance;
        public const int GAME_SCENE = 1;
        private GameInputManager _gameInputManager;
        /// <summary>
        /// Update ticks these units every connected frame. Init adds GameArrowController first and
        /// CardActivationController second.
        /// </summary>
        private List<IGameManagerUnit> _gameManagerUnits = new List<IGameManagerUnit>();

        public GameObject DeckGameObject;
        public GameObject OpponentDeckGameObject;

        public GameObject EndTurnButtonSlider;

        public Button EndTurnButton;
        public Button SelectHandButton;
        public Button CancelGameButton;

        public GameOverlayMessageDisplayer MessageDisplayer;

        public GameObject GameArrowGameObject;

        public GameArrowController GameArrowController { get; set; }

        public CardActivationController CardActivationController { get; set; }

        [SerializeField]
        private GamePreviewManager _gamePreviewManager;

        private bool _skipTutorial;

        public float TimeScaler = 1f;

        public delegate void UnselectEventDelegate();

        public delegate void OnEnergizeDelegate();

        public event UnselectEventDelegate UnselectEvent;
        public event UnselectEventDelegate UnselectCardEvent;
        public event UnselectEventDelegate UnselectUnitEvent;

        /// <summary>
        /// Invoked at the end of OnShowChoice, after the choice cards and banner are built, and
        /// only when something has been assigned.
        /// </summary>
        public OnEnergizeDelegate OnEnergizeCallback;

        public GameObject Splash;

        public GameBoard BoardGameObject;

        private string _roomId;
        private bool _firstLogin;

        public GameObject PreviewCamera;

        /// <summary>
        /// Read only by UpdateEndTurnButton. While it is true, the end turn button cannot be
        /// switched on.
        /// </summary>
        public bool NextTurnPending = false;

        /// <summary>
        /// Starts true, so the end turn button stays off until something clears this flag. Attack
        /// sets it back to true each time it sends an action.
        /// </summary>
        public bool NewActionsPending = true;

        public VisualEmotesController PlayerEmoteController;
        public VisualEmotesController EnemyEmoteController;

        /// <summary>
        /// True at start, after InitSimulator and after OnReconnect. While it is set, UpdateBoard
        /// accepts a model with more units than are shown, and InvalidateBoard builds unit objects
        /// from the model and then clears the flag. It also gates the tutorial branch of
        /// UpdateEndTurnButton.
        /// </summary>
        private bool _invalidateBoardState = true;
        /// <summary>
        /// Set by GameFinished. From then on Update stops processing messages and counts toward the
        /// automatic prizes popup, and any mouse press opens that popup.
        /// </summary>
        private bool _gameFinished;
        /// <summary>
        /// Written by GetIndexByPosition with the clamped slot index.
        /// </summary>
        private int _lastIndex;
        private IGameSocketsController _connectionHandler;
        /// <summary>
        /// Frame time accumulated since the last ping. UpdateTimer resets it after it passes 60 s.
        /// </summary>
        private float _timer;

        /// <summary>
        /// Set in Init from the prepared room. Spectators get a face-down player hand unless the
        /// hand message says otherwise, their ability buttons are disabled, and they get a
        /// different exit route in LeaveGameScene.
        /// </summary>
        [NonSerialized]
        public bool IsSpectator;

        /// <summary>
        /// First in, first out. Only Update dequeues from it, and only one message at a time when
        /// it is ready.
        /// </summary>
        public Queue<IResponse> Messages = new Queue<IResponse>();

        /// <summary>
        /// The last message whose Perfom has run in Update.
        /// </summary>
        public IResponse CurrentMessage;

        public GameObject[] PlayerCyphers;
        public GameObject[] EnemyCyphers;

        private IStackableUiElement _stackableUiElement;

        private bool _showNoCardsWarning = true;
        private bool _showOneCardWarning = true;

        /// <summary>
        /// Objects that can hold up message processing. AnyQueriedObjects drops entries that are
        /// null or report IsFree.
        /// </summary>
        private List<IQueryObject> _queryObjects = new List<IQueryObject>();

        private bool _isStarted;
        /// <summary>
        /// When set by SetFixedStartHand, the select hand button is enabled only for an exact match
        /// with _validChoice.
        /// </summary>
        private bool _fixedHand;

        private List<int> _validChoice;

        /// <summary>
        /// True while a start hand, choice or selection overlay is expected. Stage 4 boards hide
        /// the start hand only while this is false.
        /// </summary>
        public bool IsSelection = true;

        private List<Card> _playerHand = new List<Card>();

        /// <summary>
        /// Defaults to true, so Init takes the simulator branch unless the scene or a caller sets
        /// this to false before Init runs.
        /// </summary>
        public bool IsSimulator = true;

        private bool _isStartCardsChanged = false;
        private bool _StartTimer = false;
        private bool _isConnected = false;
        private bool _isTutorialGame = false;
        private bool _isReplayGame = false;
        private bool _blockEndTurn = false;
        private bool _autoSelectHand;
        private bool _gameStarted;
        private bool _beginTurnResponseReceived;
        private bool _ignoreEnergyEffects;

        /// <summary>
        /// Start hand indices toggled by ProcessStartHandCard and compared against _validChoice in
        /// fixed hand mode.
        /// </summary>
        private List<int> _startHandIndexList = new List<int>();

        private GameObject _boardGameObject;
        private GameObject _startHandGameObject;

        /// <summary>
        /// A single preview object shared by every drag. Init creates it once and StartDragging
        /// refills it.
        /// </summary>
        private GameCardPreview _cachedDraggablePreview = null;

        private Board _boardState;
        private TutorialStep _tutorialStep;

        private float _turnTime = 60;

        private List<GameObject> _animations = new List<GameObject>();
        private List<VisualEmote> _emotes = new List<VisualEmote>();

        private BaseGameUnit _selectedUnit;
        private GameCompositeCard _selectedCard;

        private List<GameCompositeCard> _enemyCardsList = new List<GameCompositeCard>();
        private List<GameCompositeCard> _playerCardsList = new List<GameCompositeCard>();
        private List<GameCompositeCard> _enemyUnitsList = new List<GameCompositeCard>();
        private List<GameCompositeCard> _playerUnitsList = new List<GameCompositeCard>();
        private List<GameCompositeCard> _deployUnitCardList = new List<GameCompositeCard>();
        /// <summary>
        /// The outer lists hold references to the per-side lists, not copies. After InitLists,
        /// UnitsList[PlayerIndex] is the same list as _playerUnitsList, so the Block... methods see
        /// units added through UnitsList.
        /// </summary>
        private List<List<GameCompositeCard>> _unitsList = new List<List<GameCompositeCard>>();
        private List<List<GameCompositeCard>> _cardsList = new List<List<GameCompositeCard>>();
        private List<PlayerInfoPanel> _heroesList = new List<PlayerInfoPanel>();
        /// <summary>
        /// Cards currently shown in the start hand or choice overlay. GetGameObjectByTargetID
        /// searches them last.
        /// </summary>
        private List<GameCompositeCard> _playerStartHandCards = new List<GameCompositeCard>();
        private int _playerIndex;
        private int _currentPlayerIndex;
        /// <summary>
        /// Vector2.zero means no end turn slide is in progress. A non-zero value is the screen
        /// point where the slide started.
        /// </summary>
        private Vector2 _initialDownMousePosition = Vector2.zero;

        private GameCard _mobileTappedCardInHand;
        private Collider _mobileTappedCollider;
        private bool _previewLock;

        private bool _actionsLock = true;   //Заблокировано ли выполнение действий с поля
        /// <summary>
        /// -1 means no insertion slot is tracked for a dragged unit card.
        /// </summary>
        private int _lastSelectedIndex = -1;
        private string _collectionId;

        private int _totalDamageToEnemyUnits = 0;

        private bool _resultMessageReceived = false;

        private IUserActionsBinder _userActionsBinder;
        #region Properties
        
        /// <summary>
        /// The composite card whose choice list is open in the overlay. While it is non-null, a
        /// stage 4 board does not hide the overlay.
        /// </summary>
        public GameCompositeCard EnergizeGameCard { get; set; }

        public IContextHelper ContextHelper
        {
            get { return _contextHelper; }
        }

        public GameInputManager GameInputManager
        {
            get { return _gameInputManager; }
        }

        public GamePreviewManager GamePreviewManager
        {
            get { return _gamePreviewManager; }
        }

        public int LastIndex
        {
            get { return _lastIndex; }
        }

        public List<GameCompositeCard> DeployUnitCardList
        {
            get { return _deployUnitCardList; }
        }

        public Assets.Scripts.Game.Data.HeroUnit OurHero
        {
            // Null until the first board arrives. After that it is the model hero at the local
            // seat.
            get { return _boardState?.Heroes[PlayerIndex]; }
        }

        public bool SkipTutorial
        {
            get { return _skipTutorial; }
            set { _skipTutorial = value; }
        }

        public float PreviewTime { get; private set; }

        public MobileEndTurnButtonPositionController EndTurnController { get; private set; }

        public bool PreviewLock
        {
            get { return _previewLock; }
        }

        /// <summary>
        /// True while the start hand or choice overlay is active.
        /// </summary>
        public bool InstantMouseDown
        {
            get { return StartHandGameObject.gameObject.activeSelf; }
        }

        private bool CanLockPreview
        {
            get { return true; }
        }

        public bool BlockSessionEmotes { get; set; }

        public bool ResultMessageReceived
        {
            get { return _resultMessageReceived; }
        }

        /// <summary>
        /// Every assignment, including the reset to 0 at a new turn, fires the total_damage
        /// background trigger with the new amount.
        /// </summary>
        public int TotalDamageToEnemyUnits
        {
            get { return _totalDamageToEnemyUnits; }
            set
            {
                _totalDamageToEnemyUnits = value;
                TotalDamageChanged();
            }
        }
        /// <summary>
        /// A turn can end only when BlockEndTurn is off, no card (read through
        /// NoSingleton&lt;GameManager&gt;.Instance) and no unit is selected, nothing blocks input,
        /// and no battlecry target list is pending.
        /// </summary>
        public bool CanChangeTurn
        {
            get
            {
                if (BlockEndTurn)
                    return false;

                if (NoSingleton<GameManager>.Instance.SelectedCard != null || SelectedUnit != null ||
                    AnythingBlocksInput() || BattlecryTargetList != null)
                    return false;
                return true;
            }
        }

        
        
        /// <summary>
        /// Passes the running total as the amount parameter to the background effect rules.
        /// PlayBgEffects adds the local unit count before the rules are asked.
        /// </summary>
        void TotalDamageChanged()
        {
            PlayBgEffects("total_damage",
                new ParamsDictionary().AddParam("trigger_type", "total_damage").AddParam("amount", _totalDamageToEnemyUnits));
        }
        /// <summary>
        /// While the start hand or choice overlay is shown, only units whose id matches a card in
        /// that overlay count as interactable. Otherwise every unit passes.
        /// </summary>
        public bool IsUnitInteractable(BaseGameUnit unit)
        {
            return !StartHandGameObject.gameObject.activeSelf || StartHandGameObject.GetComponentsInChildren<GameCompositeCard>().Any(comp => comp.Id == unit.Id);
        }
        public bool IsPlayerTurn
        {
            get { return PlayerIndex == CurrentPlayerIndex; }
        }

        public IStackableUiElement StackableUiElement
        {
            get { return _stackableUiElement; }
        }

        public IGameSocketsController ConnectionHandler
        {
            get { return _connectionHandler; }
        }

        public bool IsStarted
        {
            get { return _isStarted; }
            set { _isStarted = value; }
        }

        public List<int> StartHandIndexList
        {
            get { return _startHandIndexList; }
        }

        public BaseGameUnit SelectedUnit
        {
            get { return _selectedUnit; }
            set { _selectedUnit = value; }
        }

        public int PlayerIndex
        {
            get { return _playerIndex; }
            set { _playerIndex = value; }
        }

        /// <summary>
        /// Seats are 0 and 1, so the opponent is always the other one: seat 0 gives 1 and seat 1
        /// gives 0.
        /// </summary>
        public int OpponentIndex
        {
            get { return 1 - PlayerIndex; }
        }
		
		public float TurnTime
        {
            get { return _turnTime; }
            set { _turnTime = value; }
        }

        public int CurrentPlayerIndex
        {
            get { return _currentPlayerIndex; }
            set { _currentPlayerIndex = value; }
        }

        public bool IsConnected
        {
            get { return _isConnected; }
            set { _isConnected = value; }
        }

        public bool StartTimer
        {
            get { return _StartTimer; }
            set { _StartTimer = value; }
        }

        public Board BoardState
        {
            get { return _boardState; }
            set { _boardState = value; }
        }

        public bool IsStartCardsChanged
        {
            get { return _isStartCardsChanged; }
        }

        public GameCompositeCard SelectedCard
        {
            get { return _selectedCard; }
            set { _selectedCard = value; }
        }
        /// <summary>
        /// Non-null while a battlecry is waiting for a target. SetTargetList writes it, and
        /// CanChangeTurn refuses to end the turn while it is set.
        /// </summary>
        public List<string> BattlecryTargetList { get; private set; }

        public List<PlayerInfoPanel> HeroesList
        {
            get { return _heroesList; }
        }
        public List<GameCompositeCard> EnemyCardsList
        {
            get { return _enemyCardsList; }
            set { _enemyCardsList = value; }
        }

        public List<Card> PlayerHand
        {
            get { return _playerHand; }
        }

        public List<List<GameCompositeCard>> UnitsList
        {
            get { return _unitsList; }
        }

        public bool IsTutorialGame
        {
            get
            {
                return _isTutorialGame;
            }
            set
            {
                _isTutorialGame = value;
            }
        }

        public TutorialStep TutorialStep
        {
            get { return _tutorialStep; }
            set
            {
                _tutorialStep = value;
            }
        }

        /// <summary>
        /// Read fresh on every access from the stored out.roomauthorization request. It is true
        /// only when that request's Mode is exactly raid.
        /// </summary>
        public bool RaidFlag
        {
            get
            {
                var requestRoomAuthorization = 
                    (RoomAuthorization)SimpleSingleton<GlobalManager>.Instance.Requests["out.roomauthorization"];
                return requestRoomAuthorization.Mode == "raid";
            }
        }

        public string RoomId
        {
            get { return _roomId; }
            set { _roomId = value; }
        }

        public GameCardPreview DraggablePreview
        {
            get
            {
                return _cachedDraggablePreview;
            }
        }

        public bool CurrentTurn
        {
            get { return _currentTurn; }
        }

        public float TimeAfterGameFinished
        {
            get { return _timeAfterGameFinished; }
            set { _timeAfterGameFinished = value; }
        }

        public bool IsReplayGame
        {
            get { return _isReplayGame; }
            set { _isReplayGame = value; }
        }

        public string GameMode { get; set; }


        #endregion

        /// <summary>
        /// Shows an emote on the enemy panel. It looks up the emote list for the opponent's hero
        /// faction and shows every entry whose Id equals key. It does nothing when session emotes
        /// or emotes in the preferences are blocked, or when no id matches.
        /// </summary>
        public void ShowEmote(string key)
        {
            if (BlockSessionEmotes || PrefsManager.Instance.EmotesBlocked)
                return;

            var emotes = EmotesController.Instance.GetEmotesList(HeroesList[1 - PlayerIndex].Hero.HeroUnit.Hero.Faction);
            
            foreach (var emote in emotes)
            {
                if (key == emote.Id)
                {
                    EnemyEmoteController.ShowEmote(emote);
                }
            }
        }

        /// <summary>
        /// A Result sets ResultMessageReceived as soon as it is queued, before Update performs it.
        /// GameFinished also scans the queue for a Result so that it can ignore a disconnect.
        /// </summary>
        public void EnqueueMessage(IResponse message)
        {
            if (message is Result)
                _resultMessageReceived = true;
            Messages.Enqueue(message);
        }

        /// <summary>
        /// Builds a text emote from the message id and shows it on the local player's panel, but
        /// only when that panel allows interaction.
        /// </summary>
        public void ShowTutorialEmote(string side, string messageId)
        {
            Emote emote = Emote.CreateTextEmote(messageId);
            if (PlayerEmoteController.InteractionEnabled)
                PlayerEmoteController.ShowEmote(emote);
        }

        /// <summary>
        /// Does nothing while tutorial games are unfinished. Otherwise it stops the search on both
        /// the game and menu connections, cancels any duel and loads ModeSelectionScene.
        /// </summary>
        public void EndSearch()
        {
            if (MainMenuManager.Instance.TutorialGamesFinished == false)
                return;
            ConnectionHandler.StopSearch();
            MainMenuManager.Instance.ConnectionHandler.StopSearchGame();
            MainMenuManager.Instance.ConnectionHandler.CancelDuel();
            ResourceManager.Instance.LoadScene("ModeSelectionScene");
        }

        /// <summary>
        /// Registers an object that Update waits for before performing the next message. It stays
        /// registered until it is destroyed or reports IsFree.
        /// </summary>
        public void EnqueryObject(IQueryObject obj)
        {
            _queryObjects.Add(obj);
        }

		/// <summary>
		/// Prunes null or free entries in place. The i-- keeps the index on the element that slid
		/// into the removed slot. Returns whether any busy object is left, and Update stops taking
		/// messages while it is.
		/// </summary>
		public bool AnyQueriedObjects()
        {
            for (var i = 0; i < _queryObjects.Count; i++)
            {
                var queryObject = _queryObjects[i];
                if (queryObject == null || queryObject.IsFree())
                {
                    _queryObjects.RemoveAt(i);
                    i--;
                }
            }
            
            return _queryObjects.Count > 0;
        }

        

        /// <summary>
        /// Animates each card in the list leaving a deck and flying off the board, one after
        /// another. Each card is spawned at a deck, tweened to a parking spot beside a hand,
        /// tipped, dropped 500 units, scaled to zero and destroyed, with a discard effect played on
        /// it. A null or empty list returns at once.
        /// </summary>
        public void BurnCards(CardsList cards, int playerIndex)
        {
            if (cards == null || cards.List.Count == 0)
                return;

            // True when playerIndex is not the local seat. The cards then start at
            // OpponentDeckGameObject, park beside BoardGameObject.EnemyHand, carry the opponent's
            // seat and shirt, fall by -500 and size the parking spot from the enemy hand count.
            // Otherwise the player's deck, hand and seat are used and the fall is +500.
            bool isPlayerCards = playerIndex != _playerIndex;

            float offset = 0f;

            var boardObj       = BoardGameObject.gameObject;
            var burnParkingObj = isPlayerCards ? BoardGameObject.EnemyHand : BoardGameObject.PlayerHand;

            float toGraveTime    = 0.4f;
            float afterFlyWait   = 0.2f;
            float dieTime        = 1.2f;

            float toParkingTime  = toGraveTime + afterFlyWait + 0.25f;
            float itemActualTime = toGraveTime + afterFlyWait + dieTime;

            // The parking spot is computed as if the card were one more card at the end of that
            // hand. With 4 cards held, playerCardsNum is 5, a is 0 and dx is 140, so the spot sits
            // 5/2 * 140 = 350 units right of the hand anchor.
            float playerCardsNum = (isPlayerCards ? _enemyCardsList.Count : _playerCardsList.Count) + 1;

            float a = (playerCardsNum - 5f)/10f;
            // dx stays at 140 for five or fewer cards and shrinks beyond that. With 9 cards a =
            // 0.4, its square root is 0.632, and dx = 140 - 47.4 = 92.6. With 3 cards a is
            // negative, so the raw 173.5 is clamped back to 140.
            float dx = 140.0f - Mathf.Sign(a) * Mathf.Pow(Mathf.Abs(a), 0.5f) * 75.0f;
            dx = (dx > 140.0f) ? 140.0f : dx;
            // Vertical drop grows with hand size. For playerCardsNum 5 it is -10 - 2^1.2 * 10,
            // about -33, and the sign flips for the opponent side.
            float dy1 = -10.0f - Mathf.Pow(Mathf.Abs((playerCardsNum - 1.0f) / 2.0f), 1.2f) * 10.0f;

            // The parking point is placed 150 units below the board's z.
            Vector3 parkingPos = new Vector3(burnParkingObj.transform.position.x + (playerCardsNum / 2f) * dx, burnParkingObj.transform.position.y + (!isPlayerCards ? dy1 : -dy1), boardObj.transform.position.z - 150);

            float oldZ = 0f;
            // The tilt is 1.5 degrees per card counted, positive for the opponent side and
            // negative for the player side. With playerCardsNum 5 it is 7.5 or -7.5.
            float angle = (isPlayerCards ? (playerCardsNum / 2f) * 3f : -(playerCardsNum / 2f) * 3f);
            // Turns the tilt into the shortest signed rotation in (-180, 180]. For example, -7.5
            // becomes 352.5 after the modulo steps and then -7.5 again after subtracting 360.
            float dZ = ((angle - oldZ) % 360 + 360) % 360;
            if (dZ > 180) dZ -= 360;

            for (var i = 0; i < cards.List.Count; i++)
            {
                // Each card is a new CardPrefab instance created at the deck position, 150 below
                // the board in z, at 0.9 scale. Highlights and faction or active effects are
                // blocked because the card is only shown, not played.
                var card = Instantiate(Resources.Load("CardsAndUnits/CardPrefab")) as GameObject;
                card.name = "BurnCard";
                card.transform.parent = boardObj.transform;
                if (isPlayerCards)
                    card.transform.position = new Vector3(OpponentDeckGameObject.transform.position.x, OpponentDeckGameObject.transform.position.y, boardObj.transform.position.z - 150);
                else
                    card.transform.position = new Vector3(DeckGameObject.transform.position.x, DeckGameObject.transform.position.y, boardObj.transform.position.z - 150);

                card.transform.parent     = boardObj.transform;
                card.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

                GameCompositeCard gameCard = card.GetComponent<GameCompositeCard>();

                gameCard.Card.DisableHighlight();
                gameCard.Card.ActiveEffectBlocker  = true;
                gameCard.Card.FactionEffectBlocker = true;
                gameCard.Card.index                = i;

                // The seat and card back follow the side chosen above, and the back comes from the
                // model's Shirts array for that seat.
                gameCard.Card.PlayerIndex = isPlayerCards ? 1 - PlayerIndex : PlayerIndex;

                gameCard.Card.SetCardShirtSprite(_boardState.Shirts[isPlayerCards ? 1 - PlayerIndex : PlayerIndex]);
                
                // cardID starts as FakeUid's value and is replaced by the id that UpdateGameCard
                // assigns, so every tween and the effect lookup use the real card id.
                string cardID = SimpleSingleton<FakeUid>.Instance.Uid;

                gameCard.UpdateGameCard(cards.List[i]);
                cardID = gameCard.Id;  

                // card go to parking
                NoSingleton<AnimationContainer>.Instance.PlayAnimation(cardID, "position",
                    HOTween.To(card.transform, toGraveTime, "position", parkingPos, false, EaseType.EaseInOutQuad, offset));
                // Rotation is relative by dZ over the same 0.4 s as the flight to the parking
                // spot.
                NoSingleton<AnimationContainer>.Instance.PlayAnimation(cardID, "eulerAngles",
                    HOTween.To(card.transform, toGraveTime, "eulerAngles", new Vector3(0.0f, 0.0f, dZ), true, EaseType.EaseInOutQuad, offset));

                // card from parking to grave
                NoSingleton<AnimationContainer>.Instance.PlayAnimation(cardID, "position",
                    HOTween.To(card.transform, dieTime, "localPosition", new Vector3(0, isPlayerCards ? -500 : 500, 0), true, EaseType.EaseInOutSine, offset + toGraveTime));
                // The fall starts at 0.4 s, right when parking ends. The counter-rotation by -dZ
                // starts at 0.6 s and takes 0.6 s, half of dieTime, so the card is level again
                // mid-fall.
                NoSingleton<AnimationContainer>.Instance.PlayAnimation(cardID, "eulerAngles",
                    HOTween.To(card.transform, dieTime / 2f, "eulerAngles", new Vector3(0.0f, 0.0f, -dZ), true, EaseType.EaseInOutSine, offset + toGraveTime + afterFlyWait));

                // A zero-length scale tween at offset + 1.8 s hides the card face at the moment
                // the 1.2 s fall ends.
                NoSingleton<AnimationContainer>.Instance.PlayAnimation(cardID, "localScale",
                    HOTween.To(gameCard.Card.gameObject.transform, 0.0f, "localScale", Vector3.zero, false, EaseType.Linear, offset + itemActualTime));

                // The discard effect is delayed to offset + 0.85 s, which is 0.4 + 0.2 + 0.25. Its
                // skeleton info looks the card id up as both target and initiator.
                var ef = PlayEffect(card, "fxa_Hand_Discard", GetEffectSkeletonInfo(cardID, cardID), offset + toParkingTime);

                // Without an effect, resLife is 0 and the card's own end time decides when it is
                // destroyed.
                float resLife = ef != null ? ef.Delay + ef.DestroyTime : 0;

                // The object lives until whichever ends later: the effect's delay plus destroy
                // time, or the end of the card animation at offset + 1.8 s.
                Destroy(card, Mathf.Max(resLife, offset + toGraveTime + afterFlyWait + dieTime));

                // Cards run in sequence, each starting 1.8 s after the previous one. With three
                // cards the third begins its flight at 3.6 s.
                offset += toGraveTime + afterFlyWait + dieTime; 
            }
        }

        /// <summary>
        /// Clears both kinds of tutorial markers, the arrows from ShowTutorialAnimation and the
        /// tracked tutorial emotes.
        /// </summary>
        public void ClearTutorialStep()
        {
            ClearTutorialAnimation();
            ClearTutorialEmotes();
        }
        /// <summary>
        /// Calls the private DestroyImmediate for each emote object still alive. Destroyed Unity
        /// objects compare equal to null, so they are skipped. The list is then emptied.
        /// </summary>
        public void ClearTutorialEmotes()
        {
            foreach(var emote in _emotes)
            {
                if(emote != null)
                {
                    DestroyImmediate(emote.gameObject);
                }
            }
            _emotes.Clear();
        }
        /// <summary>
        /// Creates one arrow per resolved target, 50 units in front of it in z at 0.7 scale, and
        /// keeps each in _animations for ClearTutorialAnimation. GetGameObjectsByTargetID turns an
        /// empty list into the end turn button, so a step without targets points at that button.
        /// </summary>
        public void ShowTutorialAnimation(List<string> targetsList, string animId)
        {
            var targets = GetGameObjectsByTargetID(targetsList);
            foreach (var target in targets)
            {
                var arrow = GameObject.Instantiate(UnitySingleton<TutorialArrowContainer>.Instance.ArrowByKey(animId));
                if (arrow != null)
                {
                    arrow.SetActive(true);
                    arrow.transform.position = target.transform.position + new Vector3(0, 0, -50);
                    arrow.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                    _animations.Add(arrow);
                }
            }
        }
        /// <summary>
        /// Entries already destroyed elsewhere compare equal to null and are skipped. The rest go
        /// through the private DestroyImmediate, which logs if the draggable preview is passed in.
        /// </summary>
        public void ClearTutorialAnimation()
        {
            foreach(var animation in _animations)
            {
                if(animation != null)
                {
                    DestroyImmediate(animation);
                }
            }
            _animations.Clear();
        }



        /// <summary>
        /// Undoes Init. It disposes the input manager, closes the game connection once through
        /// CloseConnection, drops socket subscriptions, removes the three mouse listeners Init
        /// added, and resets the tutorial popup if one exists. It relies on Init having run,
        /// because _gameInputManager and _userActionsBinder are assigned only there.
        /// </summary>
        void OnDestroy()
        {
            _gameInputManager.Dispose();
            CloseConnection();
            if (ConnectionHandler != null)
            {
                ConnectionHandler.Unsubscribe();
            }
            _userActionsBinder.RemoveMouseListener(MouseButtonTypes.Left, ActionTypes.Down, OnMouseButtonDown);
            _userActionsBinder.RemoveMouseListener(MouseButtonTypes.Left, ActionTypes.Up, OnMouseButtonUp);
            _userActionsBinder.RemoveMouseListener(MouseButtonTypes.Left, ActionTypes.Hold, OnMouseButtonHold);
            if (UnitySingleton<TutorialPopup>.HasInstance())
            {
                UnitySingleton<TutorialPopup>.Instance.SetDefaultsAlt();
            }
        }

        /// <summary>
        /// Only when the platform constant PreloadGameEffects is set. It loads the damage popup
        /// prefab, requests each listed effect once from EffectContainer with an empty skeleton,
        /// and loads the PrizesPopup popup. Versions.IsSmallScreen decides which energy damage
        /// effect is in the list.
        /// </summary>
        private void PreloadGameEffects()
        {
            if (!PlatformsConsts.PreloadGameEffects)
                return;

            Resources.Load("Enemy_point_mobile");
            var preloadEffects = new[]
            {
                Versions.IsSmallScreen ? "energy_damage_smallscreen" : "energy_damage_bigscreen",
                "EVD_1", "EVD_2", "EVD_3",
                "minion_soak",
                "SCR",
                "UNIT_DEATH_2",
                "UNIT_DEATH_3",
                "Cypher",
                "NULL",
                "TRIG",
                "CLK",
                "Cast_damage",
                "FX__Global",
                "FXA_UNIT_ATTACKED_2",
                "FXA_UNIT_ATTACKED_3",
                "PERM_DPLY1",
                "PERM_DPLY2",
                "fxa_Card_Draw",
                "FRP",
                "fxa_Minion_Firepower",
            };

            foreach (var eff in preloadEffects)
            {
                EffectContainer.Instance.GetEffect(eff, false, new EffectSkeletonInfo());
            }


            ResourceManager.Instance.Load("popups", "PrizesPopup");
        }

        /// <summary>
        /// Must run before Update, input or OnDestroy. It stores the binder and stack element, adds
        /// the two IGameManagerUnit controllers, and builds three hidden preview objects: the card
        /// and module previews given to GamePreviewManager, and the cached draggable preview. It
        /// then creates the GameInputManager, chooses and connects the socket controller, and
        /// registers the button overrides and mouse listeners. On a real match the per-seat lists
        /// are ordered later by FoundOpponent, once the seat is known; the simulator orders them
        /// here with the current PlayerIndex.
        /// </summary>
        public void Init(IUserActionsBinder userActionsBinder, IStackableUiElement relatedUiElement)
        {
            _userActionsBinder = userActionsBinder;
            _stackableUiElement = relatedUiElement;
            UnitySingleton<TutorialPopup>.Instance.SetDefaultsAlt();
            // A new GameArrowController is always added. An existing CardActivationController on
            // the object is reused and initialised, and a new one is added only when none is
            // present.
            GameArrowController = gameObject.AddComponent<GameArrowController>().Init(this) as GameArrowController;
            _gameManagerUnits.Add(GameArrowController);
            CardActivationController cac = gameObject.GetComponent<CardActivationController>();
            if (cac != null)
            {
                CardActivationController = cac.Init(this) as CardActivationController;
            }
            else
            {
                CardActivationController = gameObject.AddComponent<CardActivationController>().Init(this) as CardActivationController;
            }
            
            _gameManagerUnits.Add(CardActivationController);
            // Cancel is offered only when the config does not block ending the search, the player
            // was not invited to a duel and no tutorial is active.
            CancelGameButton.gameObject.SetActive(!SimpleSingleton<GameConfig>.Instance.BlockEndSearch &&
                                                  !MainMenuManager.Instance.IsInvitedForDuel &&
                                                  !SimpleSingleton<TutorialsController>.Instance.IsTutorialActive());

            if (MainMenuManager.Instance.IsInvitedForDuel)
                CancelGameButton.gameObject.SetActive(false);

            EndTurnController = new MobileEndTurnButtonPositionController();
            
            // The hover preview card is parented with worldPositionStays false, so it takes the
            // parent's local frame. It is converted to a preview and hidden until
            // GamePreviewManager shows it.
            GameCardPreview visualCard = ((GameObject)Instantiate(Resources.Load("CardsAndUnits/CardPrefab"))).GetComponent<GameCardPreview>();
            visualCard.transform.SetParent(BoardGameObject.CardPreviewParent.transform, false);
            visualCard.ConvertToPreview();
            visualCard.gameObject.SetActive(false);

            // The module preview is built the same way, with its BoxCollider disabled so raycasts
            // do not hit it.
            ModuleInfo moduleInfo = ((GameObject)Instantiate(Resources.Load("ModulesPrefab"))).GetComponent<ModuleInfo>();
            moduleInfo.transform.SetParent(BoardGameObject.CardPreviewParent.transform, false);
            moduleInfo.ConvertToPreview();
            moduleInfo.gameObject.GetComponent<BoxCollider>().enabled = false;
            moduleInfo.gameObject.SetActive(false);

            // GamePreviewManager must receive its preview objects before GameInputManager is
            // constructed with it.
            _gamePreviewManager.Init(visualCard, moduleInfo);
            _gameInputManager = new GameInputManager(
                userActionsBinder,
                _gamePreviewManager,
                BoardGameObject.SmallScreenHandAnimator,
                relatedUiElement
            );
            // StartDragging reuses this single object for every drag. The private DestroyImmediate
            // logs an error if anything tries to destroy it.
            _cachedDraggablePreview = ((GameObject)Instantiate(Resources.Load("CardsAndUnits/CardPrefab"))).GetComponent<GameCardPreview>();
            _cachedDraggablePreview.ConvertToPreview();
            _cachedDraggablePreview.gameObject.SetActive(false);

            // Cached for StartHandGameObject, which AnythingBlocksInput, InstantMouseDown and the
            // overlay builders read.
            _startHandGameObject = BoardGameObject.StartHand.gameObject;

            BoardGameObject.ReplayGameObject.SetActive(false);

            // Real match path. IsSimulator must already be false here; the block then resets
            // per-match state before subscribing and connecting.
            if (!IsSimulator)
            {
                // Replaces any earlier object stored under the result key before this match
                // connects.
                SimpleSingleton<GlobalManager>.Instance.Requests["result"] = new Result();
                // A selected replay wins: it is played through FakeGameController and marks the
                // game as a replay. Without one, the prepared room decides between the spectator
                // controller and the live socket controller.
                if (ReplayController.Instance.SelectedReplay == null)
                {
                    var prepareRoom = 
                        (PrepareRoom)SimpleSingleton<GlobalManager>.Instance.Requests["out.preparelobbyroom"];
                    if (prepareRoom.IsSpectator)
                    {
                        IsSpectator = true;
                    }
                    if (prepareRoom.IsSpectator)
                    {
                        _connectionHandler = new SpectateSocketController();
                    }
                    else
                    {
                        _connectionHandler = new GameSocketsController();
                    }
                }
                else
                {
                    _connectionHandler = new FakeGameController(ReplayController.Instance.SelectedReplay);
                    IsReplayGame = true;
                }
                // Both emote panels follow the chosen controller's InteractionEnabled answer.
                EnemyEmoteController.InteractionEnabled = _connectionHandler.InteractionEnabled();
                PlayerEmoteController.InteractionEnabled = _connectionHandler.InteractionEnabled();
                BoardGameObject.SelectHandButton.gameObject.SetActive(false);

                // IsConnected lets Update tick units, the timer and socket polling.
                // CloseConnection clears it.
                IsConnected = true;

                _timer = 0f;
                IsSimulator = false;
                IsSelection = true;
                _ignoreEnergyEffects = false;
                _isStarted = false;
                _isStartCardsChanged = false;
                _StartTimer = false;
                _startHandIndexList.Clear();
                UnitsList.Clear();
                _cardsList.Clear();
                EnemyCardsList.Clear();
                _playerCardsList.Clear();
                _enemyUnitsList.Clear();
                _playerUnitsList.Clear();
                HeroesList.Clear();
                _selectedUnit = null;
                _turnTime = 60;
                // Passing null also clears the yellow target highlight through
                // AddTargetModeHighlight.
                SetTargetList(null, true);
                EnergizeGameCard = null;
                ConnectionHandler.Subscribe();
                ConnectionHandler.ConnectGame();

                // A lobby duel that is not spectated shows a waiting popup. IsDuelMatch is cleared
                // so the popup appears only once.
                if (MainMenuManager.Instance.IsLobby && !IsSpectator && MainMenuManager.Instance.IsDuelMatch)
                {
                    LoadingPopup2 popup = SimpleSingleton<PopupController>.Instance.ShowLoadingPopup2().GetComponent<LoadingPopup2>();
                    popup.CancelButtonText.text = SimpleSingleton<Strings>.Instance.GetString("cancel");
                    popup.MessageText.text = SimpleSingleton<Strings>.Instance.GetString("please_wait_for_opponent");
                    popup.TitleText.text = SimpleSingleton<Strings>.Instance.GetString("duel_invite_title");
                    popup.MessageText.rectTransform.anchoredPosition = new Vector2(0f, 69f);
                    MainMenuManager.Instance.IsDuelMatch = false;
                    // Closing the popup abandons the search and then loads HomeScene on small
                    // screens or ModeSelectionScene otherwise.
                    popup.CloseClick = () =>
                    {
                        EndSearch();
                        if (Versions.IsSmallScreen)
                        {
                            ResourceManager.Instance.LoadScene("HomeScene");
                        }
                        else
                        {
                            ResourceManager.Instance.LoadScene("ModeSelectionScene");
                        }
                    };
                    // The popup's condition reads the stored start hand's IsChangeable each time
                    // it is evaluated.
                    popup.ConditionAction = () =>
                    {
                        var starthand = (StartHand)SimpleSingleton<GlobalManager>.Instance.Requests["starthand"];
                        return starthand.IsChangeable;
                    };

                }
            }
            else
            {
                // Simulator path. The lists are ordered with the current PlayerIndex and a
                // TestGameSceneSocketController is subscribed, with no connect call.
                InitLists();
                InitSimulator();
            }

            EndTurnController.Init(EndTurnButtonSlider);

            // The end turn button runs NextTurn, which checks CanChangeTurn itself before doing
            // anything.
            userActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(EndTurnButton),
                NextTurn
            );

            // Cancel ends the search and then loads ModeSelectionScene.
            userActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(CancelGameButton),
                delegate
                {
                    EndSearch();
                    ResourceManager.Instance.LoadScene("ModeSelectionScene");
                }
            );

            // Select hand submits the current start hand choice through the socket controller.
            userActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(SelectHandButton),
                delegate
                {
                    ConnectionHandler.SelectStartHand();
                }
            );

            // Press, release and hold of the left button drive the end turn slide and the Blur
            // surface effect. OnDestroy removes these three listeners.
            userActionsBinder.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Down, OnMouseButtonDown);
            userActionsBinder.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Up, OnMouseButtonUp);
            userActionsBinder.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Hold, OnMouseButtonHold);

            PreloadGameEffects();
            InitSelectHandButton();

            // On large screens the history element and its children are moved onto PreviewCamera's
            // layer.
            if (HistoryVisualizer.Instance.HistoryElement != null && !Versions.IsSmallScreen)
                HistoryVisualizer.Instance.HistoryElement.gameObject.SetLayerRecursively(PreviewCamera.layer);
        }

        /// <summary>
        /// Switches start hand selection to fixed mode. From then on UpdateSelectHandButton enables
        /// the select button only when the toggled indices equal validChoice as sets.
        /// </summary>
        public void SetFixedStartHand(List<int> validChoice)
        {
            _fixedHand = true;
            _validChoice = validChoice;
        }

        /// <summary>
        /// Handles a left press. After the game has finished, any press opens the prizes popup.
        /// During the enemy turn the end turn button is ignored. Otherwise, unless a tutorial with
        /// GameConfig.EndTurn is running, a hit on a NextTurnButton in the player's own turn either
        /// explains why the turn cannot end or records the press to start the slide.
        /// </summary>
        void OnMouseButtonDown(Vector2 mousePos)
        {
            if (_gameFinished)
                ShowPrizesPopup();

            if (!EndTurnController.EnemyTurn)
            {
                if (!IsTutorialGame || (IsTutorialGame && !SimpleSingleton<GameConfig>.Instance.EndTurn))
                {
                    // Rays come from the camera of tk2d layer 0, reach 2000 units and use layer
                    // mask 1, so only colliders on Unity's first layer are hit.
                    Ray ray = tk2dCamera.CameraForLayer(0).GetComponent<Camera>().ScreenPointToRay(mousePos);
                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit, 2000, 1))
                    {
                        var nextTurnButton = hit.collider.gameObject.GetComponentInChildren<NextTurnButton>();

                        if (nextTurnButton != null &&
                            EndTurnController.CanChangePlayer &&
                            CurrentPlayerIndex == PlayerIndex)
                        {
                            // Hints are chosen in this order: pending actions in the stored
                            // variants, then a hand card with an active effect, then active hero
                            // modules. When none apply, no hint is shown.
                            if (!CanChangeTurn)
                            {
                                if (((Variants)SimpleSingleton<GlobalManager>.Instance.Requests["variants"]).Actions.Count > 0)
                                {
                                    ShowTutorialEmote("union", "tutorial_tooltips_2");
                                }
                                else if (HasActiveCards())
                                {
                                    ShowTutorialEmote("union", "tutorial_tooltips_1");
                                }
                                else if (HeroesList[PlayerIndex].HasActiveModules())
                                {
                                    ShowTutorialEmote("union", "tutorial_tooltips_3");
                                }
                            }
                            else
                            {
                                // Only a press that may end the turn starts a slide.
                                // OnMouseButtonUp and OnMouseButtonHold act only while this
                                // position is non-zero.
                                _initialDownMousePosition = mousePos;
                            }
                        }
                    }

                }
            }


            // A second ray, independent of the turn, looks for the object named Blur. It starts
            // the surface effect at the pressed point, mapped into a frame 1536 units high. On a
            // 1920x1080 screen the centre maps to (0, 0) and the top right corner to about (1365,
            // 768). The mapping reads Input.mousePosition, not the mousePos parameter.
            Ray ray1 = tk2dCamera.CameraForLayer(0).GetComponent<Camera>().ScreenPointToRay(mousePos);
            RaycastHit hit1;

            if (Physics.Raycast(ray1, out hit1, 2000, 1))
            {
                ScLogger.I(hit1.collider.gameObject.name, ScLogger.ModuleType.Unknown);
                if (hit1.collider.gameObject != null && hit1.collider.gameObject.name == "Blur")
                {

                    float sizeX = 1536f * Screen.width / Screen.height;
                    float sizeY = 1536f;
                    float xg = Input.mousePosition.x / Screen.width;
                    float yg = Input.mousePosition.y / Screen.height;

                    Vector3 pos = new Vector3((xg - 0.5f) * sizeX, (yg - 0.5f) * sizeY, 0);

                    BoardGameObject.SurfaceField.SurfaceEffectActivate(pos);
                }
            }
        }

        /// <summary>
        /// Completes or aborts the slide started on press. The end turn controller judges the drag
        /// from the start and end points, and the marker is reset to zero either way.
        /// </summary>
        void OnMouseButtonUp(Vector2 mousePos)
        {
            if (_initialDownMousePosition != Vector2.zero)
            {

                if (EndTurnController.CanChangeTurn(mousePos, _initialDownMousePosition))
                {
                    NextTurn();
                }
                else
                {
                    EndTurnController.CancelChangingTurn();
                }

                _initialDownMousePosition = Vector2.zero;

            }
            
        }

        /// <summary>
        /// During a slide, dragging onto a collider without a NextTurnButton cancels the slide and
        /// clears the marker. Hitting the button, or nothing at all, moves the slider to follow the
        /// pointer.
        /// </summary>
        void OnMouseButtonHold(Vector2 mousePos)
        {
            if (_initialDownMousePosition != Vector2.zero)
            {
                Ray ray = tk2dCamera.CameraForLayer(0).GetComponent<Camera>().ScreenPointToRay(mousePos);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit, 2000, 1))
                {
                    var nextTurnButton = hit.collider.gameObject.GetComponentInChildren<NextTurnButton>();

                    if (nextTurnButton == null)
                    {
                        EndTurnController.CancelChangingTurn();
                        _initialDownMousePosition = Vector2.zero;
                        return;
                    }
                }

                EndTurnController.ChangePosition(mousePos, _initialDownMousePosition);
            }
        }

        public void DisableDraggablePreview()
        {
            DraggablePreview.gameObject.SetActive(false);
        }

        public void EnableDraggablePreview()
        {
            DraggablePreview.gameObject.SetActive(true);
        }

        /// <summary>
        /// Ends the local turn if CanChangeTurn allows it. In a real match it then plays the switch
        /// animation at once through UpdateIndexAndTime with the stored turn's MaxTime, and sets
        /// PlayerIndex to 0 in every BeginTurnResponse still queued. The simulator returns right
        /// after the request.
        /// </summary>
        public void NextTurn()
        {
            if (!CanChangeTurn)
                return;

            ConnectionHandler.NextTurn();

            if (IsSimulator)
                return;

            UpdateIndexAndTime(
                SimpleSingleton<GlobalManager>.Instance.GetRequest<BeginTurnResponse>().MaxTime, null,
                    true);

            UpdateCurrentPlayerIndexInExistMessages(0);
        }

        /// <summary>
        /// Changes queued BeginTurnResponse objects in place and leaves other message types
        /// untouched. OnNextStep and InvertStep pass the seat they received, and NextTurn passes 0.
        /// </summary>
        public void UpdateCurrentPlayerIndexInExistMessages(int index)
        {
            foreach (var r in Messages)
            {
                if (r is BeginTurnResponse)
                    ((BeginTurnResponse)r).PlayerIndex = index;
            }
        }

        /// <summary>
        /// Takes the first Button under the select hand object, inactive ones included, and makes
        /// it interactable. While tutorial games are unfinished it is disabled for a search marked
        /// as a tutorial.
        /// </summary>
        private void InitSelectHandButton()
        {
            var requestSearchGame = (SearchGameResponse)SimpleSingleton<GlobalManager>.Instance.Requests["out.searchgame"];

            var buttons = BoardGameObject.SelectHandButton.transform.GetComponentsInChildren<Button>(true);
            if (buttons != null && buttons.Length > 0)
            {
                buttons[0].interactable = true;
                if (MainMenuManager.HasInstance() && !MainMenuManager.Instance.TutorialGamesFinished)
                    buttons[0].interactable = !requestSearchGame.IsTutorial;
            }
        }

        /// <summary>
        /// Runs every frame from Update, but only in fixed hand mode. list holds chosen indices not
        /// in _validChoice, list2 holds valid indices not chosen, and the button is interactable
        /// only when both are empty. With valid {0, 2}, choosing 2 and then 0 enables it; choosing
        /// only 0 leaves list2 = {2} and keeps it disabled.
        /// </summary>
        private void UpdateSelectHandButton()
        {
            if (!_fixedHand)
                return;
            var list = (from i in StartHandIndexList where !_validChoice.Contains(i) select i).ToList();
            var list2 = (from i in _validChoice where !StartHandIndexList.Contains(i) select i).ToList();
            var buttons = BoardGameObject.SelectHandButton.transform.GetComponentsInChildren<Button>(true);
            if (buttons != null && buttons.Length > 0)
            {
                buttons[0].interactable = (list.Count == 0 && list2.Count == 0);
            }
        }

        /// <summary>
        /// Stores the room, mode, first-login flag and collection id used later by StartGameEvent,
        /// GetCollection and LeaveGameScene, then asks the socket controller to start the game.
        /// </summary>
        public void StartGame(string roomId, string gameMode, bool firstLogin, string collectionId)
        {
            RoomId = roomId;
            GameMode = gameMode;
            _firstLogin = firstLogin;
            _collectionId = collectionId;

            ConnectionHandler.StartGame();
        }

        /// <summary>
        /// Full means exactly seven unit objects on the local side.
        /// </summary>
        public bool IsPlayerBoardFull()
        {
            if (UnitsList[PlayerIndex].Count == 7)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Makes DestroyPlayer run only once per GameManager instance.
        /// </summary>
        bool _destroyed = false;

        /// <summary>
        /// Plays the end-of-game visuals. It plays the defeat track when the local side lost and a
        /// surface pulse under every unit on both sides. On the losing hero it clears and commits
        /// all effects, disables further effects, starts FX__Global and enables the Animator on the
        /// panel's parent if there is one. Later calls return at the guard.
        /// </summary>
        public void DestroyPlayer(bool currentPlayer)
        {
            if (_destroyed) return;
            _destroyed = true;

            if (currentPlayer)
            {
                MusicController.Instance.PlayNow(false, false, "defeat");
            }

            foreach (List<GameCompositeCard> list in _unitsList)
            {
                foreach (GameCompositeCard card in list)
                {
                    BoardGameObject.SurfaceField.SurfaceEffectActivate(card.transform.position);
                }
            }

            // currentPlayer true means the local seat lost. GameFinished passes false for a win,
            // so the opponent's hero gets the visuals.
            int hero = currentPlayer ? PlayerIndex : 1 - PlayerIndex;
            _heroesList[hero].Hero.EffectsEnabled = false;
            _heroesList[hero].Hero.Effects.ClearEffects();
            _heroesList[hero].Hero.Effects.CommitEffects(true);
            _heroesList[hero].Hero.Effects.ActivatePermanentUnitEffect("FX__Global", new EffectSkeletonInfo(), 0f, false);
            Animator heroesAnimator = _heroesList[hero].transform.parent.GetComponent<Animator>();
            if (heroesAnimator != null)
            {
                heroesAnimator.enabled = true;
            }
		}

        /// <summary>
        /// Sets up a test run without a server match. IsSelection is off, so no start hand step is
        /// expected, and _invalidateBoardState makes the first UpdateBoard build units from the
        /// model.
        /// </summary>
        private void InitSimulator()
        {
            _connectionHandler = new TestGameSceneSocketController();
            _invalidateBoardState = true;
            IsSelection = false;
            IsConnected = true;
            ConnectionHandler.Subscribe();
        }

        /// <summary>
        /// Builds a response from JSON and runs it at once instead of queueing it. The type field
        /// picks the prototype from GlobalManager.Requests, Init fills it and Perfom runs it. If
        /// the type field is missing, type becomes null.
        /// </summary>
        private void RequestTest(JSONObject json)
        {
            string type = null;
            json.GetField(ref type, "type", delegate (string s) { type = null; });
            IResponse response = SimpleSingleton<GlobalManager>.Instance.Requests[type].Init(json);
            response.Perfom();
        }

        /// <summary>
        /// Runs on each connected frame. It keeps the server pinged, submits the start hand
        /// automatically near the deadline, and redraws the turn timer from the stored steptime
        /// response.
        /// </summary>
        private void UpdateTimer()
        {
            _timer += Time.deltaTime;
            // Pings after more than 60 s of accumulated frame time; the simulator never pings.
            if (_timer > 60 && !IsSimulator)
            {
                ConnectionHandler.Ping();
                _timer = 0f;
            }

            var starthand = (StartHand)SimpleSingleton<GlobalManager>.Instance.Requests["starthand"];
            var timeRequest = (BeginTurnResponse)SimpleSingleton<GlobalManager>.Instance.Requests["steptime"];

            // Automatic submit happens once per match: at stage 3, for an interactive controller,
            // with the timer running, a changeable hand, less than 2 s left, a finite timer and no
            // earlier automatic submit.
            if (_boardState != null && _boardState.Stage == 3 && ConnectionHandler.InteractionEnabled() && 
                StartTimer && starthand.IsChangeable && TurnTime < 2f && !_autoSelectHand && !timeRequest.IsInfinite)
            {
                _autoSelectHand = true;
                ConnectionHandler.SelectStartHand();
            }

            if (StartTimer && BoardGameObject != null)
            {
                // Finite turns take RealTime from the response. Infinite ones keep the last
                // TurnTime that was set. A negative value is shown as zero.
                if (!timeRequest.IsInfinite)
                {
                    TurnTime = timeRequest.RealTime;
                }
                if (TurnTime < 0f)
                {
                    TurnTime = 0f;
                }
                // The fill is the fraction of the turn left: 15 s out of a 60 s turn gives 0.25.
                BoardGameObject.Timer.fillAmount = TurnTime / timeRequest.MaxTime;

                if (BoardGameObject.TimerGameObject.activeSelf)
                {
                    // Shows whole seconds, zero padded to two digits: 7.9 s shows as 00:07 and
                    // 42.3 s as 00:42.
                    var seconds = ((int)TurnTime >= 10) ? (string.Empty + (int)TurnTime) : ("0" + (int)TurnTime);

                    BoardGameObject.TimerText.text = "00:" + seconds;
                }
            }
        }

        /// <summary>
        /// Input is blocked while the start hand or choice overlay is active, while the history
        /// element has a parent, or while the related UI element is not on top of the UI stack.
        /// </summary>
        public bool AnythingBlocksInput()
        {
            bool startHand = StartHandGameObject.activeSelf;
            bool history = HistoryVisualizer.Instance.HistoryElement.Parent != null;

            return startHand || history || !StackableUiElement.IsOnTop;
        }

        public bool ChoicesOnScene
        {
            get
            {
                return EnemyEmoteController.ChoicesActive || PlayerEmoteController.ChoicesActive;
            }
        }

        /// <summary>
        /// Every DestroyImmediate call in this class goes through here. Destroying the draggable
        /// preview is logged as an error but still carried out.
        /// </summary>
        private void DestroyImmediate(GameObject go)
        {
            if (go == DraggablePreview.gameObject)
            {
                Debug.LogError("ERRO!");
            }
            UnityEngine.Object.DestroyImmediate(go);
        }

        /// <summary>
        /// Moves the dragged preview under the local hero's field at its origin and scale 1. It
        /// then reports the card id through the connection's tactic target event. StartDragging
        /// sets half scale afterwards.
        /// </summary>
        private void SelectCard(GameCompositeCard card)
        {
            GameObject field = HeroesList[PlayerIndex].Field;
            SelectedCard = card;
            SelectedCard.transform.parent = field.transform;
            SelectedCard.transform.localPosition = new Vector3(0, 0, 0);
            SelectedCard.transform.localScale = new Vector3(1f, 1f, 1f);
            ConnectionHandler.SentEnemyTacticTargetEvent(card.Id, null);
        }

        public void OnUnselectEvent()
        {
            if (UnselectEvent != null)
            {
                UnselectEvent();
            }
        }

        /// <summary>
        /// Listeners of the card-specific or unit-specific event run before the shared
        /// UnselectEvent.
        /// </summary>
        public void OnUnselectCardEvent()
        {
            if (UnselectCardEvent != null)
            {
                UnselectCardEvent();
            }
            OnUnselectEvent();
        }

        public void OnUnselectUnitEvent()
        {
            if (UnselectUnitEvent != null)
            {
                UnselectUnitEvent();
            }
            OnUnselectEvent();
        }

        private void UnselectCard(GameCompositeCard card)
        {

        }

        /// <summary>
        /// Ends a card drag and runs even when nothing is selected. The preview releases its parent
        /// card and hides, the hand is laid out again, an empty tactic target is reported, the
        /// battlecry target list and highlight are dropped, listeners are notified and the
        /// insertion slot is forgotten.
        /// </summary>
        public void UnselectCard()
        {
            if (SelectedCard != null)
            {
                SelectedCard.GetComponent<GameCardPreview>().ReleaseParentCard();
                SelectedCard.gameObject.SetActive(false);
                SelectedCard = null;
            }
            ShowHand(false);
            ConnectionHandler.SentEnemyTacticTargetEvent(null, null);
            SetTargetList(null, true);
            OnUnselectCardEvent();
            _lastSelectedIndex = -1;
        }

        /// <summary>
        /// Acts only when a unit is selected. A unit whose attack is in flight keeps its busy
        /// state. SelectUnit(null) then clears the selection before the empty unit target is
        /// reported and the highlight dropped.
        /// </summary>
        public void UnselectUnit()
        {
            if (SelectedUnit != null)
            {
                if (!SelectedUnit.AttackInProgress)
                {
                    SelectedUnit.SetBusyState(BaseGameUnit.PositionState.Free);
                }
                SelectUnit(null, true);
                ConnectionHandler.SentEnemyUnitTargetEvent(null, null);
                SetTargetList(null, true);
                OnUnselectUnitEvent();
            }
        }

        /// <summary>
        /// Stores the unit; null clears the selection and stops. For a real unit it marks it ready
        /// to attack unless told not to, pulses the surface under it, and highlights each TargetTo
        /// of a stored variant whose TargetFrom is this unit.
        /// </summary>
        public void SelectUnit(BaseGameUnit unit, bool changeBusyState = true)
        {
            _selectedUnit = unit;
            if (unit == null)
                return;
            if (changeBusyState)
            {
                unit.SetBusyState(BaseGameUnit.PositionState.ReadyToAttack);
            }

            NoSingleton<Surface>.Instance.SurfaceEffectActivate(unit.transform.position);
            List<string> targets = new List<string>();

            Variants variants = (Variants)SimpleSingleton<GlobalManager>.Instance.Requests["variants"];

            foreach (AvailableAction action in variants.Actions)
            {
                if (action.TargetFrom == unit.Id)
                {
                    targets.Add(action.TargetTo);
                }
            }

            // In the simulator every unit of seat 1 and the seat 1 hero are added as targets,
            // whatever the variants say.
            if (IsSimulator)
            {
                foreach (GameCompositeCard u in _unitsList[1])
                {
                    targets.Add(u.Unit.Id);
                }
                targets.Add(_heroesList[1].Hero.Id);
            }

            // false means the targets are only highlighted; BattlecryTargetList keeps its value.
            SetTargetList(targets, false);
        }

        /// <summary>
        /// Turns the cached preview into the dragged card. It copies the hand card's data and
        /// index, links it to the composite card two transform levels above the visual card, hides
        /// glossary, lore and tutorial tooltip, and enables rotation. SelectCard then parents it to
        /// the hero field.
        /// </summary>
        public void StartDragging(GameCard visualCard)
        {
            UnitySingleton<AudioStorage>.Instance.PlayCardTake();
            GameObject draggablePreview = DraggablePreview.gameObject;
			DraggablePreview.gameObject.SetActive(true);
            draggablePreview.SetActive(true);
            draggablePreview.name = "CardPrefabClone";
            GameCompositeCard gameCompositeCard = draggablePreview.GetComponent<GameCompositeCard>();
            gameCompositeCard.UpdateGameCard(visualCard.Card);
            gameCompositeCard.Card.index = visualCard.index;
            GameCardPreview previewController = draggablePreview.GetComponent<GameCardPreview>();
            previewController.InitParentCard((visualCard).transform.parent.transform.parent.gameObject.GetComponent<GameCompositeCard>(), null, false);
            previewController.HideGlossary();
            previewController.HideLore();
            previewController.HideTutorialTooltip();
            previewController.RotationEnabled = true;
            SelectCard(gameCompositeCard);
            // Half scale must come after SelectCard, because SelectCard resets the scale to 1.
            draggablePreview.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        }

        /// <summary>
        /// Places the dragged preview under the pointer in board units. The screen fraction is
        /// mapped into a frame 1536 units high and then scaled by 0.81. The screen centre gives x =
        /// y = 0, and the right edge of a 16:9 screen gives about 0.5 * 2730.7 * 0.81 ≈ 1106.
        /// </summary>
        public void ContinueDragging(Vector2 mousePosition)
        {
            float sizeX, sizeY;
            float xg, yg;
            xg = mousePosition.x / Screen.width;
            yg = mousePosition.y / Screen.height;
            Vector3 v3 = tk2dCamera.CameraForLayer(0).GetComponent<Camera>().ScreenToWorldPoint(mousePosition);
            sizeX = 1536f * Screen.width / Screen.height;
            sizeY = 1536f;
            // Depth is copied from the input manager's selected unit, so a drag needs that
            // selection to be set.
            DraggablePreview.transform.position = new Vector3((xg - 0.5f) * sizeX * 0.81f, (yg - 0.5f) * sizeY * 0.81f, _gameInputManager.SelectedUnit.transform.position.z);
        }

        /// <summary>
        /// With setTargetList true, BattlecryTargetList is replaced, and while it is non-null
        /// CanChangeTurn refuses. The highlight is always updated, and null clears it.
        /// </summary>
        public void SetTargetList(List<string> targetList, bool setTargetList = true)
        {
            if (setTargetList)
            {
                this.BattlecryTargetList = targetList;
            }
            AddTargetModeHighlight(targetList);
        }

        public bool IsActionLocked
        {
            get { return _actionsLock; }
        }

        public GameObject StartHandGameObject
        {
            get { return _startHandGameObject; }
        }

        /// <summary>
        /// Cancels whatever the player is holding. A selected minion placed only locally
        /// (TemporaryDeploy set and not waiting for the server) is removed at the same index from
        /// UnitsList and the Board model and destroyed. Waiting or confirmed units stay. Afterwards
        /// selections, targets and any open choice overlay are cleared and units are laid out
        /// again.
        /// </summary>
        public void ReleaseSelectedCard()
        {
            for (int i = 0; i < UnitsList[PlayerIndex].Count; i++)
            {
                // The match is on the composite card that owns the selected unit, so heroes and
                // abilities never match here.
                if (SelectedUnit != null && UnitsList[PlayerIndex][i] == SelectedUnit.RelatedCompositeCard)
                {
                    var minion = SelectedUnit as GameUnit;
                    if (minion == null || !minion.TemporaryDeploy || minion.WaitingForServerResponse)
                        continue;
                    UnitsList[PlayerIndex].RemoveAt(i);
                    _boardState.UnitsLists[PlayerIndex].RemoveAt(i);
                    DestroyImmediate(SelectedUnit.RelatedCompositeCard.gameObject);
                    break;
                }
            }
            if (SelectedUnit != null)
            {
                NoSingleton<Surface>.Instance.SurfaceEffectActivate(SelectedUnit.transform.position);
            }
            UnselectUnit();
            UnselectCard();
            SetTargetList(null, true);
            // An open choice overlay is closed together with the drag, because EnergizeGameCard
            // would otherwise keep stage 4 boards from hiding it.
            if (EnergizeGameCard != null)
            {
                EnergizeGameCard = null;
                HideStartHand();
            }

            CalculateUnitsPositions();
        }

        /// <summary>
        /// Local prediction of playing a unit card. The dragged unit is queued in
        /// DeployUnitCardList, and DeployUnit places it at indexOnField at once, marked
        /// TemporaryDeploy. It stays that way until OnUnitDeploy confirms it, OnPutCard removes it
        /// or the next turn change in UpdateIndexAndTime destroys it. Other card types are ignored.
        /// </summary>
        public void ActivateCard(BaseGameUnit gameUnit, int indexOnField)
        {
            var gameCard = gameUnit as GameCard;
            if (gameCard != null && gameCard.Card.CardType == "unit")
            {
                DeployUnitCardList.Add(gameCard.DraggableUnit);
                DeployUnit(DeployAction.CreateDeploy(gameCard.Card, new Point(PlayerIndex, 0), new Point(PlayerIndex, indexOnField), "hand"));
                SelectedCard = null;
            }
        }

        /// <summary>
        /// Closes the start hand or choice overlay and its select button, leaves selection mode,
        /// and starts ambient music unless the controller is non-interactive or the defeat track is
        /// playing.
        /// </summary>
        public void HideStartHand()
        {
            StartHandGameObject.SetActive(false);
            BoardGameObject.SelectHandButton.gameObject.SetActive(false);
            IsSelection = false;

            // With every bundle set available the three ambient tracks are passed; otherwise only
            // the first one.
            if (_connectionHandler.InteractionEnabled() && MusicController.Instance.NowPlaying != "defeat")
            {
                if (ResourceManager.Instance.BundleSet == ResourceManager.BundleSetEnum.All)
                    MusicController.Instance.PlayNow(true, true, "ambient", "ambient2", "ambient3");
                else
                    MusicController.Instance.PlayNow(true, true, "ambient");
            }


        }
        

        public bool PrizesPopupShowed
        {
            get { return _prizesPopupShowed; }
        }

        bool _prizesPopupShowed;

        bool _nextSceneLoaded;

        /// <summary>
        /// Runs once. The board is redrawn from the last model before the popup opens, and Update
        /// changes scene after every popup has closed.
        /// </summary>
        void ShowPrizesPopup()
        {
            if (!_prizesPopupShowed)
            {
                _prizesPopupShowed = true;
                UpdateBoard(_boardState);
                SimpleSingleton<PopupController>.Instance.ShowPrizesPopup();
            }
        }

        /// <summary>
        /// Moves the pause end into the past, so the next queued message can run on the next check.
        /// </summary>
        public void FlushActionTimer()
        {
            _actionTimePauseEnd = 0f;
        }

        /// <summary>
        /// Makes messages wait about value seconds unless a longer pause is already running.
        /// </summary>
        public void PauseActionMessages(float value)
        {
            // currWaitTime is how much of the current pause remains, never negative.
            var currWaitTime = Mathf.Max(0, _actionTimePauseEnd - Time.time);

            if (currWaitTime > value)
                return;

            // With no pause left the end becomes now + value. With 1 s left and value 3 it becomes
            // now + 2. With 4 s left and value 3 the earlier return leaves it unchanged.
            _actionTimePauseEnd = Time.time + value - currWaitTime;
        }

        float _actionTimePauseEnd;

        float _timeAfterGameFinished;

        private float _oldAspectRatio;

        public float _floatCardMouseOffset = 0;


        /// <summary>
        /// Per-frame driver. In order it refreshes the end turn slider and select button, lays
        /// units out again on an aspect change, changes scene after the prizes popup, and runs the
        /// finished-game timer, which returns early. While connected it then ticks the manager
        /// units, timer, end turn button, slot tracking for a dragged unit card and socket polling.
        /// Last comes the message queue.
        /// </summary>
        private void Update()
        {
            // The stopwatch is never reset, so t1 to t4 are running totals, each including the
            // sections before it. A log line is written when their sum passes 10000 ticks.
            Stopwatch sw = new Stopwatch();

            sw.Start();
            EndTurnController.Update();
            UpdateSelectHandButton();
            // The replay panel follows IsReplayGame every frame.
            BoardGameObject.ReplayGameObject.SetActive(IsReplayGame);
            sw.Stop();
            long t1 = sw.ElapsedTicks;
            sw.Start();
            // A change of more than 0.01 in width/height triggers a new layout. Going from 16:9
            // (1.778) to 16:10 (1.6) qualifies.
            if (Mathf.Abs(_oldAspectRatio - Screen.width * 1.0f / Screen.height) > 0.01f)
            {
                CalculateUnitsPositions();
                _oldAspectRatio = Screen.width * 1.0f / Screen.height;
            }


            // After the prizes popup has been shown and every popup is closed, a pending referral
            // reward is handed out instead of leaving. When none is left the scene is left once,
            // guarded by _nextSceneLoaded.
            if (SimpleSingleton<PopupController>.Instance.Count == 0 && _prizesPopupShowed && !_nextSceneLoaded)
            {
                var referalFinished =
                    (ReferralTrainingEndEvent)SimpleSingleton<GlobalManager>.Instance.Requests["out.trainingfinished"];
                if (referalFinished.IsRewardExist)
                {
                    referalFinished.AddReward();
                }
                else
                {
                    _nextSceneLoaded = true;
                    LeaveGameScene();
                }
            }

            // After the game ends no message is performed. After 8 s the prizes popup opens even
            // without a click, and the end turn button is kept off.
            if (_gameFinished)
            {
                TimeAfterGameFinished += Time.deltaTime;

                if (TimeAfterGameFinished >= 8f)
                {
                    ShowPrizesPopup();
                }

                EndTurnButton.GetComponent<NextTurnButton>().SetActive(false);
                return;
            }
            sw.Stop();
            long t2 = sw.ElapsedTicks;
            sw.Start();
            // Socket polling comes after unit and timer updates, so packets received this frame
            // are queued before the message loop below runs.
            if (IsConnected)
            {
                foreach (IGameManagerUnit gameManagerUnit in _gameManagerUnits)
                {
                    gameManagerUnit.UpdateUnit();
                }
                UpdateTimer();
                UpdateEndTurnButton();

                // While a unit card is dragged and no unit is selected, units are laid out again
                // each frame around the slot under the card. Once a unit is selected instead, the
                // slot is dropped and one more layout closes the gap.
                if (SelectedCard != null && SelectedCard.Card.Card.CardType == "unit" && !AnythingBlocksInput())
                {
                    if (SelectedUnit == null)
                    {
                        Vector3 selectedCardSpritePos = SelectedCard.transform.localPosition;
                        Vector3 position = new Vector3(selectedCardSpritePos.x * 0.81f, SelectedCard.transform.localPosition.y * 0.81f, 1);
                        if (_lastSelectedIndex != GetIndexByPosition(position + new Vector3(_floatCardMouseOffset,0,0)))
                        {

                        }

                        CalculateUnitsPositions();
                        _lastSelectedIndex = GetIndexByPosition(position + new Vector3(_floatCardMouseOffset, 0, 0));
                    }
                    else
                    {
                        if (_lastSelectedIndex != -1)
                        {
                            _lastSelectedIndex = -1;

                            CalculateUnitsPositions();
                        }
                        _lastSelectedIndex = -1;
                    }
                }

                // Get new packets in connection
                _connectionHandler.Update();
            }
            sw.Stop();
            long t3 = sw.ElapsedTicks;
            sw.Start();
            string resp = string.Empty;
            var currTime = Time.time;
            // Runs while the pause has expired and no queried object is busy. Each performed
            // message first sets the pause end to now plus its time, which is never below now, so
            // the condition normally fails after one message per frame. The end only moves back
            // into the past if it is reset to zero, as FlushActionTimer does.
            while (currTime > _actionTimePauseEnd && !AnyQueriedObjects())
            {
                // Check AbstractAction queue
                if (Messages.Count > 0)
                {
                    var msg = Messages.Peek();
                    // A message whose type equals GameConfig.BreakType stops processing and stays
                    // at the head of the queue.
                    if (!string.IsNullOrEmpty(SimpleSingleton<GameConfig>.Instance.BreakType) &&
                        msg.Type == SimpleSingleton<GameConfig>.Instance.BreakType)
                    {
                        break;
                    }
                    resp += msg.Type + "\n";
                    // A message that is not ready also stays at the head, and every later message
                    // waits behind it.
                    if (!msg.IsReadyForPerform())
                    {
                        break;
                    }
                    
                    Messages.Dequeue();
                    // The pause is set before Perfom runs, so a handler can still extend or flush
                    // it.
                    PauseActionMessages(msg.GetTime());

                    // A sound plays only when the message supplies both a sound key and a card id.
                    var snd = msg.GetSoundKey();
                    var cardid = msg.GetCardId();
                    if (snd != null && cardid != null)
                        UnitySingleton<AudioStorage>.Instance.PlayCardActionSound(cardid, snd);

                    ScLogger.D("Execute message: " + msg.Type, ScLogger.ModuleType.GameSocket);
                    msg.Perfom();
                    CurrentMessage = msg;
                    ScLogger.D("End execute", ScLogger.ModuleType.GameSocket);
                }
                else
                {
                    break;
                }
            }

            sw.Stop();
			long t4 = sw.ElapsedTicks;
			// resp lists the types seen this frame for the slow-frame log line.
			if(t1 + t2 + t3 + t4 > 10000)
            ScLogger.D(t1 + "-"+t2 + "-"+t3 + "-"+t4 +"-" + resp, ScLogger.ModuleType.Unknown);
		}

        /// <summary>
        /// Hand generation that the current lock set belongs to.
        /// </summary>
        private int _lockedGen = 0;

        private int z;
        /// <summary>
        /// Counts network refreshes of the player's hand. Hand locks and ReturnUnit's wait compare
        /// against it, and UpdateEndTurnButton keeps the button off while it is still 0.
        /// </summary>
        private int _playerHandGeneration = 0;

        /// <summary>
        /// HandIds the player hand keeps field-capture locked across refreshes of the current
        /// generation.
        /// </summary>
        private HashSet<string> _lockHandList = new HashSet<string>();

        /// <summary>
        /// Locks a hand card id for the current generation. Locks left over from an older
        /// generation are cleared first. ShowHand honours the set only while the generations match,
        /// so a network hand refresh releases them without a call.
        /// </summary>
        public void LockHandCard(string cardId)
        {
            if (_lockedGen != _playerHandGeneration)
            {
                _lockHandList.Clear();
            }
            _lockedGen = _playerHandGeneration;
            _lockHandList.Add(cardId);
        }

        /// <summary>
        /// Drops every lock whatever its generation.
        /// </summary>
        public void ReleaseHandLocks()
        {
            _lockHandList.Clear();
        }

        /// <summary>
        /// Rebuilds one hand to match the stored hand (player) or the model's card count (enemy,
        /// and a player hand hidden from a spectator). It reuses card objects by id, turns id-less
        /// ones into face-down placeholders, destroys duplicates, non-card children and leftovers,
        /// and creates missing cards at the deck. Every card is then tweened into a fan.
        /// </summary>
        public void ShowHand(bool enemy, bool byNetwork = false)
        {
            // A network refresh of the player's hand starts a new generation. Locks taken before
            // it stop applying, and a ReturnUnit waiting for it moves on.
            if (!enemy)
            {
                if (byNetwork)
                    _playerHandGeneration++;
            }

            // detection is read from the stored requests but not consulted below.
            var detection = (SpectatorAuthorization)SimpleSingleton<GlobalManager>.Instance.Requests["out.spectatorconnect"];
            var hand = (Hand)SimpleSingleton<GlobalManager>.Instance.Requests["cardsonhands"];

            // Any hand refresh hides the cancel game button.
            CancelGameButton.gameObject.SetActive(false);

            GameObject hands = enemy ? BoardGameObject.EnemyHand.gameObject : BoardGameObject.PlayerHand.gameObject;
            List<GameObject> toDestroy = new List<GameObject>();

            // HandIds of active cards currently parked on the local hero's field, plus locked ids
            // if the lock generation is current. Matching hand cards get SetFieldCaptureLock(true)
            // below.
            HashSet<String> heroCards = new HashSet<string>();
            if (!enemy)
            {
                foreach (Transform card in HeroesList[PlayerIndex].Field.transform)
                {
                    GameCompositeCard c = card.gameObject.GetComponent<GameCompositeCard>();
                    if (c != null && c.gameObject.activeSelf)
                    {
                        string hid = c.HandId;
                        if (!String.IsNullOrEmpty(hid))
                        {
                            heroCards.Add(c.HandId);
                        }
                    }
                }
                // Locks from an older generation are ignored here, even though LockHandCard clears
                // them only on its next call.
                if (_lockedGen == _playerHandGeneration)
                {
                    foreach (var hid in _lockHandList)
                    {
                        heroCards.Add(hid);
                    }
                }
            }

            // newCards maps ids to existing card objects. Entries still in it after the layout
            // loop are destroyed.
            Dictionary<string, GameCompositeCard> newCards = new Dictionary<string, GameCompositeCard>();
            List<GameCompositeCard> deprecatedCards = new List<GameCompositeCard>();

            // Children without a GameCompositeCard are destroyed. Cards without an id are kept as
            // placeholders for face-down slots. A second child with an id already seen is
            // destroyed.
            foreach (Transform card in hands.transform)
            {
                GameCompositeCard c = card.gameObject.GetComponent<GameCompositeCard>();
                if (c == null)
                {
                    DestroyImmediate(card.gameObject);
                    continue;
                }

                if (c.Id == null)
                {
                    deprecatedCards.Add(c);
                    continue;
                }

                if (newCards.ContainsKey(c.Id))
                {
                    DestroyImmediate(c.gameObject);
                    continue;
                }

                newCards.Add(c.Id, c);
            }

            // cardsList drives the layout. A null entry stands for a face-down card.
            List<Card> cardsList = null;
            if (!enemy)
            {
                // A spectated hand without ShowCards is as many nulls as the model's CardsNumber
                // for that seat, or empty before any board arrives. The enemy branch below does
                // the same for the other seat.
                if (IsSpectator && !hand.ShowCards)
                {
                    cardsList = new List<Card>();
                    int i = 0;
                    while (i < (BoardState != null ? BoardState.CardsNumber[PlayerIndex] : 0))
                    {
                        cardsList.Add(null);
                        ++i;
                    }
                }
                else
                {
                    cardsList = hand.CardsList;
                    ++z;
                }
            }
            else
            {
                cardsList = new List<Card>();
                int i = 0;
                while (i < (BoardState != null ? BoardState.CardsNumber[1 - PlayerIndex] : 0))
                {
                    cardsList.Add(null);
                    ++i;
                }
            }

            int cardsCount = cardsList.Count;
            // Cards tracked from the last layout are turned face down first (back shown, active
            // effect off, mirrored in x). The tracked list is then rebuilt from the layout loop.
            if (enemy)
            {
                foreach (GameCompositeCard card in EnemyCardsList)
                {
                    card.CardShirt.SetActive(true);
                    card.Card.ActiveEffect.gameObject.SetActive(false);
                    card.transform.localScale = new Vector3(-1, 1, 1);
                }
                EnemyCardsList.Clear();
            }
            else
            {
                if (IsSpectator && !hand.ShowCards)
                {
                    foreach (GameCompositeCard card in _playerCardsList)
                    {
                        card.CardShirt.SetActive(true);
                        card.Card.ActiveEffect.gameObject.SetActive(false);
                        card.transform.localScale = new Vector3(-1, 1, 1);
                    }
                }
                _playerCardsList.Clear();
            }

            // Each newly created card starts 100 units further along from the deck than the
            // previous one, so fresh cards do not start stacked. Reused cards tween from where
            // they are.
            float offset = 0;
            for (int i = 0; i < cardsList.Count; ++i)
            {
                GameObject currentCard = null;
                // A real card with a known id reuses its object and takes it out of newCards. A
                // face-down slot takes the oldest placeholder.
                if (cardsList[i] != null && newCards.ContainsKey(cardsList[i].Id))
                {
                    currentCard = newCards[cardsList[i].Id].gameObject;
                    newCards.Remove(cardsList[i].Id);
                }
                else if (cardsList[i] == null && deprecatedCards.Count > 0)
                {
                    currentCard = deprecatedCards[0].gameObject;
                    deprecatedCards.RemoveAt(0);
                }
                else
                {
                    // New cards start at the matching deck, 10 units toward the camera in z.
                    // Face-down ones are mirrored and their active effect switched off.
                    currentCard = Instantiate(Resources.Load("CardsAndUnits/CardPrefab")) as GameObject;
                    if (enemy)
                    {
                        currentCard.transform.position = OpponentDeckGameObject.transform.position + new Vector3(offset, offset, -10);
                        currentCard.GetComponent<GameCompositeCard>().Card.ActiveEffect.gameObject.SetActive(false);
                        currentCard.transform.localScale = new Vector3(-1, 1, 1);
                    }
                    else if (IsSpectator && !hand.ShowCards)
                    {
                        currentCard.transform.position = DeckGameObject.transform.position + new Vector3(offset, offset, -10);
                        currentCard.GetComponent<GameCompositeCard>().Card.ActiveEffect.gameObject.SetActive(false);
                        currentCard.transform.localScale = new Vector3(-1, 1, 1);
                    }
                    else
                    {
                        currentCard.transform.position = DeckGameObject.transform.position + new Vector3(offset, -offset, -10);
                    }
                    offset += 100;
                }
                currentCard.transform.parent = hands.transform;
                currentCard.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

                // Fan spacing. Up to five cards dx is 140. With 9 cards a = 0.4 and dx = 140 -
                // 0.632 * 75 ≈ 92.6, and the five card positions sit at -280, -140, 0, 140, 280.
                float a = (cardsCount - 5f)/10f;
                float dx = 140.0f - Mathf.Sign(a) * Mathf.Pow(Mathf.Abs(a), 0.5f) * 75.0f;
                dx = (dx > 140.0f) ? 140.0f : dx;
                // Cards sink with distance from the middle. With 5 cards the middle card gets -10
                // and the outer ones -10 - 2^1.2 * 10 ≈ -33, and the sign is flipped for the enemy
                // hand.
                float dy1 = -10.0f - Mathf.Pow(Mathf.Abs((cardsCount - 1.0f) / 2.0f - i), 1.2f) * 10.0f;
                
                // z falls by 11 per card: with 5 cards it runs 14, 3, -8, -19, -30.
                Vector3 newPos = new Vector3((-(cardsCount - 1) / 2.0f + i) * dx, enemy ? -dy1 : dy1, cardsList.Count*5 - (i+1)*11);
                float oldZ = currentCard.transform.eulerAngles.z;
                // The tilt is 3 degrees per step from the middle, mirrored for the enemy. With 5
                // cards the first player card gets 6 and the last -6.
                float newZ = enemy ? -((cardsCount - 1)/ 2.0f - i) * 3f : ((cardsCount - 1)/ 2.0f - i)*3f;
                // Shortest signed turn from the current angle, relative. An old angle of 354 and a
                // target of 6 give +12 rather than -348.
                float dZ = ((newZ - oldZ) % 360 + 360) % 360;
                if (dZ > 180) dZ -= 360;

                GameCompositeCard gameCard = currentCard.GetComponent<GameCompositeCard>();
                if (!enemy)
                {
                    _playerCardsList.Add(gameCard);
                    // Cards whose HandId is on the field or locked are marked as field-captured;
                    // the others are cleared.
                    gameCard.Card.SetFieldCaptureLock(heroCards.Contains(gameCard.HandId));
                }
                currentCard.GetComponent<GameCompositeCard>().Card.index = i;
                currentCard.GetComponent<GameCompositeCard>().Card.PlayerIndex = enemy ? 1 - PlayerIndex : PlayerIndex;
                gameCard.Card.SetCardShirtSprite(_boardState.Shirts[enemy ? 1 - PlayerIndex : PlayerIndex]);

                // Face-down slots have no data, so their tweens are keyed by the FakeUid value
                // instead of a card id.
                string cardID = SimpleSingleton<FakeUid>.Instance.Uid;
                if (cardsList[i] != null)
                {
                    currentCard.GetComponent<GameCompositeCard>().UpdateGameCard(cardsList[i]);
                    cardID = currentCard.GetComponent<GameCompositeCard>().Id;  
                }

                // Move time scales with distance but never drops below 0.2 s: 500 units take 0.5
                // s, 100 units take 0.2 s.
                NoSingleton<AnimationContainer>.Instance.PlayAnimation(cardID, "position",
                    HOTween.To(currentCard.transform, Mathf.Max(0.1f, Mathf.Max(0.1f * Vector3.Distance(newPos, currentCard.transform.localPosition)/100f , 0.2f)), new TweenParms().Prop("localPosition", newPos)));
                // Rotation takes 0.2 s unless the turn exceeds 200 degrees, which the
                // shortest-turn step above rules out.
                NoSingleton<AnimationContainer>.Instance.PlayAnimation(cardID, "eulerAngles",
                    HOTween.To(currentCard.transform, Mathf.Max(0.1f, Mathf.Max(0.2f, 0.1f*dZ/100f)), new TweenParms().Prop("eulerAngles",
                        new Vector3(0f, 0f, dZ), true)));

                // Enemy cards, and player cards hidden from a spectator, show only their back: the
                // card model is off and x is mirrored.
                if (enemy)
                {
                    EnemyCardsList.Add(gameCard);
                    gameCard.Card.CardModelCurrent.SetActive(false);
                    gameCard.transform.localScale = new Vector3(-1, 1, 1);
                } 
                else if (IsSpectator && !hand.ShowCards)
                {
                    gameCard.Card.CardModelCurrent.SetActive(false);
                    gameCard.transform.localScale = new Vector3(-1, 1, 1);
                }
            }

            // Cards no longer in the data and unused placeholders are removed at once.
            foreach (KeyValuePair<string, GameCompositeCard> p in newCards)
            {
                DestroyImmediate(p.Value.gameObject);
            }
            foreach (GameCompositeCard card in deprecatedCards)
            {
                DestroyImmediate(card.gameObject);
            }
        }

        /// <summary>
        /// True if any card in the player's hand currently shows an active effect. Used to pick the
        /// end turn hint.
        /// </summary>
        private bool HasActiveCards()
        {
            foreach (var card in _playerCardsList)
            {
                if (card.Card.ActiveEffect.IsActive)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets whether the end turn button is interactable and whether the NextTurnButton is
        /// active, every connected frame.
        /// </summary>
        public void UpdateEndTurnButton()
        {
            bool hasPlayabled = false;
            foreach (var card in _playerCardsList)
            {
                if (card.Card.CanBePotentiallyPlayed)
                {
                    hasPlayabled = true;
                    break;
                }
            }
            // Interactable requires the player's turn and an interactive controller, and in a
            // tutorial GameConfig.EndTurn must be off.
            bool isInteractable = (!NoSingleton<GameManager>.Instance.IsTutorialGame ||
                (NoSingleton<GameManager>.Instance.IsTutorialGame && !SimpleSingleton<GameConfig>.Instance.EndTurn)) && 
                _currentTurn && ConnectionHandler.InteractionEnabled();
            EndTurnButton.interactable = isInteractable;
            // The && parts bind before ||. The button may show only in a tutorial on the player's
            // turn after the board was built, or after the game has finished.
            if (NoSingleton<GameManager>.Instance.IsTutorialGame && _currentPlayerIndex == PlayerIndex && !_invalidateBoardState || _gameFinished)
            {
                if (((Variants)SimpleSingleton<GlobalManager>.Instance.Requests["variants"]).Actions.Count > 0
                    || HeroesList[PlayerIndex].HasActiveModules()
                    || hasPlayabled)
                {
                    EndTurnButton.GetComponent<NextTurnButton>().SetActive(false);
                }
                else
                {
                    // It also needs CanChangeTurn, at least one network hand refresh, no pending
                    // turn change or actions, and a controller that allows switching. Pending
                    // actions, active modules or a playable card hide it.
                    bool enableButtonFlag = CanChangeTurn && _playerHandGeneration != 0 &&
                        !NextTurnPending && !NewActionsPending && (EndTurnController == null || EndTurnController.CanChangePlayer);
                    EndTurnButton.GetComponent<NextTurnButton>().SetActive(enableButtonFlag);
                }
            }
            else
            {
                EndTurnButton.GetComponent<NextTurnButton>().SetActive(false);
            }
        }

        /// <summary>
        /// Left edge that centres count cards. With size 555 and 4 cards it is 832.5, giving
        /// positions -832.5, -277.5, 277.5, 832.5.
        /// </summary>
        private float GetStartHandOffset(int count)
        {
            return (GetCardStartHandSize(count) * 1f / 2f) * (count - 1);
        }

        /// <summary>
        /// Camera aspect capped at 1.78 on small screens and 1.5 otherwise, so very wide screens
        /// keep the same overlay spacing.
        /// </summary>
        private float GetStartHandAspectRatio()
        {
            float aspectX = tk2dCamera.CameraForLayer(0).GetComponent<Camera>().aspect;
            float maxRatio = Versions.IsSmallScreen ? 1.78f : 1.5f;
            if (aspectX > maxRatio)
            {
                aspectX = maxRatio;
            }
            return aspectX;
        }

        /// <summary>
        /// Spacing shares a fixed width among at least four cards. At aspect 1.5 it is 555 for up
        /// to 4 cards and 370 for 6.
        /// </summary>
        private float GetCardStartHandSize(int count)
        {
            float cardSize = (GetStartHandAspectRatio() * 370f) * 4f / Mathf.Max(count, 4);
            return cardSize;
        }

        /// <summary>
        /// Base scale is aspect * 0.57, 0.855 at aspect 1.5. Small screens with five or fewer cards
        /// get it times 1.15, and above six cards it shrinks by 6/count: 8 cards give 0.641. The
        /// caller doubles it.
        /// </summary>
        private float GetCardStartHandScale(int count)
        {
            float scale = GetStartHandAspectRatio() * 0.57f;
            if (Versions.IsSmallScreen && count <= 5)
            {
                scale *= 1.15f;
            }

            if (count > 6) scale *= 6f / count;
            
            return scale;
        }

        /// <summary>
        /// Builds the start hand overlay from the stored starthand request. It replaces the old
        /// children (Destroy takes effect after the current frame), lays out one card per entry,
        /// and for a changeable hand plays the intro: banners, then extra cards sliding in and the
        /// first three settling. The dealt cards are then appended to PlayerHand.
        /// </summary>
        public void ShowStartHand()
        {
            if (_connectionHandler.InteractionEnabled())
            {
                MusicController.Instance.PlayNow(true, true, "ambient", "ambient2", "ambient3");
            }
            
            // Cleared here, so GetGameObjectByTargetID finds only the cards created below.
            _playerStartHandCards.Clear();
            CancelGameButton.gameObject.SetActive(false);
            List<GameObject> toDestroy = new List<GameObject>();
            foreach (Transform child in StartHandGameObject.transform)
            {
                toDestroy.Add(child.gameObject);
            }
            toDestroy.ForEach(delegate(GameObject child)
            {
                Destroy(child);
            });
            var starthand = (StartHand)SimpleSingleton<GlobalManager>.Instance.Requests["starthand"];
            // The overlay stays hidden when the hand is empty and cannot be changed.
            StartHandGameObject.SetActive(starthand.CardsList.Count > 0 || starthand.IsChangeable);
            BoardGameObject.SelectHandButton.gameObject.SetActive(true);
            // Size, scale and offset come from the real count and are the final positions the
            // intro animates toward.
            float cardSize = GetCardStartHandSize(starthand.CardsList.Count);
            float cardScale = GetCardStartHandScale(starthand.CardsList.Count);

            // CALCULATE POSITION
            float offset = GetStartHandOffset(starthand.CardsList.Count);
            for (int i = 0; i < starthand.CardsList.Count; ++i)
            {
                GameObject card = ((GameObject) Instantiate(Resources.Load("CardsAndUnits/CardPrefab")));
                GameCompositeCard gameCard = card.GetComponent<GameCompositeCard>();
                card.transform.parent = StartHandGameObject.transform;
                card.transform.localPosition = new Vector3((i)*(cardSize) - offset, 45, -10);
                card.transform.localScale = new Vector3(cardScale*2, cardScale*2, 1);
                gameCard.Card.index = i;
                gameCard.Card.PlayerIndex = PlayerIndex;
                gameCard.UpdateGameCard(starthand.CardsList[i]);
                if (starthand.IsChangeable)
                {
                    gameCard.Card.ActiveEffect.SetCurrentMaterial(starthand.CardsList[i].Faction, true, false, HighlightElement.Colors.Green);
                }
                else
                {
                    gameCard.Card.CanChangeCard = false;
                }
                _playerStartHandCards.Add(gameCard);
            }

            // ANIMATION ON SIZE CHANGE
            if (starthand.IsChangeable)
            {
                // A changeable hand is first drawn in the four-card layout, 555 units apart
                // starting at -832.5 at aspect 1.5.
                float ncardSize = GetCardStartHandSize(4);
                float noffset = GetStartHandOffset(4);

                for (int i = 0; i < _playerStartHandCards.Count; i++)
                {
                    GameCompositeCard card = _playerStartHandCards[i];
                    card.transform.localPosition = new Vector3((i) * (ncardSize) - noffset, 45, -10);
                }

                Sequence sq;

                // The KeepOrReplace banner is placed 600 above the cards. Its sequence waits 2 s
                // before a scale tween to 1.
                GameObject phaseLeft = (GameObject)Instantiate(SimpleSingleton<ResourceLoader>.Instance.LoadDpiSensitive<GameObject>("KeepOrReplace"));
                phaseLeft.transform.parent = StartHandGameObject.transform;
                phaseLeft.transform.localEulerAngles = new Vector3(0, 0, 0);
                phaseLeft.transform.localPosition = new Vector3(0, 600f, -10);
                phaseLeft.transform.localScale = new Vector3(1, 1, 1);

                sq = new Sequence();
                sq.AppendInterval(2f);
                sq.Append(HOTween.To(phaseLeft.gameObject.transform, 0.5f, "localScale", new Vector3(1f, 1f, 1f)));
                sq.Play();

                

                GameObject offer;
                float delay = 0f;
                // Seat 0 sees YouGoFirst pop in for 0.5 s, hold 1.5 s and shrink in 0.5 s. The
                // later steps are then delayed by 2.3 s.
                if (PlayerIndex == 0)
                {
                    offer = (GameObject)Instantiate(Resources.Load("YouGoFirst"));
                    offer.transform.parent = StartHandGameObject.transform;
                    offer.transform.localPosition = new Vector3(3 * ncardSize - noffset, -75f, -10);
                    offer.transform.localScale = new Vector3(0, 0, 0f);

                    sq = new Sequence();
                    sq.Append(HOTween.To(offer.gameObject.transform, 0.5f, "localScale", new Vector3(1f, 1f, 1f)));
                    sq.AppendInterval(1.5f);
                    sq.Append(HOTween.To(offer.gameObject.transform, 0.5f, "localScale", new Vector3(0.0f, 0.0f, 1f)));
                    sq.Play();

                    delay = 0.5f + 0.8f + 1f;
                }

                if (_playerStartHandCards.Count > 3)
                {
                    // Exactly four cards: the fourth is placed in its final slot and pushed away
                    // by (1200, 400).
                    if (_playerStartHandCards.Count == 4)
                    {
                        // Возврат 4ей карты в руку
                        offer = (GameObject)Instantiate(Resources.Load("YouGoSecond"));

                        GameCompositeCard card1 = null;
                        int k1 = _playerStartHandCards.Count - 1;
                        card1 = _playerStartHandCards[k1];
                        card1.transform.localPosition = new Vector3((k1) * (cardSize) - offset, 45, -10);
                        Vector3 shift = new Vector3(1200, 400);
                        offer.transform.parent = StartHandGameObject.transform;
                        offer.transform.localPosition = new Vector3(3 * ncardSize - noffset, -75f, -10);
                        offer.transform.localScale = new Vector3(0, 0, 0f);
                        card1.transform.localPosition += shift;

                        sq = new Sequence();
                        sq.AppendInterval(delay);
                        sq.Append(HOTween.To(offer.gameObject.transform, 0.5f, "localScale", new Vector3(1f, 1f, 1f)));
                        sq.AppendInterval(1.5f);
                        sq.Append(HOTween.To(offer.gameObject.transform, 0.5f, "localScale", new Vector3(0.0f, 0.0f, 1f)));
                        sq.Play();

                        // It slides back by the same amount over 0.8 s, starting delay + 1.8 s
                        // into the intro, while the YouGoSecond banner runs.
                        sq = new Sequence();
                        sq.AppendInterval(delay);
                        sq.AppendInterval(1.8f);
                        sq.Append(HOTween.To(card1.gameObject.transform, 0.8f, "localPosition", -shift, true));
                        sq.Play();
                    }
                    else
                    {
                        // Возврат всех карт кроме 3х в руку
                        offer = (GameObject)Instantiate(Resources.Load("TwoExtra"));
                        GameCompositeCard card = null;
                        // More than four cards: k is the number of cards beyond three, and k1 runs
                        // from 3 to Count - 1. Each of those is pushed away by (1200, 400) and
                        // slides back over 0.8 s after delay + 2 s, under the TwoExtra banner.
                        for (int k = _playerStartHandCards.Count - 3, k0 = 0; k0 < k; k0++)
                        {
                            int k1 = _playerStartHandCards.Count - k + k0;
                            card = _playerStartHandCards[k1];
                            card.transform.localPosition = new Vector3((k1) * (cardSize) - offset, 45, -10);
                            Vector3 shift = new Vector3(1200, 400);
                            card.transform.localPosition += shift;

                            sq = new Sequence();
                            sq.AppendInterval(delay);
                            sq.AppendInterval(2f);
                            sq.Append(HOTween.To(card.gameObject.transform, 0.8f, "localPosition", -shift, true));
                            sq.Play();
                        }

                        offer.transform.parent = StartHandGameObject.transform;
                        offer.transform.localPosition = new Vector3(3 * ncardSize - noffset, -75f, -10);
                        offer.transform.localScale = new Vector3(0, 0, 0f);

                        sq = new Sequence();
                        sq.AppendInterval(delay);
                        sq.Append(HOTween.To(offer.gameObject.transform, 0.5f, "localScale", new Vector3(1f, 1f, 1f)));
                        sq.AppendInterval(1.5f);
                        sq.Append(HOTween.To(offer.gameObject.transform, 0.5f, "localScale", new Vector3(0.0f, 0.0f, 1f)));
                        sq.Play();

                        // The first three cards wait an extra 1.8 s so they settle after the extra
                        // cards arrive.
                        delay += 1.8f;
                    }
                }

                // Возвращем в начальное состояние 3 карты
                if (_playerStartHandCards.Count >= 3)
                {
                    // The first three cards move from the four-card layout to their final
                    // positions for the real count. With four cards the two layouts are the same,
                    // so they stay where they are.
                    for (int i = 0; i < 3; i++)
                    {
                        GameCompositeCard card = _playerStartHandCards[i];
                        sq = new Sequence();
                        sq.AppendInterval(delay);
                        sq.Append(HOTween.To(card.gameObject.transform, 0.8f, "localPosition",
                            new Vector3(i*cardSize - offset, 45, -10), false));
                        sq.Play();
                    }
                }
            }

            // Non-interactive controllers never get a select hand button.
            if (!ConnectionHandler.InteractionEnabled())
            {
                BoardGameObject.SelectHandButton.gameObject.SetActive(false);

            }

            // Appends every dealt card to PlayerHand without clearing it first.
            foreach (Card card in starthand.CardsList)
            {
                PlayerHand.Add(card);
            }
            // A hand that cannot be changed has nothing to submit, so the button is hidden.
            if (!starthand.IsChangeable)
            {
                BoardGameObject.SelectHandButton.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Returns the deck with the id given to StartGame from the stored out.availablecollections
        /// request, or null when no id was given.
        /// </summary>
        public Deck GetCollection()
        {
            if (_collectionId == null)
            {
                return null;
            }
            var decks = (AvailableDecks)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
            Deck deck = decks.GetDeckById(_collectionId);
            return deck;
        }
        /// <summary>
        /// Creates match statistics once per game
        /// </summary>
        void StartGameEvent()
        {
            // Runs only for interactive controllers and only on the first call, guarded by
            // _gameStarted. It starts the play duration counter and hands every match detail to
            // MatchStatistics.
            if (!_connectionHandler.InteractionEnabled())
            {
                return;
            }
            if (!_gameStarted)
            {
                _gameStarted = true;
                UnitySingleton<PlayDuration>.Instance.StartGame();
                var gameUserData =
                    (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
                // Outside raids the fight count stays 0. In a raid with statistics it is victories
                // plus defeats plus one: 2 wins and 1 loss make this fight number 4.
                int raidFightCount = 0;
                var raidMap = SimpleSingleton<RaidManager>.Instance.Map;
                if (raidMap != null && raidMap.Statistics != null)
                {
                    if (RaidFlag)
                    {
                        raidFightCount = raidMap.Statistics.Victories + raidMap.Statistics.Defeats + 1;
                    }
                }

                var requestBattle = (RequestBattle)SimpleSingleton<GlobalManager>.Instance.Requests["out.requestbattle"];
                var calltobattle = (MatchInvitation)SimpleSingleton<GlobalManager>.Instance.Requests["calltobattle"];
                // A match counts as an invitation when the room id equals the room of the last
                // call-to-battle or of the player's own battle request.
                var isInvitationMatch = RoomId == calltobattle.RoomId || RoomId == requestBattle.RoomId;

                // Raid matches report the raid deck, others the collection chosen at start. A
                // missing deck is reported as empty lists and zeros.
                Deck deck = RaidFlag
                    ? SimpleSingleton<RaidManager>.Instance.GetCollection()
                    : GetCollection();
                // Opponent modules are taken from the model hero at the other seat.
                List<HeroSkill> mods = _boardState.Heroes[1 - PlayerIndex].Skills;
                SimpleSingleton<MatchStatistics>.Instance.InitMatch(
                    _connectionHandler.InteractionEnabled(),
                    RoomId,
                    GameMode,
                    raidFightCount,
                    isInvitationMatch,
                    deck != null ? deck.CardsIdList : new List<string>(),
                    deck != null ? deck.Modules : new List<string>(),
                    deck != null ? deck.ModulesName : new List<string>(),
                    deck != null ? deck.ModulesTypes : new List<string>(),
                    deck != null ? deck.ModulesCost : new List<int>(),
                    deck != null ? deck.ModulesRarity : new List<int>(),
                    Deck.GetModulesIds(mods),
                    Deck.GetModulesNames(mods),
                    Deck.GetModulesTypes(mods),
                    Deck.GetModulesCost(mods),
                    Deck.GetModulesRarity(mods),
                    deck != null ? deck.AverageSupplyCost : 0f,
                    deck != null ? deck.AverageRarity : 0f,
                    deck != null ? deck.TotalScrapCost : 0,
                    deck != null ? deck.Count() : 0,
                    _boardState.Heroes[1 - PlayerIndex].HpStat,
                    PlayerIndex == 0,
                    HeroesList[PlayerIndex].Hero.HeroUnit.Hero.Faction,
                    HeroesList[PlayerIndex].Hero.HeroUnit.Hero.StringId,
                    HeroesList[1 - PlayerIndex].Hero.HeroUnit.Hero.Faction,
                    HeroesList[1 - PlayerIndex].Hero.HeroUnit.Hero.StringId,
                    _boardState.PlayersRanks[1 - PlayerIndex],
                    gameUserData.Rank,
                    gameUserData.Stars,
                    gameUserData.Elo,
                    false,
                    SimpleSingleton<SearchGameTime>.Instance.SearchDuration
                    );
            }
        }

        /// <summary>
        /// Takes a new Board model as the truth and redraws from it: stage handling, a one-time
        /// unit build, heroes and their units, the context helper, unit layout, the enemy hand, and
        /// match statistics on the first call.
        /// </summary>
        public void UpdateBoard(Board boardState)
        {
            // A model with more units on either side than are shown is accepted only while
            // _invalidateBoardState is set. Otherwise it is logged and dropped, because
            // UpdateUnits indexes UnitsList by the model's counts.
            if (boardState.UnitsLists[0].Count > UnitsList[0].Count || boardState.UnitsLists[1].Count > UnitsList[1].Count)
            {
                if (!_invalidateBoardState)
                {
                    Debug.LogError("wrong count");
                    return;
                }
            }

            // Timer.Start and Timer.Stop calls nest: each bs step is stopped before the next
            // starts, and the two Stops at the end close bs5 and then board state.
            Timer.Start("board state");
            Timer.Start("bs1");
            _boardState = boardState;

            // Before stage 4 a spectator sees the splash and no select hand button.
            if (_boardState.Stage < 4 && IsSpectator)
            {
                BoardGameObject.SelectHandButton.gameObject.SetActive(false);
                Splash.SetActive(true);
            }
            Timer.Stop();
            Timer.Start("bs2");
            // At stage 4 the overlay is closed unless a selection or choice is still open. If the
            // board is being rebuilt, the match counts as started.
            if (_boardState.Stage == 4)
            {
                if (!IsSelection && EnergizeGameCard == null)
                {
                    HideStartHand();
                    EnergizeGameCard = null;
                    Splash.SetActive(false);
                }
                if (_invalidateBoardState)
                    IsStarted = true;
            }
            Timer.Stop();
            Timer.Start("bs3");
            InvalidateBoard();
            Timer.Stop();
            Timer.Start("bs4");
            StartHand starthand = (StartHand)SimpleSingleton<GlobalManager>.Instance.Requests["starthand"];
            for (int i = 0; i < HeroesList.Count; ++i)
            {
                UpdateHero(HeroesList[i], i);
            }

            // The context helper is created lazily on the first board, since it needs the emote
            // controller and message displayer.
            if (_contextHelper.IsNull)
            {
                _contextHelper = new GameContextHelper(PlayerEmoteController, MessageDisplayer);
            }
            // Hints follow the local hero's faction.
            _contextHelper.SetHero(HeroesList[PlayerIndex].Hero.HeroUnit.Hero.Faction);
            Timer.Stop();
            Timer.Start("bs5");
            // Units are laid out after their data is updated. The enemy hand is rebuilt from the
            // model's card count.
            CalculateUnitsPositions();
            ShowHand(true);
            Timer.Stop();
            Timer.Stop();

            StartGameEvent();
        }

        /// <summary>
        /// Copies one seat of the model into its panel: hero, deck count and card backs, mana,
        /// names, avatars, rank, raid or normal layout, emotes, the three ability slots, weapon,
        /// and finally the seat's units.
        /// </summary>
        private void UpdateHero(PlayerInfoPanel player, int index)
        {
            var boardState = BoardState;
            player.Hero.UpdateHero(boardState.Heroes[index], index);
            // The counter text and the visual deck both take CardsInDeck for this seat.
            player.CardsCounter.text = boardState.CardsInDeck[index].ToString();
            player.Deck.Count = boardState.CardsInDeck[index];
            player.Deck.SetShirts(boardState.Shirts[index]);
            player.ManaInfo.GetComponent<ManaVisualizer>().SetMana(boardState.Heroes[index].CurrentMana, boardState.Heroes[index].CurOverload, boardState.Heroes[index].MaxMana, boardState.Heroes[index].NextOverload);
            player.RankInfo.Name.text = boardState.PlayersNames[index];
            player.RaidName.text = boardState.PlayersNames[index];

            // An empty avatar name falls back to the default profile avatar. The same rule is
            // applied to the rank image below.
            if (player.RaidRankImage != null)
            {
                var avatarFileName = boardState.PlayersAvatars[index];
                if (string.IsNullOrEmpty(avatarFileName))
                {
                    avatarFileName = UserState.ProfileAvatarDefaultName;
                }

                player.RaidRankImage.sprite =
                    ResourceManager.Instance.Load<Sprite>(
                        "profile",
                        avatarFileName);
            }

            // Raid and normal groups are switched by alpha, exactly one visible.
            player.RaidGroup.alpha = RaidFlag ? 1 : 0;
            player.NonRaidGroup.alpha = RaidFlag ? 0 : 1;
            // Rank text reads as the rank name followed by the number in brackets, for example
            // Name (12).
            player.RankInfo.Rank.text = SimpleSingleton<RanksStorage>.Instance.GetRankName(boardState.PlayersRanks[index]) + " (" + boardState.PlayersRanks[index] + ")";

            if (player.RankInfo.RankImage != null)
            {
                var avatarFileName = boardState.PlayersAvatars[index];
                if (string.IsNullOrEmpty(avatarFileName))
                {
                    avatarFileName = UserState.ProfileAvatarDefaultName;
                }

                player.RankInfo.RankImage.sprite =
                    ResourceManager.Instance.Load<Sprite>(
                        "profile",
                        avatarFileName);
            }

            // Seats other than the local one use the enemy emote panel.
            VisualEmotesController controller = index != PlayerIndex ? EnemyEmoteController : PlayerEmoteController;
            controller.Init(EmotesController.Instance.GetEmotesList(player.Hero.HeroUnit.Hero.Faction), player.Hero.HeroUnit.Hero.Faction);
            // Three ability slots. A slot is shown only when the model has a non-null skill at
            // that index, and the opponent's slots are marked as enemy.
            for (int i = 0; i < 3; i++)
            {
                player.Ability[i].gameObject.SetActive(boardState.Heroes[index].Skills.Count > i && boardState.Heroes[index].Skills[i] != null);
                if (boardState.Heroes[index].Skills.Count > i && boardState.Heroes[index].Skills[i] != null)
                {
                    player.Ability[i].UpdateAbilityState(boardState.Heroes[index].Skills[i], index, index != PlayerIndex);
                }
                // Spectators can never press ability buttons.
                if (IsSpectator)
                {
                    player.Ability[i].AbilityButton.interactable = false;
                }
            }
            // Units are refreshed last, so the panel is complete before unit status is updated.
            player.Weapon.UpdateWeaponState(boardState.Heroes[index].Weapon, index);
            UpdateUnits(index);
        }

        /// <summary>
        /// Writes model data into a unit object, tells it its board coordinates, refreshes its
        /// status, and then blocks or unblocks all local units depending on whose turn it is.
        /// </summary>
        void UpdateUnit(GameCompositeCard unit, Unit unitData, int playerIndex, int boardIndex)
        {
            unit.UpdateGameUnit(unitData, playerIndex == PlayerIndex);
            unit.Unit.SetBoardPosition(new Point(playerIndex, boardIndex));
            unit.Unit.UpdateStatus();
            // Every call re-applies the turn block to all local units, not just this one.
            BlockUnitsActivity(CurrentPlayerIndex != PlayerIndex);
        }

        /// <summary>
        /// Builds unit objects from the model on both seats. The flag is cleared first so this runs
        /// once per invalidation. Objects are appended to UnitsList, weapons that exist in the
        /// model are shown, and units are laid out.
        /// </summary>
        private void InvalidateBoard()
        {
            if (_invalidateBoardState)
            {
                Board boardState = BoardState;
                _invalidateBoardState = false;

                ScLogger.I("deploy units", ScLogger.ModuleType.GameEvent);
                // Seats 0 and 1 are built in order, and each unit keeps its model index j as its
                // board position.
                for (int i = 0; i < 2; ++i)
                {
                    for (int j = 0; j < boardState.UnitsLists[i].Count; ++j)
                    {
                        GameObject field = HeroesList[i].Field;
                        GameObject card = Instantiate(Resources.Load("CardsAndUnits/CardPrefab")) as GameObject;
                        UnitsList[i].Add(card.GetComponent<GameCompositeCard>());
                        card.transform.parent = field.transform.transform;
                        card.transform.localPosition = new Vector3(0, 0, 0);
                        UpdateUnit(card.GetComponent<GameCompositeCard>(), boardState.UnitsLists[i][j], i, j);
                    }
                    if (boardState.Heroes[i].Weapon != null)
                    {
                        HeroesList[i].Weapon.gameObject.SetActive(true);
                    }
                }
                CalculateUnitsPositions();
            }
        }

        /// <summary>
        /// Assumes UnitsList[index] has at least as many entries as the model's list for that seat,
        /// which the guard in UpdateBoard keeps.
        /// </summary>
        private void UpdateUnits(int index)
        {
            Board boardState = BoardState;
            for (int j = 0; j < boardState.UnitsLists[index].Count; ++j)
            {
                UpdateUnit(UnitsList[index][j], boardState.UnitsLists[index][j], index, j);
            }
        }

        /// <summary>
        /// Asks the background effect rules which effects this trigger starts and plays them. A
        /// count of 1 plays once after its delay. A larger count plays through BgEffectsCoroutine,
        /// one coroutine per effect id. Nothing happens before the unit lists exist.
        /// </summary>
        public void PlayBgEffects(string triggerType, ParamsDictionary prms)
        {
            if (_unitsList == null || _unitsList.Count == 0)
            {
                return;
            }
            // Adds the local unit count to the caller's dictionary, so the rules can depend on
            // board size.
            prms.AddParam("units_count", _unitsList[PlayerIndex].Count);
            foreach (BgEffectTriggerRule tr in UnitySingleton<BackgroundEffectRules>.Instance.GetEffectsToPlay(triggerType, prms))
            {
                if (tr.Count == 1)
                {
                    UnitySingleton<BackgroundEffectsController>.Instance.PlayEffect(tr.EffectId, (float)tr.Delay);
                    continue;
                }
                // An effect whose coroutine already runs is not started again; its remaining plays
                // are lowered to the smaller of the two counts.
                if (tr.Count > 1)
                {
                    if (_activeEffects.ContainsKey(tr.EffectId))
                    {
                        _activeEffects[tr.EffectId] = Mathf.Min(_activeEffects[tr.EffectId], tr.Count);
                        continue;
                    }
                    _activeEffects.Add(tr.EffectId, tr.Count);
                    StartCoroutine(BgEffectsCoroutine(tr.EffectId, (float)tr.Delay, (float)tr.DelayBetween));
                }
            }
        }

        /// <summary>
        /// Emptying the count map makes any running coroutine find its key missing and stop.
        /// </summary>
        public void OnDisable()
        {
            _activeEffects.Clear();
        }

        Dictionary<string, int> _activeEffects = new Dictionary<string, int>();

        /// <summary>
        /// Plays an effect repeatedly. It waits delay, then while plays remain it plays once,
        /// decrements and waits delayBetween. At zero it removes the key and ends. With delay 1,
        /// delayBetween 0.5 and count 3, plays happen at about 1, 1.5 and 2 s.
        /// </summary>
        private IEnumerator BgEffectsCoroutine(string key, float delay, float delayBetween)
        {
            yield return new WaitForSeconds(delay);
            while (true)
            {
                if (_activeEffects.ContainsKey(key))
                {
                    int count = _activeEffects[key];
                    if (count > 0)
                    {
                        UnitySingleton<BackgroundEffectsController>.Instance.PlayEffect(key, 0f);
                        _activeEffects[key] = count - 1;
                        yield return new WaitForSeconds(delayBetween);
                    }
                    else
                    {
                        _activeEffects.Remove(key);
                        break;
                    }
                    // Yielding a plain number only waits a single frame in a Unity coroutine.
                    yield return delayBetween;
                }
                else
                {
                    break;
                }
            }
            yield break;
        }

        /// <summary>
        /// Applies a server deploy and reconciles it with a unit the player already placed locally
        /// through ActivateCard. Afterwards the unit object at the resolved position takes the
        /// server data and its model slot is overwritten. Then a paragon effect may start, local
        /// deploys are counted in statistics, and the deploy background trigger fires.
        /// </summary>
        public void OnUnitDeploy(DeployAction action)
        {
            ScLogger.I("begin deploy unit", ScLogger.ModuleType.GameEvent);
            // Spectators and replays never predict, so every deploy is placed here.
            if (IsSpectator || IsReplayGame) // если наблюдатель или реплей, то ничего не предвидим
                DeployUnit(action);
            else
            {
                // Deploys not from hand, or for the other seat, are placed. A hand deploy of the
                // local player is placed only if no object exists yet at its target index, meaning
                // nothing was predicted there.
                if (action.Source != "hand" || action.TargetFrom.Side != PlayerIndex)
                {
                    // если карта сыграна не с руки или сыграна не мной, то разыгрываем посылаемый с сервера экшон
                    DeployUnit(action);
                }
                else
                {
                    // так как сервер присылает сообщения в порядке игрока с последующим их разыгрыванием, то пришедшую с сервера карту нужно пропустить 
                    if (UnitsList[action.TargetTo.Side].Count <= action.TargetTo.Position)
                    {
                        // число карт на поле меньше, чем сейчас. Значит эта карта пришла с сервером только что. Её нам разыгрывать не нужно
                        DeployUnit(action);
                    }
                }
            }
            
            // The position defaults to the server index. If the action names a card, the last
            // local unit with that id wins, so a predicted unit is matched even if it sits at
            // another index.
            int position = action.TargetTo.Position;
            if (!string.IsNullOrEmpty(action.CardId))
            {
                for (int i = 0; i < UnitsList[PlayerIndex].Count; i++)
                {
                    if (UnitsList[PlayerIndex][i].Id == action.CardId)
                        position = i;
                }
            }
            // Server data replaces the local prediction in both the object and the model.
            UpdateUnit(UnitsList[action.TargetTo.Side][position], action.Unit, action.TargetTo.Side, action.TargetTo.Position);
            _boardState.UnitsLists[action.TargetTo.Side][position] = action.Unit;
            // Confirmed units are no longer removed at a turn change or by ReleaseSelectedCard.
            UnitsList[action.TargetTo.Side][position].Unit.TemporaryDeploy = false;

            /*Paragon*/
            bool paragonCondition = action.Unit.Card.TargetsList != null && action.Unit.Card.TargetsList.Count > 0 &&
                                    !StartHandGameObject.activeSelf && action.Unit.Card.Quality == "5";
            // Quality 5 units with targets, deployed while no overlay is shown, get the paragon
            // reveal after their deploy animation. Those without targets get it directly in
            // DeployUnit.
            if (paragonCondition)
            {
                GameCompositeCard gcc = UnitsList[action.TargetTo.Side][position];
                StartCoroutine(ParagonDeploy(action, gcc));
            }
            // Only local deploys count, flagged by whether they came from hand.
            if (action.TargetTo.Side == PlayerIndex)
            {
                SimpleSingleton<MatchStatistics>.Instance.UseMinion(action.Unit, _boardState.StepNumber, action.Source == "hand");
            }

            PlayBgEffects("deploy",
                new ParamsDictionary().AddParam("trigger_type", "deploy").AddParam("card_id", action.Unit.Card.StringId));
        }

        /*Paragon*/

        public IEnumerator ParagonDeploy(DeployAction action, GameCompositeCard card)
        {
            // Waits a frame at a time until the unit stops deploying, and gives up if the object
            // is destroyed meanwhile. It then plays the faction's paragon effect, launches
            // ho_ParagonDeployer on the unit and field, and destroys the effect after its
            // DestroyTime.
            while (true)
            {
                if (card == null)
                {
                    yield break;
                }
                if (card.Unit.IsDeploying)
                {
                    yield return null;
                }
                else
                {
                    break;
                }
            }
            // PlayEffect returns null when the object has no BaseGameUnit with Effects, so the
            // reveal relies on the unit having one.
            EffectSkeleton fx = PlayEffect(card.gameObject, DispatchParagonFX(action), null, 0f);
            fx.GetComponent<ho_ParagonDeployer>().Launch(card, HeroesList[action.TargetTo.Side].Field);
            Destroy(fx.gameObject, fx.DestroyTime);
        }

        /// <summary>
        /// Creates and places a unit object for a deploy and inserts it into UnitsList and the
        /// model at the target index. It returns the object marked TemporaryDeploy; OnUnitDeploy
        /// clears the mark after calling it.
        /// </summary>
        public GameCompositeCard DeployUnit(DeployAction action)
        {
            Timer.Start("Deploy unit");
            GameObject field = HeroesList[action.TargetTo.Side].Field;
            Timer.Start("Inst unit");
            GameObject card = Instantiate(Resources.Load("CardsAndUnits/CardPrefab")) as GameObject;
            Timer.Stop();
            const float offset = 0.45f;
            /*Paragon*/
            bool paragonCondition = (action.Unit.Card.TargetsList == null || action.Unit.Card.TargetsList.Count == 0) &&
                                    !StartHandGameObject.activeSelf && action.Unit.Card.Quality == "5";
            GameCompositeCard gameUnit = card.GetComponent<GameCompositeCard>();
            // The unit is inserted at the target index when that is within the list and appended
            // otherwise.
            if (UnitsList[action.TargetTo.Side].Count >= action.TargetTo.Position)
            {
                UnitsList[action.TargetTo.Side].Insert(action.TargetTo.Position, gameUnit);
            }
            else
            {
                UnitsList[action.TargetTo.Side].Add(gameUnit);
            }
            card.transform.parent = field.transform;
            // The final slot is computed first, then the start point is moved away from it. The
            // tween started by CalculateUnitsPositions carries the unit to its slot.
            card.transform.localPosition = GetUnitPosition(action.TargetTo.Side, action.TargetTo.Position);
            // A hand deploy with a queued dragged card starts from a third of that card's world x
            // and y, 1000 toward the camera. Without a queued card it starts from a third of its
            // own slot.
            if (DeployUnitCardList.Count > 0 && action.Source == "hand")
            {
                card.transform.position = new Vector3(
                    DeployUnitCardList[0].transform.position.x*0.33f,
                    DeployUnitCardList[0].transform.position.y*0.33f,
                    card.transform.position.z - 1000);
            }
            else if (action.Source == "hand")
            {
                card.transform.position = new Vector3(card.transform.position.x/3f, card.transform.position.y/3f,
                    card.transform.position.z - 1000);
            }
            else
            {
                // Deploys from elsewhere start at twice the slot's x and y and 1500 further back
                // in z.
                card.transform.position = new Vector3(card.transform.position.x*2f, card.transform.position.y*2f,
                    card.transform.position.z + 1500);
            }

            // The object takes the unit data before OnDeploy plays its entrance for the given
            // source.
            UpdateUnit(gameUnit, action.Unit, action.TargetTo.Side, action.TargetTo.Position);
            gameUnit.Unit.OnDeploy(action.Source);
            // The queued dragged card is hidden and dequeued once its unit exists.
            if (DeployUnitCardList.Count > 0 && action.Source == "hand")
            {
                DeployUnitCardList[0].gameObject.SetActive(false);
                DeployUnitCardList.RemoveAt(0);
            }
            CalculateUnitsPositions();

            // Quality 5 units without targets, placed while no overlay is shown, get the reveal
            // effect immediately.
            if (paragonCondition)
            {
                EffectSkeleton fx = PlayEffect(card, DispatchParagonFX(action), null, 0f);
                fx.GetComponent<ho_ParagonDeployer>().Launch(gameUnit, field);
                Destroy(fx.gameObject, fx.DestroyTime);
            }

            Timer.Stop();
            ScLogger.I("end deploy unit", ScLogger.ModuleType.GameEvent);
            // The model gets the unit at the same index as the object list, keeping UnitsList and
            // UnitsLists aligned.
            _boardState.UnitsLists[action.TargetTo.Side].Insert(action.TargetTo.Position, action.Unit);
            gameUnit.Unit.TemporaryDeploy = true;
            return gameUnit;
        }

        /// <summary>
        /// Picks the paragon reveal effect by faction, compared in lower case. Unknown factions get
        /// the neutral variant.
        /// </summary>
        private string DispatchParagonFX(DeployAction action)
        {
            switch (action.Unit.Card.Faction.ToLower())
            {
                case "annunaki":
                    return "fxa_Reveal_paragon_annu";
                case "consortium":
                    return "fxa_Reveal_paragon_cons";
                case "hajirgog":
                    return "fxa_Reveal_paragon_haji";
                case "terran":
                    return "fxa_Reveal_paragon_terr";
                case "hierarchy":
                    return "fxa_Reveal_paragon_hier";
                case "shanti":
                    return "fxa_Reveal_paragon_shan";
                default:
                    return "fxa_Reveal_paragon_neut03";
            }
        }

        /// <summary>
        /// Removes every unit object whose unit id equals the target's from UnitsList and plays its
        /// destroy animation with animId. The Board model is updated separately by OnUnitDestroy.
        /// </summary>
        private void DestroyUnit(Unit targetUnit, string animId)
        {
            Timer.Start("Destroy unit");
            for (int i = 0; i < UnitsList.Count; ++i)
            {
                for (int j = 0; j < UnitsList[i].Count; ++j)
                {
                    if (UnitsList[i][j].Unit.Unit.Id == targetUnit.Id)
                    {
                        GameCompositeCard gameUnit = UnitsList[i][j];
                        UnitsList[i].RemoveAt(j);
                        gameUnit.Unit.DestroyUnit(animId);
                    }
                }
            }
            Timer.Stop();
        }

        /// <summary>
        /// Maps an x position to an insertion slot among the local units. With 2 units initPos is
        /// -(2.5 * 55) = -137.5. x = 0 gives 137.5 / 110 = 1.25, which becomes slot 1. x = -100
        /// gives (-60 + 137.5) / 110 = 0.70, which becomes slot 0. The result is clamped to
        /// 0..count.
        /// </summary>
        public int GetIndexByPosition(Vector3 position)
        {
            float initPos = -1 * ((UnitsList[PlayerIndex].Count + 0.5f) * 55f);
            _lastIndex = (int)((position.x * CardScaleTransform - initPos) / 110f);

            if (LastIndex < 0)
                _lastIndex = 0;
            else if (LastIndex > UnitsList[PlayerIndex].Count)
                _lastIndex = UnitsList[PlayerIndex].Count;

            return LastIndex;
        }

        /// <summary>
        /// Half of the base slot width; GetUnitPosition adds up to 15 more on wider screens.
        /// </summary>
        [SerializeField]
        private float halfcardsize = 170.0f / 2;

        public float CardScaleTransform = 0.6f;//в связи со сжатием карт локальную позицию нельзя получить

        /// <summary>
        /// Cancels any running localPosition tween for that unit id before starting a linear tween
        /// to its slot, so repeated layouts replace each other instead of stacking.
        /// </summary>
        public void CalculateUnitPosition(int x, int y, float time)
        {
            if (x > UnitsList.Count || y > UnitsList[x].Count) return;

            TweenParms parms = new TweenParms().Prop("localPosition", GetUnitPosition(x, y)).Ease(EaseType.Linear);
            NoSingleton<AnimationContainer>.Instance.CancelAnimations(UnitsList[x][y].Id, "localPosition");
            NoSingleton<AnimationContainer>.Instance.PlayAnimation(UnitsList[x][y].Id, "localPosition", HOTween.To(UnitsList[x][y].gameObject.transform, time, parms));
        }

        /// <summary>
        /// Refreshes the insertion slot first, then tweens every unit on both seats to its slot
        /// over 0.5 s.
        /// </summary>
        public void CalculateUnitsPositions()
        {
            UpdateCurFieldIndex();
            for (int i = 0; i < UnitsList.Count; i++)
            {
                for (int j = 0; j < UnitsList[i].Count; j++)
                {
                    CalculateUnitPosition(i, j, 0.5f);
                }
            }
        }

        /// <summary>
        /// A slot is tracked only while an active unit card without choices is dragged and no unit
        /// is selected; otherwise it is -1.
        /// </summary>
        private void UpdateCurFieldIndex()
        {
            if (SelectedCard != null && SelectedCard.gameObject.activeSelf && SelectedCard.Card.Card.ChoiseList.Count == 0
                && SelectedCard.Card.Card.CardType == "unit" && SelectedUnit == null)
            {
                _curFieldIndex = this.GetIndexByPosition(SelectedCard.transform.localPosition + new Vector3(_floatCardMouseOffset, 0, 0));
            }
            else
            {
                _curFieldIndex = -1;
            }
        }

        /// <summary>
        /// Insertion slot on the local side for a dragged unit card, or -1 when none.
        /// </summary>
        private int _curFieldIndex = 0;

        /// <summary>
        /// Slot position for unit y of seat x, centred on 0. On the local side an active insertion
        /// slot counts as one extra unit, and units at or after it shift right by one slot.
        /// </summary>
        private Vector3 GetUnitPosition(int x, int y)
        {
            //Как будто уже вставили размещаемую карту в список ,чтобы получить для неё позицию
            int count = UnitsList[x].Count;
            if (_curFieldIndex != -1 && PlayerIndex == x)
                ++count;

            // Half width is 85 plus a bonus for aspect above 1.28, capped at 15. 16:9 gives (1.778
            // - 1.28) * 96 ≈ 47.8, capped to 15, so 100. 4:3 gives about 5.1, so 90.1.
            float cardSize = halfcardsize + Mathf.Max(0f, Mathf.Min(15f, (Screen.width * 1.0f / Screen.height - 1.28f) * 1536f / 16f));
            // With 3 units and half width 100 the slots are -200, 0 and 200. With a gap at slot 1
            // they become -300, 100 and 300, leaving 100 - 200 = -100 free.
            float offset = -(count - 1) * cardSize;

            int pos = y;
            if (_curFieldIndex <= y && _curFieldIndex != -1 && PlayerIndex == x)
                ++pos;
            float zoffset = 0f;
            Vector3 position = new Vector3(offset + pos * 2 * cardSize, 0, zoffset);
            return position;
        }

        /// <summary>
        /// Toggles an index: the first call adds it, the second removes it.
        /// </summary>
        public void ProcessStartHandCard(int index)
        {
            if (StartHandIndexList.Contains(index))
            {
                StartHandIndexList.Remove(index);
            }
            else
            {
                StartHandIndexList.Add(index);
            }
        }

        /// <summary>
        /// Orders the per-seat lists so index i is seat i. Seat 0 puts the player's lists and panel
        /// first; seat 1 puts the opponent's first. It must run after PlayerIndex is final.
        /// </summary>
        private void InitLists()
        {
            HeroesList.Clear();
            UnitsList.Clear();
            _cardsList.Clear();
            if (PlayerIndex == 0)
            {
                UnitsList.Add(_playerUnitsList);
                UnitsList.Add(_enemyUnitsList);
                _cardsList.Add(_playerCardsList);
                _cardsList.Add(EnemyCardsList);
                HeroesList.Add(BoardGameObject.PlayerHeroPanel);
                HeroesList.Add(BoardGameObject.EnemyHeroPanel);
            }
            else
            {
                UnitsList.Add(_enemyUnitsList);
                UnitsList.Add(_playerUnitsList);
                _cardsList.Add(EnemyCardsList);
                _cardsList.Add(_playerCardsList);
                HeroesList.Add(BoardGameObject.EnemyHeroPanel);
                HeroesList.Add(BoardGameObject.PlayerHeroPanel);
            }
        }

        /// <summary>
        /// Closes the overlay and choice, and marks the match as started so turn changes animate
        /// the end turn button.
        /// </summary>
        public void StartGameMatch()
        {
            HideStartHand();
            EnergizeGameCard = null;
            IsStarted = true;
        }

        /// <summary>
        /// Called once the seat is known: clears the searching status, notifies the background
        /// helper for interactive controllers, stores the seat, shows the timer and orders the
        /// lists.
        /// </summary>
        public void FoundOpponent(int playerIndex)
        {
            MainMenuManager.Instance.SetLookingForGameStatus(false, false, false);
            if (_connectionHandler.InteractionEnabled())
                SimpleSingleton<BackgroundNotificationHelper>.Instance.OnBackgroundNotificationReceived();
            // The seat must be stored before InitLists, which reads it.
            PlayerIndex = playerIndex;
            BoardGameObject.Timer.gameObject.SetActive(true);
            Debug.LogError("init lists");
            InitLists();
        }

        /// <summary>
        /// Switches the board between the player's turn and the opponent's. It acts only when the
        /// turn actually changes, playing the end turn sound. The player's turn unblocks hand
        /// cards, units, hero and abilities, releases input, re-lays units if a slot was open and
        /// ends the enemy turn view. The opponent's turn blocks them all, drops any choice, hides
        /// the overlay and ends the player turn view.
        /// </summary>
        public void ChangeEndTurnButtonPosition(bool player, float time)
        {
            time = 0.7f;
            if (CurrentTurn != player)
            {
                UnitySingleton<AudioStorage>.Instance.PlayEndTurn();
                if (player)
                {
                    BlockCardsActivity(!player);
                    BlockUnitsActivity(!player);
                    BlockHeroUnitActivity(!player);
                    BlockAbilityActivity(!player);
                    _gameInputManager.ReleaseInput();
                    if (_curFieldIndex != -1)
                    {
                        CalculateUnitsPositions();
                    }
                    EndTurnController.EndEnemyTurn();
                }
                else
                {
                    BlockCardsActivity(!player);
                    BlockUnitsActivity(!player);
                    BlockHeroUnitActivity(!player);
                    BlockAbilityActivity(!player);
                    EnergizeGameCard = null;
                    
                    print("hide");
                    StartHandGameObject.SetActive(false);

                    EndTurnController.EndPlayerTurn();
                }
            }
            // Stored even when unchanged. It starts true, so a first call with true only sets it.
            _currentTurn = player;

        }

        /// <summary>
        /// Handles a new step. It needs a board, closes the start hand overlay at stage 4, allows
        /// switching again, wakes every local unit with one attack, and, when a seat is given,
        /// rewrites queued turn responses to it.
        /// </summary>
        public void OnNextStep(int playerIndex = -1)
        {
            if (_boardState == null)
            {
                return;
            }
            if (_boardState.Stage == 4)
            {
                BoardGameObject.SelectHandButton.gameObject.SetActive(false);
                HideStartHand();
                EnergizeGameCard = null;
                Splash.SetActive(false);
            }

            EndTurnController.CanChangePlayer = true;

            foreach (GameCompositeCard card in UnitsList[PlayerIndex])
            {
                card.Unit.Unit.Sleep = false;
                card.Unit.Unit.AttacksCount = 1;
            }

            if (playerIndex != -1)
            {
                UpdateCurrentPlayerIndexInExistMessages(playerIndex);
            }
        }

        /// <summary>
        /// Forces the player's turn view, allows switching and optionally rewrites queued turn
        /// responses to the given seat.
        /// </summary>
        public void InvertStep(int playerIndex = -1)
        {
            ChangeEndTurnButtonPosition(true, 0f);
            EndTurnController.CanChangePlayer = true;
            if (playerIndex != -1)
            {
                UpdateCurrentPlayerIndexInExistMessages(playerIndex);
            }

        }

        /// <summary>
        /// True while the view shows the player's turn. It gates the end turn button's interactable
        /// state.
        /// </summary>
        private bool _currentTurn = true;
        

        /// <summary>
        /// Updates turn state from a turn message or, with onlyAnimation, for a local end turn.
        /// </summary>
        public void UpdateIndexAndTime(float time, BeginTurnResponse step, bool onlyAnimation)
        {
            // Local end turn path: input is released, the timer restarts at MaxTime, and the
            // button flips to the opponent, because the current seat is still the player's at this
            // point.
            if (onlyAnimation)
            {
                _gameInputManager.ReleaseInput();
                TurnTime = SimpleSingleton<GlobalManager>.Instance.GetRequest<BeginTurnResponse>().MaxTime;
                StartTimer = true;
                IsSelection = false;

                if (IsStarted)
                {
                    ChangeEndTurnButtonPosition(!(CurrentPlayerIndex == PlayerIndex), time);
                }
            }
            else if (!_beginTurnResponseReceived || CurrentPlayerIndex != step.PlayerIndex)
            {
                // Server turn path, taken on the first turn message or when the seat changes. It
                // destroys unconfirmed local deploys, resets the damage total, clears unit and
                // tactic activity, and stores the new seat and time.
                _beginTurnResponseReceived = true;
                _gameInputManager.ReleaseInput();
                bool hasTempDeployedUnits = false;
                // Walks from the end so RemoveAt does not skip entries. Object list and model lose
                // the same index.
                for (int j = UnitsList[PlayerIndex].Count - 1; j >= 0; j--)
                {
                    if (UnitsList[PlayerIndex][j].Unit.TemporaryDeploy)
                    {
                        DestroyImmediate(UnitsList[PlayerIndex][j].gameObject);
                        UnitsList[PlayerIndex].RemoveAt(j);
                        _boardState.UnitsLists[PlayerIndex].RemoveAt(j);
                        hasTempDeployedUnits = true;
                    }
                }
                // Also fires the total_damage trigger with 0.
                TotalDamageToEnemyUnits = 0;
                if (hasTempDeployedUnits || _curFieldIndex != -1)
                {
                    CalculateUnitsPositions();
                }

                UnitActivity.CreateEmpty().Perfom();
                TacticActivity.CreateEmpty().Perfom();
                CurrentPlayerIndex = step.PlayerIndex;
                TurnTime = step.Time;
                StartTimer = true;
                IsSelection = false;

                // The button animation runs only after the match has started and while switching
                // is allowed.
                if (IsStarted && EndTurnController.CanChangePlayer)
                {
                    ChangeEndTurnButtonPosition(CurrentPlayerIndex == PlayerIndex, time);
                }
            }
        }
        
        /// <summary>
        /// Sends an attack or ability use if it is among the allowed actions. Otherwise it explains
        /// why the target cannot be hit. A null target does nothing.
        /// </summary>
        public void Attack(BaseGameUnit initiatorUnit, BaseGameUnit targetUnit)
        {
            if (targetUnit == null)
            {
                return;
            }

            // Any pending target preview is cleared first.
            ConnectionHandler.SentEnemyUnitTargetEvent(null, null);

            Variants variants = (Variants)SimpleSingleton<GlobalManager>.Instance.Requests["variants"];
            List<AvailableAction> actions = variants.Actions;

            AvailableAction action = variants.GetAction(initiatorUnit.Id, targetUnit.Id);

            // The simulator allows any attack on the other seat.
            if (IsSimulator && initiatorUnit.PlayerIndex != targetUnit.PlayerIndex)
            {
                action = new AvailableAction(initiatorUnit.Id, targetUnit.Id);
            }

            // An initiator with board index -2 is read as a GameAbility. Any target listed in its
            // skill is allowed even without a variant.
            if (initiatorUnit.UnitBoardIndex == -2)
            {
                List<string> targetsList = initiatorUnit.transform.GetComponent<GameAbility>().Skill.TargetsList;
                foreach (string target in targetsList)
                {
                    if (target == targetUnit.Id)
                    {
                        action = new AvailableAction(initiatorUnit.Id, targetUnit.Id);
                    }
                }
                ScLogger.I("Available actions: " + action, ScLogger.ModuleType.GameEvent);
            }

            if (action != null)
            {
                initiatorUnit.SetBusyState(BaseGameUnit.PositionState.ReadyToAttack);
                initiatorUnit.AttackInProgress = true;
                NewActionsPending = true;
                ConnectionHandler.MakeAction(action, null);
            }
            else
            {
                // With no action, the hint depends on whether this initiator could hit some other
                // enemy unit that carries the SCR effect; if so DestroyScreenAtFirst is shown.
                // Hints appear only for enemy units or the enemy hero.
                bool isSCR = false;

                foreach (GameCompositeCard u in UnitsList[1 - PlayerIndex])
                {
                    if (u.Unit.Unit.ContainsEffect("SCR"))
                    {
                        var action2 = variants.GetAction(initiatorUnit.Id, u.Unit.Unit.Id);
                        if (action2 != null && u.Unit.Unit.Id != targetUnit.Id)
                            isSCR = true;
                    }
                }

                if (UnitsList[1 - PlayerIndex].Any(u => u.Unit.Unit.Id == targetUnit.Id) ||
                    HeroesList[1 - PlayerIndex].Hero.HeroUnit.Id == targetUnit.Id)
                {
                    if (isSCR)
                        ContextHelper.ShowContextHelp(ContextHelpType.SimplePhrase, ContextHelpMessageType.DestroyScreenAtFirst, CustomObject.Empty);
                    else
                        ContextHelper.ShowContextHelp(ContextHelpType.SimplePhrase, ContextHelpMessageType.InaccesibleTarget, CustomObject.Empty);
                }
            }
        }

        /// <summary>
        /// Position 0 and up selects a unit object on that side; a negative position selects the
        /// hero.
        /// </summary>
        public GameObject GetGameObjectByTargetCoordinates(int index, int position)
        {
            ScLogger.I("GetGameObjectByTargetCoordinates Side: " + index + "Position: " + position, ScLogger.ModuleType.GameEvent);
            if (position >= 0)
            {
                return UnitsList[index][position].gameObject;
            }
            else
            {
                return HeroesList[index].Hero.gameObject;
            }
        }

        public GameObject GetGameObjectByTargetCoordinates(Point target)
        {
            if (target.Position >= 0)
            {
                return UnitsList[target.Side][target.Position].gameObject;
            }
            else
            {
                return HeroesList[target.Side].Hero.gameObject;
            }
        }

        /// <summary>
        /// Finds the panel object that owns an id. Hero and ability ids return the hero object,
        /// unit ids return their seat's panel, and player hand card ids return the local panel.
        /// Unknown or null ids return null.
        /// </summary>
        public GameObject GetHeroByTargetId(string target)
        {
            if (target == null)
            {
                return null;
            }
            foreach (PlayerInfoPanel hero in HeroesList)
            {
                if (hero.Hero.Id == target)
                    return hero.Hero.gameObject;

                foreach (var ability in hero.Ability)
                {
                    if (ability.Id == target)
                        return hero.Hero.gameObject;
                }
            }
            for (int i = 0; i < UnitsList.Count; ++i)
            {
                List<GameCompositeCard> field = UnitsList[i];
                foreach (GameCompositeCard card in field)
                {
                    if (card.Unit.Unit.Id == target)
                    {
                        return HeroesList[i].gameObject;
                    }
                }
            }

            foreach (GameCompositeCard card in _playerCardsList)
            {
                if (card.Card.Id == target)
                    return HeroesList[PlayerIndex].gameObject;
            }

            return null;
        }

        /// <summary>
        /// Resolves an id to a scene object. Fixed keys for tutorial and effect targets come first,
        /// then hero and ability ids, unit ids, hand cards and finally start hand or choice cards.
        /// Unknown or null ids return null.
        /// </summary>
        public GameObject GetGameObjectByTargetID(string target)
        {
            if (target == null)
            {
                return null;
            }

            switch (target)
            {
                case "turn_switch":
                    return EndTurnButton.gameObject;
                case "supplybar_hero":
                    return BoardGameObject.PlayerHeroPanel.ManaPanel.gameObject;
                case "weapon_enemy":
                    return BoardGameObject.EnemyHeroPanel.Weapon.gameObject;
                case "cyphers_hero":
                    return PlayerCyphers[0];
                case "player_deck":
                    return BoardGameObject.PlayerHeroPanel.Deck.ChartBoardSizeGameObject;
                case "enemy_hero_health":
                    return BoardGameObject.EnemyHeroPanel.Hero.HealthText.transform.parent.gameObject;
                case "player_energy":
                    return BoardGameObject.PlayerHeroPanel.Hero.EnergyText.transform.parent.gameObject;
                case "enemy_energy":
                    return BoardGameObject.EnemyHeroPanel.Hero.EnergyText.transform.parent.gameObject;
                case "preview_glossary":
                    return GamePreviewManager.GameCardPreview.GlossaryManager.gameObject;
            }

            foreach (PlayerInfoPanel hero in HeroesList)
            {
                if (hero.Hero.Id == target)
                    return hero.Hero.gameObject;

                foreach (var ability in hero.Ability)
                {
                    if (ability.Id == target)
                        return ability.gameObject;
                }
            }
            for (int i = 0; i < UnitsList.Count; ++i)
            {
                List<GameCompositeCard> field = UnitsList[i];
                foreach (GameCompositeCard card in field)
                {
                    if (card.Unit.Unit.Id == target)
                    {
                        return card.Unit.gameObject;
                    }
                }
            }
            foreach (GameCompositeCard card in _playerCardsList)
            {
                if(card.Card.Id == target)
                    return card.gameObject;
            }
            foreach (GameCompositeCard card in _playerStartHandCards)
            {
                if (card.Card.Id == target)
                {
                    return card.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves each id in order and may add nulls for unknown ones. An empty list yields only
        /// the end turn button.
        /// </summary>
        public List<GameObject> GetGameObjectsByTargetID(List<string> targets)
        {
            List<GameObject> list = new List<GameObject>();
            foreach(var target in targets)
            {
                list.Add(GetGameObjectByTargetID(target));
            }
            if(targets.Count == 0)
            {
                list.Add(EndTurnButton.gameObject);
            }
            return list;
        }

        /// <summary>
        /// Adds the yellow highlight to heroes, abilities and units listed in targets. Null clears
        /// all yellow. Objects not listed keep any yellow they already had.
        /// </summary>
        public void AddTargetModeHighlight(List<string> targets)
        {
            if (targets == null)
            {
                ClearTargetModeHighlight();
                return;
            }
            foreach (PlayerInfoPanel hero in HeroesList)
            {
                if (targets.Contains(hero.Hero.Id))
                    hero.Hero.HeroImageActive.AddColorState(HighlightElement.Colors.Yellow);

                foreach (var ability in hero.Ability)
                {
                    if (targets.Contains(ability.Id))
                        ability.CurrentHighlightElement.AddColorState(HighlightElement.Colors.Yellow);
                }
            }
            foreach (List<GameCompositeCard> field in UnitsList)
            {
                foreach (GameCompositeCard card in field)
                {
                    if (targets.Contains(card.Unit.Id))
                    {
                        card.Unit.ActiveEffect.AddMinionGlowColor(HighlightElement.Colors.Yellow);
                    }
                }
            }
        }

        /// <summary>
        /// Removes yellow from every hero, every active ability and every unit, whether or not it
        /// was highlighted.
        /// </summary>
        public void ClearTargetModeHighlight()
        {
            foreach (PlayerInfoPanel hero in HeroesList)
            {
                hero.Hero.HeroImageActive.RemoveColorState(HighlightElement.Colors.Yellow);

                foreach (var ability in hero.Ability)
                {
                    if (!ability.gameObject.activeSelf)
                        continue;
                    ability.CurrentHighlightElement.RemoveColorState(HighlightElement.Colors.Yellow);
                }
            }
            foreach (List<GameCompositeCard> field in UnitsList)
            {
                foreach (GameCompositeCard card in field)
                {
                    card.Unit.ActiveEffect.RemoveMinionGLowColor(HighlightElement.Colors.Yellow);
                }
            }
        }

        /// <summary>
        /// True for the local hero, local units and cards in the local hand.
        /// </summary>
        public bool IsFriendly(string target)
        {
            if (HeroesList[PlayerIndex].Hero.Id == target)
                return true;
            foreach (GameCompositeCard unit in UnitsList[PlayerIndex])
            {
                if (unit.Unit.Unit.Id == target)
                {
                    return true;
                }
            }
            foreach (GameCompositeCard card in _playerCardsList)
            {
                if (card.Card.Id == target)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns hero for any hero id, a unit's card string id, a local hand card's string id, or
        /// null. OnDamage uses it as the sound key.
        /// </summary>
        public string GetStringIdByTargetId(string target)
        {
            foreach (PlayerInfoPanel hero in HeroesList)
            {
                if (hero.Hero.Id == target)
                    return "hero";
            }
            foreach (List<GameCompositeCard> field in UnitsList)
            {
                foreach (GameCompositeCard unit in field)
                {
                    if (unit.Unit.Unit.Id == target)
                    {
                        return unit.Unit.Unit.Card.StringId;
                    }
                }
            }
            foreach (GameCompositeCard card in _playerCardsList)
            {
                if (card.Card.Id == target)
                    return card.Card.Card.StringId;
            }
            return null;
        }

        /// <summary>
        /// Uses the first active local ability that has a skill against the object at the given
        /// coordinates, through Attack.
        /// </summary>
        public void UseHeroAbility(Point target)
        {
            GameAbility ability = HeroesList[PlayerIndex].Ability.FirstOrDefault(a => a.gameObject.activeSelf && a.Skill != null);
            GameObject targetObject = GetGameObjectByTargetCoordinates(target);
            if (ability != null && targetObject != null)
            {
                Attack(ability, targetObject.GetComponent<BaseGameUnit>());
            }
        }

        /// <summary>
        /// Ends the match for a server result or a disconnect.
        /// </summary>
        public void GameFinished(String result, bool disc)
        {
            UnitySingleton<TutorialPopup>.Instance.SetDefaultsAlt();
            bool resultFlag = false;
            foreach (var o in Messages)
            {
                if (o is Result)
                    resultFlag = true;
            }
            // A disconnect is ignored once a Result is queued or the game has already finished.
            if (disc && (resultFlag || _gameFinished))
                return;
            // Disconnect in a tutorial: tutorials are processed and HomeScene is set as the next
            // scene. Otherwise the game is marked finished and FreezeLock.DcCount grows. The
            // fourth disconnect, or a non-zero Rc in the stored room authorization, leaves the
            // game; earlier ones reload GameScene.
            if (disc)
            {
                CloseConnection();
                if (SimpleSingleton<TutorialsController>.Instance.IsTutorialActive())
                {
                    var requestUserState =
                        (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
                    requestUserState.PerformTutorials();
                    UnitySingleton<SceneLoader>.Instance.SetNextScene("HomeScene");
                }
                else
                {
                    _gameFinished = true;
                    SimpleSingleton<FreezeLock>.Instance.DcCount++;
                    var requestRoomAuthorization =
                        (RoomAuthorization)SimpleSingleton<GlobalManager>.Instance.Requests["out.roomauthorization"];
                    if (SimpleSingleton<FreezeLock>.Instance.DcCount > 3 || requestRoomAuthorization.Rc != 0)
                    {
                        LeaveGameScene();
                        MainMenuManager.Instance.SetLookingForGameStatus(false, true, true);
                    }
                    else
                    {
                        ResourceManager.Instance.LoadScene("GameScene");
                    }
                }
                return;
            }
            // winner plays the loss visuals on the opponent's hero and loser on the player's. Both
            // queue result items and close a tutorial with completion or loss.
            var searchGameResponse = (SearchGameResponse)SimpleSingleton<GlobalManager>.Instance.Requests["out.searchgame"];
            if (result == "winner")
            {
                DestroyPlayer(false);
                CalculateResult();
                if(searchGameResponse.IsTutorial)
                    SimpleSingleton<TutorialEvents>.Instance.EndTutorial("completion");
            }
            else if (result == "loser")
            {
                DestroyPlayer(true);
                CalculateResult();
                if(searchGameResponse.IsTutorial)
                    SimpleSingleton<TutorialEvents>.Instance.EndTutorial("loss");
            }

            // Statistics are sent only for games that were started, with both heroes' HP and the
            // step number.
            if (_gameStarted)
            {
                SimpleSingleton<MatchStatistics>.Instance.FinishMatch(
                result == "winner",
                HeroesList[PlayerIndex].Hero.HeroUnit.HpStat,
                HeroesList[1 - PlayerIndex].Hero.HeroUnit.HpStat,
                ContextHelper.TotalMessagesCount,
                _boardState.StepNumber);

                // Hints stop once the game is over.
                _contextHelper = new EmptyContextHelper();
            }

            CloseConnection();
            _gameFinished = true;
        }

        /// <summary>
        /// Queues UserStateModificationItems. Victory or defeat is always added. For interactive
        /// controllers only, it also adds a rank change (also written into the model), hero level
        /// up, credits, scrap and card or skill rewards.
        /// </summary>
        private void CalculateResult()
        {
            Result result = (Result)SimpleSingleton<GlobalManager>.Instance.Requests["result"];
            if (result.Res == "winner")
            {
                UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new VictoryModificationItem());
            }
            else
            {
                UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new DefeatModificationItem());
            }

            if (!_connectionHandler.InteractionEnabled())
                return;

            // A rank item is added only when rank or stars changed.
            if (result.OldRank != null && result.NewRank != null)
            {
                if (result.OldRank.Rank != result.NewRank.Rank || result.OldRank.Stars != result.NewRank.Stars)
                {
                    _boardState.PlayersRanks[PlayerIndex] = result.NewRank.Rank;
                    UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(
                        new RankModificationItem(result.OldRank, result.NewRank));
                }
            }
            
            Board boardState = BoardState;
            if (result.Level > result.OldLevel)
            {
                UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(
                    new HeroExpModificationItem(result.OldLevel, result.Level, (int)result.Level,
                        boardState.Heroes[PlayerIndex].Hero.Faction));
            }
            if (result.GetCreditsReward() > 0)
            {
                UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(
                        new CreditsModificationItem(result.GetCreditsReward()));
            }
            if (result.GetScrapReward() > 0)
            {
                UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(
                        new ScrapModificationItem(result.GetScrapReward()));
            }
            Dictionary<string, int> cardRewards = result.CardRewards;
            // A reward key is looked up as both a card and a hero skill; a key matching both
            // produces two items.
            foreach (KeyValuePair<string, int> item in cardRewards)
            {
                CompressedCard c = AvailableCards.Instance.FindCardById(item.Key);
                HeroSkill hs = AvailableHeroSkills.Instance.FindSkillById(item.Key);
                if (c != null)
                {
                    UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(
                        new NewCardModificationItem(c, item.Value));
                }
                if (hs != null)
                {
                    UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(
                        new NewCardModificationItem(hs, item.Value));
                }
            }
        }

        /// <summary>
        /// Makes CloseConnection run once per GameManager.
        /// </summary>
        private bool _connectionClosed;

        /// <summary>
        /// Idempotent. It stops Update's connected section and closes the game socket if a
        /// controller exists.
        /// </summary>
        public void CloseConnection()
        {
            if (_connectionClosed)
                return;

            _connectionClosed = true;

            IsConnected = false;
            if (ConnectionHandler != null)
            {
                _connectionHandler.CloseGameConnection();
            }
        }

        public void OnCardDeploy()
        {

        }

        public void OnCardDestroy()
        {

        }

        /// <summary>
        /// Records the death in statistics, picks a default animation if none was given, removes
        /// the unit object and updates the Board model.
        /// </summary>
        public void OnUnitDestroy(Unit unit, string animId)
        {
            if (unit != null)
                SimpleSingleton<MatchStatistics>.Instance.SetMinionAsDead(unit.Id, _boardState.StepNumber);
            ScLogger.I("begin destroy unit", ScLogger.ModuleType.GameEvent);
            // Default death animation: units costing up to 5, or a null unit, get UNIT_DEATH_2;
            // cost 6 and up get UNIT_DEATH_3.
            if (animId == null)
            {
                if (unit == null || unit.Card.ManaCost <= 5)
                {
                    animId = "UNIT_DEATH_2";
                }
                else
                {
                    animId = "UNIT_DEATH_3";
                }
            }
            DestroyUnit(unit, animId);
            _boardState.DestroyUnit(unit);
            _boardState.Perfom();
            ScLogger.I("end destroy unit", ScLogger.ModuleType.GameEvent);
        }

        public void OnWeaponDestroy(Weapon weapon)
        {
            DestroyWeapon(weapon);
        }

        /// <summary>
        /// Hides and empties every hero weapon slot holding a weapon with that id.
        /// </summary>
        private void DestroyWeapon(Weapon weapon)
        {
            foreach (var hero in HeroesList)
            {
                if (hero.Weapon.Weapon != null && hero.Weapon.Weapon.Id == weapon.Id)
                {
                    hero.Weapon.gameObject.SetActive(false);
                    hero.Weapon.Weapon = null;
                }
            }
        }

        /// <summary>
        /// Starts the attack animation object for an attack action. Zero-time actions are skipped.
        /// Both sides' attack and defend counters are increased, the main target's damage animation
        /// is taken from the damage entry aimed at it, and every damage is passed along.
        /// </summary>
        public void OnAttack(AttackAction action)
        {
            ScLogger.I("begin attack", ScLogger.ModuleType.GameEvent);
            if (action.GetTime() == 0f)
                return;

            GameObject initiator = GetGameObjectByTargetID(action.TargetFrom);
            GameObject target = GetGameObjectByTargetID(action.TargetTo);
            BaseGameUnit gameUnit = initiator.GetComponent<BaseGameUnit>();
            BaseGameUnit gameUnitTarget = target.GetComponent<BaseGameUnit>();
            SimpleSingleton<MatchStatistics>.Instance.IncreaseMinionAttacksCounter(gameUnit.Id);
            SimpleSingleton<MatchStatistics>.Instance.IncreaseMinionDefendsCounter(gameUnitTarget.Id);
            // The Attack_rot prefab is placed on the board canvas and its ho_Mi_Anim_attack01
            // component is filled in.
            GameObject attack = ((GameObject)Instantiate(Resources.Load("Attack_rot")));
            attack.transform.parent = BoardGameObject.Canvas.transform;
            ho_Mi_Anim_attack01 ho_Mi_Anim_attack = attack.GetComponent<ho_Mi_Anim_attack01>();
            ho_Mi_Anim_attack.Enemy_MI = target;
            ho_Mi_Anim_attack.AnimType = action.AnimId;

            foreach (DamageAction da in action.Damages)
            {
                ho_Mi_Anim_attack01.DmgStruct dmg = new ho_Mi_Anim_attack01.DmgStruct();
                dmg.Value = da.Damage;
                dmg.DmgObjectId = da.Target;

                if (da.Target == action.TargetTo)
                    ho_Mi_Anim_attack.DamageAnimType = da.AnimId;

                ho_Mi_Anim_attack.Dmgs.Add(dmg);
            }
            ho_Mi_Anim_attack.GameUnit = gameUnit;
            ho_Mi_Anim_attack.GameUnitTarget = gameUnitTarget;
            // A ParentModifier is added to the attacker's nearest parent when it has none.
            ho_Mi_Anim_attack.Root_MI = gameUnit.NearestParent.GetComponent<ParentModifier>();
            if (ho_Mi_Anim_attack.Root_MI == null)
            {
                ho_Mi_Anim_attack.Root_MI = gameUnit.NearestParent.AddComponent<ParentModifier>();
            }
        }

        /// <summary>
        /// Fills the named slots effects read: initiator, initiator_hero and target. Each slot is
        /// set only when its id resolves, so unresolved ids simply leave the slot out.
        /// </summary>
        private EffectSkeletonInfo GetEffectSkeletonInfo(string targetId, string initiatorId)
        {
            var targetObj = GetGameObjectByTargetID(targetId);
            var initiatorObj = GetGameObjectByTargetID(initiatorId);
            var initiatorHero = GetHeroByTargetId(initiatorId);

            var result = new EffectSkeletonInfo();

            if (initiatorObj != null)
            {
                result.EntityObjects["initiator"] = new EffectParamContainer(initiatorObj);
            }

            if (initiatorHero != null)
            {
                result.EntityObjects["initiator_hero"] = new EffectParamContainer(initiatorHero);
            }

            if (targetObj != null)
            {
                result.EntityObjects["target"] = new EffectParamContainer(targetObj);
            }

            return result;
        }   

        /// <summary>
        /// Applies damage visually and in the model: the unit's Hp and the model stats both drop by
        /// the amount, and a damage number popup appears on the target for 2 s.
        /// </summary>
        public void OnDamage(string initiatorId, string targetId, string animId, int damageAmount)
        {
            var targetObj = GetGameObjectByTargetID(targetId);
            BaseGameUnit gameUnit = targetObj.GetComponent<BaseGameUnit>();
            if (gameUnit != null)
            {
                gameUnit.Hp -= damageAmount;
            }

            var statsChanger = _boardState.StatsChangerById(targetId);
            if (statsChanger != null)
            {
                statsChanger.HpStat -= damageAmount;
            }
            
            GameObject damagePopup = ((GameObject)Instantiate(Resources.Load("Enemy_point_mobile")));
            damagePopup.transform.parent = targetObj.transform;

            // Heroes get the popup 10 in front, other units 15 behind in z.
            if (gameUnit is GameHeroUnit)
            {
                damagePopup.transform.localPosition = new Vector3(0, 0, -10);
            }
            else
            {
                damagePopup.transform.localPosition = new Vector3(0, 0, 15);
            }
            damagePopup.transform.eulerAngles = new Vector3(0, 0, 0);
            damagePopup.GetComponent<BoomEffect>().InitWithValue(damageAmount);
            Destroy(damagePopup, 2f);
        }

        /// <summary>
        /// Plays the damage effect only for actions that ask for animation. Friendly targets also
        /// play se_damage keyed by their string id. The effect receives the damage parameters and
        /// the amount as numeric_param.
        /// </summary>
        public void OnDamage(DamageAction action)
        {
            if (!action.DoAnimation)
            {
                return;
            }

            if (IsFriendly(action.Target))
                UnitySingleton<AudioStorage>.Instance.PlayCardActionSound(GetStringIdByTargetId(action.Target), "se_damage");

            PlayEffect(
                action.Target, 
                action.AnimId, 
                GetEffectSkeletonInfo(action.Target, action.Initiator)
                .AddParam("damage_trigger", new EffectParamContainer(new DamageTrigger.DamageTriggerParams
                    {
                        Amount = action.Damage,
                        AnimId = action.AnimId,
                        InitiatorId = action.Initiator,
                        TargetId = action.Target,
                    }))
                .AddParam("numeric_param", new EffectParamContainer(action.Damage))
            );
        }

        /// <summary>
        /// Plays an energy effect unless energy effects are hidden or the action has no animation.
        /// </summary>
        public void OnEnergy(EnergyAction action)
        {
            if (_ignoreEnergyEffects || !action.DoAnimation)
            {
                return;
            }
            string targetP = string.Empty;

            // The energy display of the matching hero is passed as the target slot, through the
            // fixed keys player_energy or enemy_energy.
            var gameObjectTarget = GetGameObjectByTargetID(action.Target);

            if (gameObjectTarget == BoardGameObject.PlayerHeroPanel.Hero.gameObject)
            {
                targetP = "player_energy";
            }
            else
            {
                targetP = "enemy_energy";
            }

            PlayEffect(
                action.Target,
                action.AnimId,
                GetEffectSkeletonInfo(targetP, action.Initiator)
                    .AddParam("energy_trigger", new EffectParamContainer(new EnergyTrigger.EnergyTriggerParams
                    {
                        Amount = action.Energy,
                        AnimId = action.AnimId,
                        InitiatorId = action.Initiator,
                        TargetId = action.Target,
                    }))
            );
        }

        public void OnOverload()
        {

        }

        /// <summary>
        /// Plays the effect on the old object, updates the model, then redraws the unit object from
        /// the new unit data.
        /// </summary>
        public void OnTransformation(TransformationAction action)
        {
            PlayEffect(action.Target, action.AnimId, null);
            GameObject gameUnit = GetGameObjectByTargetID(action.Target);
            _boardState.ObjectChanged(action.Unit, action.Target);
            gameUnit.GetComponent<GameUnit>().UpdateUnit(gameUnit.GetComponent<GameUnit>().RelatedCompositeCard, action.Unit);
        }

        /// <summary>
        /// Updates a side's deck count after a draw and plays the deck animation. Local deck
        /// warnings appear once per game each: the first time the count changes to 1, and the first
        /// time it changes to 0.
        /// </summary>
        public void OnPullCard(CardsList cards, int sideTo, int deckSize, int count)
        {
            Timer.Start("On pull");
            if (count > 0) UnitySingleton<AudioStorage>.Instance.PlayCardReceive();

            // A warning needs the local side and a real change in count.
            bool showWarning = sideTo == PlayerIndex && HeroesList[sideTo].Deck.Count != deckSize;
            HeroesList[sideTo].Deck.Count = deckSize;
            HeroesList[sideTo].CardsCounter.text = deckSize + string.Empty;
            // An empty deck plays Error, one card left plays Warning, more plays Info.
            if (deckSize < 1)
            {
                if (showWarning && _showNoCardsWarning)
                {
                    _showNoCardsWarning = false;
                    ContextHelper.ShowContextHelp(ContextHelpType.SimplePhrase, ContextHelpMessageType.NoCardsLeft, CustomObject.Empty);
                }
                HeroesList[sideTo].Deck.PlayAnimation(VisualDeck.AnimType.Error);
            }
            else if (deckSize < 2)
            {
                if (showWarning && _showOneCardWarning)
                {
                    _showOneCardWarning = false;
                    ContextHelper.ShowContextHelp(ContextHelpType.SimplePhrase, ContextHelpMessageType.OneCardLeft, CustomObject.Empty);
                }
                HeroesList[sideTo].Deck.PlayAnimation(VisualDeck.AnimType.Warning);
            }
            else
            {
                HeroesList[sideTo].Deck.PlayAnimation(VisualDeck.AnimType.Info);
            }
            Timer.Stop();
        }

        public void OnShowHistory()
        {
            CardActivationController.RemoveCardActivationAnimation();
        }

        public void OnStartCardsChanged()
        {
            _isStartCardsChanged = true;
        }

        /// <summary>
        /// Poison has no initiator, so the target id fills both ids of the damage parameters and no
        /// initiator slot is set.
        /// </summary>
        public void OnPoisonDamage(PoisonAction action)
        {
            var targetObj = GetGameObjectByTargetID(action.Target);

            PlayEffect(
                action.Target,
                action.AnimId,
                GetEffectSkeletonInfo(action.Target, null)
                    .AddParam("damage_trigger", new EffectParamContainer(new DamageTrigger.DamageTriggerParams
                    {
                        Amount = action.Damage,
                        AnimId = action.AnimId,
                        InitiatorId = action.Target,
                        TargetId = action.Target,
                    }))
            );
        }

        public void Surrender()
        {
            ConnectionHandler.Surrender();
        }

        /// <summary>
        /// Records the returned unit as dead in statistics, finds its object if one exists and
        /// starts the return animation coroutine.
        /// </summary>
        public void OnReturnUnit(
            ReturnAction action)
        {
            Unit retUnit = action.Unit;

            if (retUnit != null)
                SimpleSingleton<MatchStatistics>.Instance.SetMinionAsDead(retUnit.Id, _boardState.StepNumber);

            GameCompositeCard gamePrefab = null;
            for (int i = 0; i < UnitsList.Count; ++i)
            {
                for (int j = 0; j < UnitsList[i].Count; ++j)
                {
                    if (UnitsList[i][j].Unit.Unit.Id != retUnit.Id)
                        continue;
                    
                    gamePrefab = UnitsList[i][j];
                    break;
                }
            }

            StartCoroutine(ReturnUnit(action, gamePrefab));
        }

        /// <summary>
        /// Returns a unit to a hand. It waits for its deploy to finish, takes it out of UnitsList
        /// and the model, shows a card version flying to the hand card or off the board, then
        /// destroys both objects and rebuilds that hand.
        /// </summary>
        private IEnumerator ReturnUnit(ReturnAction action, GameCompositeCard u)
        {

            var retUnit = action.Unit;
            var toHand = action.ToHand;
            var hero = GetHeroByTargetId(action.ToHeroId);

            // The hand generation is captured before any waiting, so a network hand refresh at any
            // later point ends the wait below.
            var handGeneration = _playerHandGeneration;
            
            if (u != null)
            {
                while (u.Unit.IsDeploying)
                {
                    yield return null;
                }
                var found = false;
                for (int i = 0; i < UnitsList.Count; ++i)
                {
                    for (int j = 0; j < UnitsList[i].Count; ++j)
                    {
                        if (UnitsList[i][j] == u)
                        {
                            UnitsList[i].RemoveAt(j);
                            found = true;
                            break;
                        }
                    }
                }
                // If the object left UnitsList during the wait, nothing more is done.
                if (!found)
                {
                    ScLogger.E("ReturnUnit> unit lost, cancel operation!");
                    yield break;
                }

                _boardState.DestroyUnit(retUnit);
                _boardState.Perfom();

                var cardObj = u.gameObject;
                var fieldObj = BoardGameObject.gameObject;
                // The unit goes to the opponent side when the target panel is not the local hero.
                // With no panel found, the unit's enemy visual decides.
                var enemy = hero != null ? hero != HeroesList[PlayerIndex].Hero.gameObject : u.EnemyUnit.gameObject.activeSelf;
                var playerHand = enemy ? BoardGameObject.EnemyHand : BoardGameObject.PlayerHand;

                // temporary solid card animation
                u.Unit.Effects.ClearEffects();
                u.Unit.Effects.CommitEffects(true);
                u.Unit.EffectsEnabled = false;
                // A card copy starts 1500 below the unit and is moved onto it after the rise.
                var solidCard = (GameObject)Instantiate(Resources.Load("CardsAndUnits/CardPrefab"));
                solidCard.name = "ReturnCard";
                solidCard.transform.parent = fieldObj.transform;
                solidCard.transform.position = cardObj.transform.position + new Vector3(0f, -1500f, 0f);
                var solidCardC = solidCard.GetComponent<GameCompositeCard>();
                {
                    solidCardC.Card.DisableHighlight();
                    solidCardC.Card.ActiveEffectBlocker = true;
                    solidCardC.Card.FactionEffectBlocker = true;
                    solidCardC.Card.PlayerIndex = u.PlayerIndex;
                    solidCardC.Card.index = u.Card.index;
                    solidCardC.UpdateGameCard(u.Unit.Unit.Card);
                }

                var fx = PlayEffect(cardObj, "fxa_unit_leave", null, 0f);

                u.Card.DisableHighlight();
                u.Card.ActiveEffectBlocker = true;
                u.Card.FactionEffectBlocker = true;
                u.Unit.HideStatus();

                // Enemy units turn their border 180 degrees over 0.4 s.
                if (enemy)
                {
                    var border = u.Unit.UnitBorder.transform;
                    var tw = HOTween.To(border, 0.4f, "localRotation", new Vector3(0f, 0f, -180f), true, EaseType.EaseInOutSine, 0);
                    NoSingleton<AnimationContainer>.Instance.PlayAnimation(u.Id, "rotation", tw);
                }
                
                // The unit rises 300 toward the camera in 0.8 s while fxa_unit_leave plays.
                var tween = HOTween.To(u.transform, 0.8f, "localPosition", new Vector3(0.0f, 0.0f, -300f), true, EaseType.EaseInOutQuad, 0.0f);
                NoSingleton<AnimationContainer>.Instance.PlayAnimation(u.Id, "position", tween);
                yield return tween.WaitForCompletion();

                var disabler = fx.GetComponent<ho_DisableParticleSystems>();
                if (disabler)
                    disabler.Action();

                solidCard.transform.position = cardObj.transform.position;

                if (u != null)
                {
                    u.Unit.gameObject.SetActive(false);
                }
                
                // A local return to hand waits up to 10 s for a network hand refresh, so the hand
                // card exists before the flight starts.
                if (!enemy)
                {
                    if (toHand)
                    {
                        // We trigger it when we receive showhand message but not always.
                        // In local game we receive message immediately so wait for it may
                        // wait a lot. We consider 'toHand' and decide if we need to wait.

                        float waitStarted = Time.time;
                        while (handGeneration == _playerHandGeneration)
                        {
                            if (Time.time > waitStarted + 10f) break;
                            yield return null;
                        }
                    }
                }

                // The target hand card is matched by HandId, only for the local side.
                GameCompositeCard handTarget = null;
                if (!enemy && u != null)
                {
                    foreach (Transform child in BoardGameObject.PlayerHand.transform)
                    {
                        var hcard = child.gameObject.GetComponent<GameCompositeCard>();
                        if (hcard.HandId == u.HandId)
                        {
                            handTarget = hcard;
                            break;
                        }
                    }
                }

                // Without a hand card the copy slides 500 off the board (down for the player, up
                // for the opponent) over 0.5 s. The unit object follows each update.
                if (handTarget == null)
                {
                    tween = HOTween.To(solidCardC.transform, 0.5f, "localPosition", new Vector3(0.0f, (!enemy) ? -500.0f : 500.0f, 0f), true, EaseType.EaseInOutQuad, 0.0f);
                    NoSingleton<AnimationContainer>.Instance.PlayAnimation(solidCardC.Id, "position", tween);
                    tween.ApplyCallback(CallbackType.OnUpdate, () =>
                    {
                        cardObj.transform.position = solidCard.transform.position;
                    });
                    yield return tween.WaitForCompletion();
                }
                else
                {
                    // With a hand card, position, rotation and scale blend into the hand card's
                    // over 0.5 s, driven by the phase value t from 0 to 1.
                    var v0 = solidCardC.gameObject.transform.position;
                    var q0 = solidCardC.gameObject.transform.rotation;
                    var s0 = solidCardC.gameObject.transform.localScale;
                    PhaseTimeController phase = new PhaseTimeController(PhaseControllerTimerMode.ScaledTime,
                        PhaseControllerWorkMode.Once, 0.5f);
                    while (phase.IsActive)
                    {
                        Single t = phase.getLaxitySlideFValue(1f);
                        solidCardC.transform.localScale = s0 + t * (handTarget.transform.localScale - s0);
                        solidCardC.transform.rotation = Quaternion.Lerp(q0, handTarget.transform.rotation, t);
                        solidCardC.transform.position = v0 + t * (handTarget.transform.position - v0);
                        cardObj.transform.position = solidCard.transform.position;
                        yield return null;
                    }
                }

                // Both objects are removed at once, before the hand is rebuilt.
                DestroyImmediate(solidCard);
                DestroyImmediate(cardObj);

                // fix ui not updated until act() called (workaround)
                ShowHand(enemy);
            }
            ScLogger.I("end return unit", ScLogger.ModuleType.GameEvent);
            yield break;
        }

        /// <summary>
        /// The turn-based block of hand cards, set by ChangeEndTurnButtonPosition.
        /// </summary>
        public void BlockCardsActivity(bool state)
        {
            foreach (GameCompositeCard card in _playerCardsList)
            {
                card.Card.ActiveEffectBlocker = state;
            }
        }
        public void BlockCardsActivityWithId(string id, bool state)
        {
            foreach (GameCompositeCard card in _playerCardsList)
            {
                if(card.Card.Id == id)
                    card.Card.ActiveEffectBlocker = state;
            }
        }
        /// <summary>
        /// Uses the separate TemporaryActiveEffectBlocker flag and leaves the turn-based blocker as
        /// it is. The unit variant below does the same.
        /// </summary>
        public void TemporaryBlockCardsActivity(bool state)
        {
            foreach (GameCompositeCard card in _playerCardsList)
            {
                card.Card.TemporaryActiveEffectBlocker = state;
            }
        }

        /// <summary>
        /// Covers only local units; UpdateUnit calls it on every unit update.
        /// </summary>
        public void BlockUnitsActivity(bool state)
        {
            foreach (GameCompositeCard card in _playerUnitsList)
            {
                card.Unit.ActiveEffectBlocker = state;
            }
        }

        public void TemporaryBlockUnitsActivity(bool state)
        {
            foreach (GameCompositeCard card in _playerUnitsList)
            {
                card.Unit.TemporaryActiveEffectBlocker = state;
            }
        }

        /// <summary>
        /// Blocks the local hero object itself.
        /// </summary>
        public void BlockAbilityActivity(bool state)
        {
            HeroesList[PlayerIndex].Hero.ActiveEffectBlocker = state;
        }

        /// <summary>
        /// Blocks each local ability slot.
        /// </summary>
        public void BlockHeroUnitActivity(bool state)
        {
            foreach (var ability in HeroesList[PlayerIndex].Ability)
            {
                ability.ActiveEffectBlocker = state;
            }
        }

        /// <summary>
        /// Plays the heal effect and spawns a heal_point object with the target id and amount.
        /// </summary>
        public void OnHeal(HealAction action)
        {
            PlayEffect(action.Target, action.AnimId, GetEffectSkeletonInfo(action.Target, action.Initiator));

            GameObject healObject = ((GameObject)Instantiate(Resources.Load("heal_point")));
            healObject.GetComponent<HealEffect>().InitEffect(action.Target, action.Heal);
        }

        /// <summary>
        /// Plays the psy charge effect on the hero at the given seat, with that seat's Psycharge
        /// display as initiator. Nothing plays without an animation id.
        /// </summary>
        public void OnPsyCharge(PsyChargeShiftAction action)
        {
            var targetObj = _heroesList[action.Index].Hero.gameObject;
            if (action.AnimId != null)
            {
                EffectSkeletonInfo info = new EffectSkeletonInfo();
                info.EntityObjects["initiator_hero"] = new EffectParamContainer(targetObj);
                if (targetObj == BoardGameObject.PlayerHeroPanel.Hero.gameObject)
                {
                    info.EntityObjects["initiator"] = new EffectParamContainer(BoardGameObject.PlayerHeroPanel.Hero.Psycharge.gameObject);
                }
                else
                {
                    info.EntityObjects["initiator"] = new EffectParamContainer(BoardGameObject.EnemyHeroPanel.Hero.Psycharge.gameObject);
                }
                EffectSkeleton fx = PlayEffect(targetObj, action.AnimId, info, 0f);
            }
        }

        /// <summary>
        /// Plays the effect on the target and moves it to the Firepower display of the matching
        /// hero.
        /// </summary>
        public void OnFirepower(FirepowerAction action)
        {
            GameObject targetObj = GetGameObjectByTargetID(action.Target);
            EffectSkeleton fx = PlayEffect(targetObj, action.AnimId, null, 0f);
            if (targetObj == BoardGameObject.PlayerHeroPanel.Hero.gameObject)
            {
                fx.transform.position = BoardGameObject.PlayerHeroPanel.Hero.Firepower.transform.position;
            }
            else
            {
                fx.transform.position = BoardGameObject.EnemyHeroPanel.Hero.Firepower.transform.position;
            }
        }

        public void OnSoak(SoakAction action)
        {
            PlayEffect(action.Target, action.AnimId, null);
        }

        /// <summary>
        /// Plays a permanent unit effect on the object for an id. Returns null when there is no
        /// animation id, no object, or no BaseGameUnit with Effects.
        /// </summary>
        private EffectSkeleton PlayEffect(string targetId, string animId, EffectSkeletonInfo info)
        {
            GameObject targetObj = GetGameObjectByTargetID(targetId);
            if (animId != null && targetObj != null)
            {
                BaseGameUnit gameUnit = targetObj.GetComponent<BaseGameUnit>();
                if (gameUnit != null && gameUnit.Effects != null)
                {
                    return gameUnit.Effects.ActivatePermanentUnitEffect(animId, info, 0f, false);
                }
            }
            return null;
        }

        /// <summary>
        /// Same rules as the id overload, for an object and with a start delay.
        /// </summary>
        private EffectSkeleton PlayEffect(GameObject obj, string animId, EffectSkeletonInfo info, float delay)
        {
            if (animId != null && obj != null)
            {
                BaseGameUnit gameUnit = obj.GetComponent<BaseGameUnit>();
                if (gameUnit != null && gameUnit.Effects != null)
                {
                    return gameUnit.Effects.ActivatePermanentUnitEffect(animId, info, delay, false);
                }
            }
            return null;
        }

        /// <summary>
        /// An effect with no targets plays on its initiator if it resolves to a unit; otherwise it
        /// plays once per target.
        /// </summary>
        public void OnEffect(EffectAction action)
        {
            if (action.Targets.Count == 0 && action.Initiator != null)
            {
                GameObject targetObj = GetGameObjectByTargetID(action.Initiator);
                if (targetObj != null)
                {
                    BaseGameUnit gameUnit = targetObj.GetComponent<BaseGameUnit>();
                    if (gameUnit != null)
                    {
                        PlayEffect(gameUnit.Id, action.AnimId, GetEffectSkeletonInfo(gameUnit.Id, action.Initiator));
                    }
                }
            }
            else
            {
                foreach (string target in action.Targets)
                {
                    PlayEffect(target, action.AnimId, GetEffectSkeletonInfo(target, action.Initiator));
                }
            }
        }

        public void OnDiscard(DiscardAction discardAction)
        {
        }

        /// <summary>
        /// Moves a unit or weapon to another side. A non-negative position moves the unit object
        /// and its model entry, sets the new board position, reparents and redraws it, plays the
        /// effect and lays units out. A negative position moves the weapon to the new owner.
        /// </summary>
        public void OnUnitChangeControl(AdjustUnitContolAction adjustUnitContolAction)
        {
            if (adjustUnitContolAction.TargetFrom.Position >= 0)
            {
                GameCompositeCard gameUnit = UnitsList[adjustUnitContolAction.TargetFrom.Side][adjustUnitContolAction.TargetFrom.Position];

                // The object and model lists are each inserted at the target before removal at the
                // source.
                UnitsList[adjustUnitContolAction.TargetTo.Side].Insert(adjustUnitContolAction.TargetTo.Position, gameUnit);
                UnitsList[adjustUnitContolAction.TargetFrom.Side].RemoveAt(
                    adjustUnitContolAction.TargetFrom.Position);
                    Unit unit =
                    _boardState.UnitsLists[adjustUnitContolAction.TargetFrom.Side][
                        adjustUnitContolAction.TargetFrom.Position];

                _boardState.UnitsLists[adjustUnitContolAction.TargetTo.Side].Insert(
                    adjustUnitContolAction.TargetTo.Position,
                    unit);
                _boardState.UnitsLists[adjustUnitContolAction.TargetFrom.Side].RemoveAt(
                    adjustUnitContolAction.TargetFrom.Position);
            
                gameUnit.Unit.SetBoardPosition(adjustUnitContolAction.TargetTo);

                GameObject field = HeroesList[adjustUnitContolAction.TargetTo.Side].Field;

                gameUnit.transform.parent = field.transform;
                gameUnit.UpdateGameUnit(gameUnit.Unit.Unit, adjustUnitContolAction.TargetTo.Side == PlayerIndex);
                PlayEffect(gameUnit.Id, adjustUnitContolAction.AnimId, null);

                CalculateUnitsPositions();
            }
            else
            {
                // The old weapon slot is hidden and the new owner's slot receives the weapon with
                // its own seat.
                PlayerInfoPanel previousOwner = HeroesList[adjustUnitContolAction.TargetFrom.Side];
                GameWeapon weapon = previousOwner.Weapon;
                weapon.gameObject.SetActive(false);

                PlayerInfoPanel newOwner = HeroesList[adjustUnitContolAction.TargetTo.Side];
                newOwner.Weapon.AddWeapon(weapon.Weapon, newOwner.Hero.PlayerIndex);
                newOwner.Weapon.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Shows the weapon slot of the given seat and installs the weapon.
        /// </summary>
        public void OnWeaponAdd(AddWeaponAction addWeaponAction)
        {
            HeroesList[addWeaponAction.Index].Weapon.gameObject.SetActive(true);
            HeroesList[addWeaponAction.Index].Weapon.AddWeapon(addWeaponAction.Weapon, addWeaponAction.Index);
        }

        /// <summary>
        /// Makes the next UpdateBoard rebuild unit objects from the model and closes selection
        /// mode.
        /// </summary>
        public void OnReconnect()
        {
            _invalidateBoardState = true;
            IsSelection = false;
        }

        /// <summary>
        /// Closes the socket directly, without CloseConnection's once-only guard or clearing
        /// IsConnected.
        /// </summary>
        public void DiconnectMessage()
        {
            ConnectionHandler.CloseGameConnection();
        }

        public bool BlockEndTurn
        {
            get { return _blockEndTurn; }
            set { _blockEndTurn = value; }
        }
        public bool IsGameFinished
        {
            get { return _gameFinished; }
        }

        /// <summary>
        /// Opens the choice overlay for a card's choice list. It rebuilds the overlay children (old
        /// ones are destroyed after the current frame), lays out the choices with green highlight
        /// at y 0, hides each choice card's Cross renderer and shows the banner with the localized
        /// card_choice text. It then hides the drag preview and calls OnEnergizeCallback.
        /// </summary>
        public void OnShowChoice(BaseGameUnit choiseCard)
        {
            EnergizeGameCard = choiseCard.RelatedCompositeCard;
            IsSelection = true;

            // While EnergizeGameCard is set, stage 4 boards leave this overlay open.
            StartHandGameObject.SetActive(true);
            List<GameObject> toDestroy = new List<GameObject>();
            foreach (Transform child in StartHandGameObject.transform)
            {
                toDestroy.Add(child.gameObject);
            }
            toDestroy.ForEach(delegate(GameObject child)
            {
                Destroy(child);
            });
            float cardSize = GetCardStartHandSize(EnergizeGameCard.Card.Card.ChoiseList.Count);
            float cardScale = GetCardStartHandScale(EnergizeGameCard.Card.Card.ChoiseList.Count);

            float offset = GetStartHandOffset(EnergizeGameCard.Card.Card.ChoiseList.Count);
            _playerStartHandCards.Clear();
            for (int i = 0; i < EnergizeGameCard.Card.Card.ChoiseList.Count; ++i)
            {
                GameObject card = ((GameObject)Instantiate(Resources.Load("CardsAndUnits/CardPrefab")));
                GameCompositeCard gameCard = card.GetComponent<GameCompositeCard>();
                card.transform.parent = StartHandGameObject.transform;
                card.transform.localPosition = new Vector3((i) * (cardSize) - offset, 0, -10);

                card.transform.localScale = new Vector3(cardScale * 2, cardScale * 2, 1);
                gameCard.Card.index = i;
                gameCard.Card.PlayerIndex = PlayerIndex;
                gameCard.UpdateGameCard(EnergizeGameCard.Card.Card.ChoiseList[i]);
                gameCard.Card.ActiveEffect.SetCurrentMaterial(EnergizeGameCard.Card.Card.ChoiseList[i].Faction, true, false, HighlightElement.Colors.Green);
                gameCard.Card.isChoiseEventCard = true;
                ((MeshRenderer)gameCard.Card.Cross.GetComponentInChildren(typeof(MeshRenderer))).enabled = false;
                _playerStartHandCards.Add(gameCard);
            }

            GameObject phaseLeft = (GameObject)Instantiate(Resources.Load("KeepOrReplace"));
            // The banner's SetStringToTextComponent is removed before its text is set to
            // card_choice.
            UnityEngine.Object.DestroyImmediate(phaseLeft.GetComponentInChildren<SetStringToTextComponent>());
            phaseLeft.GetComponentInChildren<Text>().text = SimpleSingleton<Strings>.Instance.GetString("card_choice");
            phaseLeft.transform.parent = StartHandGameObject.transform;
            phaseLeft.transform.localEulerAngles = new Vector3(0, 0, 0);
            phaseLeft.transform.localPosition = new Vector3(0, 600f, -10);
            phaseLeft.transform.localScale = new Vector3(1, 1, 1);

            DraggablePreview.gameObject.SetActive(false);
            if (OnEnergizeCallback != null)
            {
                OnEnergizeCallback();
            }
        }

        /// <summary>
        /// Shows a selection overlay for a selection event. It releases input first, then builds
        /// the cards like OnShowChoice, marked as selection event cards, without setting
        /// EnergizeGameCard.
        /// </summary>
        public void OnCardSelectionEvent(SelectionEvent hand)
        {
            _gameInputManager.ReleaseInput();
            ScLogger.I("Card Selection", ScLogger.ModuleType.GameEvent);
            IsSelection = true;

            StartHandGameObject.SetActive(true);
            List<GameObject> toDestroy = new List<GameObject>();
            foreach (Transform child in StartHandGameObject.transform)
            {
                toDestroy.Add(child.gameObject);
            }
            toDestroy.ForEach(delegate(GameObject child)
            {
                Destroy(child);
            });
            float cardSize = GetCardStartHandSize(hand.CardsList.Count);
            float cardScale = GetCardStartHandScale(hand.CardsList.Count);

            float offset = GetStartHandOffset(hand.CardsList.Count);
            _playerStartHandCards.Clear();
            for (int i = 0; i < hand.CardsList.Count; ++i)
            {
                GameObject card = ((GameObject)Instantiate(Resources.Load("CardsAndUnits/CardPrefab")));
                GameCompositeCard gameCard = card.GetComponent<GameCompositeCard>();
                card.transform.parent = StartHandGameObject.transform;
                card.transform.localPosition = new Vector3((i) * (cardSize) - offset, 0, -10);

                card.transform.localScale = new Vector3(cardScale * 2, cardScale * 2, 1);
                gameCard.Card.index = i;
                gameCard.Card.PlayerIndex = PlayerIndex;
                gameCard.UpdateGameCard(hand.CardsList[i]);
                gameCard.Card.ActiveEffect.SetCurrentMaterial(hand.CardsList[i].Faction, true, false, HighlightElement.Colors.Green);
                gameCard.Card.isSelectionEventCard = true;
                _playerStartHandCards.Add(gameCard);
            }

            GameObject phaseLeft = (GameObject)Instantiate(Resources.Load("KeepOrReplace"));
            UnityEngine.Object.DestroyImmediate(phaseLeft.GetComponentInChildren<SetStringToTextComponent>());
            phaseLeft.GetComponentInChildren<Text>().text = SimpleSingleton<Strings>.Instance.GetString("card_choice");
            phaseLeft.transform.parent = StartHandGameObject.transform;
            phaseLeft.transform.localEulerAngles = new Vector3(0, 0, 0);
            phaseLeft.transform.localPosition = new Vector3(0, 600f, -10);
            phaseLeft.transform.localScale = new Vector3(1, 1, 1);
        }

        /// <summary>
        /// Picks the next scene. Tutorials go home. Spectators go back to ModeSelectionScene if
        /// they came from there, home otherwise. Raids go to RaidScene. Friend matches go home and
        /// others to ModeSelectionScene.
        /// </summary>
        public void LeaveGameScene()
        {
            if (SimpleSingleton<TutorialsController>.Instance.IsTutorialActive())
                UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
            else if (IsSpectator)
            {
                if (UnitySingleton<SceneLoader>.Instance.OldSceneName == "ModeSelectionScene")
                    UnitySingleton<SceneLoader>.Instance.GoToNextScene("ModeSelectionScene");
                else
                    UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
            }
            
            else if (RaidFlag)
            {
                UnitySingleton<SceneLoader>.Instance.GoToNextScene("RaidScene");
            }
            else
            {
                var matchCancel = (MatchCancel)SimpleSingleton<GlobalManager>.Instance.Requests["cancelbattle"];
                bool friendMatch = false;
                if (matchCancel.OpponentUserState != null)
                {
                    // A match counts as a friend match when the opponent is known and either no
                    // room id was stored and the menu's last room equals the cached friend room,
                    // or the room id equals the friend room on a small screen.
                    friendMatch = (string.IsNullOrEmpty(RoomId) &&
                        MainMenuManager.Instance.LastRoomId == SimpleSingleton<FriendRoomCache>.Instance.GetFriendRoom(matchCancel.OpponentUserState.Uid)) ||
                        (RoomId == SimpleSingleton<FriendRoomCache>.Instance.GetFriendRoom(matchCancel.OpponentUserState.Uid) && Versions.IsSmallScreen);
                }
                if (friendMatch)
                {
                    UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
                }
                else
                {
                    UnitySingleton<SceneLoader>.Instance.GoToNextScene("ModeSelectionScene");
                }
            }
            MainMenuManager.Instance.CheckLock();
        }

        /// <summary>
        /// Surrenders, closes the connection and resets the menu's searching status.
        /// </summary>
        public void LeaveGame()
        {
            ConnectionHandler.Surrender();
            CloseConnection();
            MainMenuManager.Instance.SetLookingForGameStatus(false, true, false);
        }

        /// <summary>
        /// Settles a card played with the given id. The matching dragged card is hidden and the
        /// hand laid out again. Every local unit built from that card is removed from both lists
        /// and destroyed, and the card object for that id, if one resolves, shows its model,
        /// description, mana and name again.
        /// </summary>
        public void OnPutCard(string signature)
        {
            foreach (GameCompositeCard card in DeployUnitCardList)
            {
                if (card.Id == signature)
                {
                    DeployUnitCardList.Remove(card);
                    card.gameObject.SetActive(false);
                    ShowHand(false);
                    break;
                }
            }
            for (int i = UnitsList[PlayerIndex].Count - 1; i >= 0; --i)
            {
                if (UnitsList[PlayerIndex][i].Unit.Unit.Card.Id == signature)
                {
                    GameCompositeCard c = UnitsList[PlayerIndex][i];
                    c.Unit.WaitingForServerResponse = false;
                    UnitsList[PlayerIndex].RemoveAt(i);
                    _boardState.UnitsLists[PlayerIndex].RemoveAt(i);
                    DestroyImmediate(c.gameObject);
                }
            }
            GameObject obj = GetGameObjectByTargetID(signature);
            if (obj != null)
            {
                GameCompositeCard card = obj.GetComponent<GameCompositeCard>();
                if (card != null)
                {
                    card.Card.CardModelCurrent.SetActive(true);
                    card.Card.Description.gameObject.SetActive(true);
                    card.Card.Mana.gameObject.SetActive(true);
                    card.Card.Name.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Shows the spectator counter only for a positive count.
        /// </summary>
        public void UpdateSpectatorCount(int count)
        {
            if (count > 0)
            {
                BoardGameObject.SpectatorGameObject.SetActive(true);
                BoardGameObject.SpectatorGameObject.GetComponentInChildren<Text>().text = string.Empty + count;
            }
            else
            {
                BoardGameObject.SpectatorGameObject.SetActive(false);
            }
        }

        public void HideEnergy()
        {
            BoardGameObject.EnemyHeroPanel.Hero.HideEnergyBar();
            BoardGameObject.PlayerHeroPanel.Hero.HideEnergyBar();
        }

        /// <summary>
        /// Sets a flag that makes OnEnergy skip its effects for the rest of the match.
        /// </summary>
        public void HideEnergyEffects()
        {
            _ignoreEnergyEffects = true;
        }

        /// <summary>
        /// Hides the ability effect on every module slot of both heroes.
        /// </summary>
        public void HideModules()
        {
            foreach (var module in BoardGameObject.EnemyHeroPanel.Ability)
            {
                module.HideGameAbilityEffect();
            }
            foreach (var module in BoardGameObject.PlayerHeroPanel.Ability)
            {
                module.HideGameAbilityEffect();
            }
        }
    }
}
