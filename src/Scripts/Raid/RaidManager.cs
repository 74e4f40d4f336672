using System;
using System.Collections.Generic;
using Assets.Dependencies;
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.MonoBehaviourSimulation;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Game.Interfaces;

//ОТВЕЧАЕТ ЗА КОНТРОЛЬ, ЗАПУСК/ОСТАНОВ, СБОРКУ КОЛОДЫ И ТД

namespace Assets.Scripts.Raid
{
  /// <summary>
  /// Singleton that drives the raid flow on the client. It polls every update tick and asks the
  /// server only for data that is still missing. Each outgoing request is guarded by its own
  /// InProgress flag, so the same request is never sent twice while one is pending.
  /// </summary>
  public class RaidManager : SimpleSingleton<RaidManager>, IUpdatable
  {
    #region Event Delegates
    public delegate void CardsChangedDelegate(List<IResponse> cards);
    /// <summary>
    /// Raised with null whenever the raid state resets or the connection drops.
    /// </summary>
    public event CardsChangedDelegate CardsChanged;

    public delegate void MapChangedDelegate(RaidMap map);
    public event MapChangedDelegate MapChanged;

    public delegate void DeckChangedDelegate(Deck deck);
    public event DeckChangedDelegate DeckChanged;


    #endregion
    private bool _subscribed;
    private RewardCollection _finalRewards;
    private RaidMap _map;
    private Deck _deck;

    public RaidManager()
    {
      // Starts from the disconnected state. This sets the state to Unknown, which clears cards,
      // deck and map and installs fresh raidwin and raidloss request objects. Note that this
      // replaces the empty Cards list from the field initializer with null.
      OnDisconnect(CustomObject.Empty);
      UnitySingleton<MonoBehaviourMessagesManager>.Instance.Subscribe(this);
      GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.MainSocketDisconnect, OnDisconnect);
    }

    private RaidState _currentState { get; set; }
    public RaidState CurrentState
    {
      get { return _currentState; }
      set
      {
        _currentState = value;
        // Leaving a raid (Unknown or NotStarted) wipes all per-raid data. The win and loss
        // requests are replaced with new objects so the rewards of a finished raid are not
        // reported again for the next one. Each assignment raises its change event.
        if (_currentState == RaidState.Unknown || _currentState == RaidState.NotStarted)
        {
          Cards = null;
          Deck = null;
          Map = null;
          IsDeckCreationCanBeFinished = false;
          SimpleSingleton<GlobalManager>.Instance.Requests["raidloss"] = new RaidLoss();
          SimpleSingleton<GlobalManager>.Instance.Requests["raidwin"] = new RaidWin();
          _finalRewards = null;
          LookingForGameInProgress = false;
        }
      }
    }
    private List<IResponse> _cards = new List<IResponse>();
    public List<IResponse> Cards
    {
      get { return _cards; }
      set
      {
        _cards = value;
        OnCardsChanged(_cards);
      }
    }

    public bool SelectingHero
    {
      // Hero selection is inferred from the offered items. If the first entry is a Hero, the whole
      // offer is treated as a hero choice.
      get { return Cards != null && Cards.Count > 0 && Cards[0] is Hero; }
    }

    public RaidMap Map
    {
      get { return _map; }
      set
      {
        _map = value;
        OnMapChanged(_map);
      }
    }

    public Deck Deck
    {
      get { return _deck; }
      set
      {
        _deck = value;
        OnDeckChanged(_deck);
      }
    }

    public bool IsDeckCreationCanBeFinished { get; set; }
    public bool LookingForGameInProgress { get; set; }
    public bool RaidWin { get; set; }

    public RewardCollection FinalRewards
    {
      get { return _finalRewards; }
      set { _finalRewards = value; }
    }

    /// <summary>
    /// Returns the live deck reference, not a copy, so changes made by the caller affect the raid
    /// deck.
    /// </summary>
    public Deck GetCollection()
    {
      return _deck;
    }

    protected virtual void OnDeckChanged(Deck deck)
    {
      DeckChangedDelegate handler = DeckChanged;
      if (handler != null) handler(deck);
    }

    protected virtual void OnCardsChanged(List<IResponse> cards)
    {
      CardsChangedDelegate handler = CardsChanged;
      if (handler != null) handler(cards);
    }

    protected virtual void OnMapChanged(RaidMap map)
    {
      MapChangedDelegate handler = MapChanged;
      if (handler != null) handler(map);
    }

    #region IUpdatable implementation
    /// <summary>
    /// Called by the message manager on each tick after the constructor subscribes this object.
    /// </summary>
    public void UpdateT(float deltaTime)
    {
      UpdateState();
    }
    #endregion

    private void OnDisconnect(CustomObject unused)
    {
      // Setting Unknown already performs the full reset in the CurrentState setter. The
      // assignments below repeat it and raise the change events a second time.
      CurrentState = RaidState.Unknown;
      Cards = null;
      Map = null;
      Deck = null;
      LookingForGameInProgress = false;
      IsDeckCreationCanBeFinished = false;
    }

    //НАЧАТЬ РЕЙД
    public void StartRaid(string orderId, string signature)
    {
      //Проверяем был запущен ли в игре менеджер
      if (!UnitySingleton<MainMenuManager>.HasInstance()) return;
      //если текущий обьект состояния равен не стартовал то
      if (CurrentState != RaidState.NotStarted) return;
      //если время запроса еще не закончилось то
      if (SimpleSingleton<GlobalManager>.Instance.Requests["out.startraid"].InProgress) return;
      SimpleSingleton<GlobalManager>.Instance.Requests["out.startraid"].InProgress = true;
      UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.StartRaid(orderId, signature);
    }

    //ОСТАНОВИТЬ РЕЙД
    public void StopRaid()
    {
      //Проверяем был запущен ли в игре менеджер
      if (!UnitySingleton<MainMenuManager>.HasInstance()) return;
      //если текущий обьект состояния равен стартовал то
      if (CurrentState == RaidState.NotStarted) return;
      //если время запроса еще не закончилось то
      if (SimpleSingleton<GlobalManager>.Instance.Requests["out.stopraid"].InProgress) return;
      SimpleSingleton<GlobalManager>.Instance.Requests["out.stopraid"].InProgress = true;
      UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.StopRaid();
    }

    //СОТРУДНИЧЕСТВО ИГРОКА И СЕРВЕРА
    //1.СБОРКА ДЕК
    //ВЫБОР КАРТ / МОДУЛЕЙ / ГЕРОЕВ
    public void RaidChoice()
    {
      //Проверяем был запущен ли в игре менеджер
      if (!UnitySingleton<MainMenuManager>.HasInstance()) return;
      var available = SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"] as AvailableCards;
      //если карты еще не загрузились то
      if (available.IsLoaded == false) return;
      var myHero = SimpleSingleton<GlobalManager>.Instance.Requests["out.myheroes"] as AvailableHeroes;
      //если герои еще не загрузились то
      if (myHero.IsLoaded == false) return;
      //Если запрос карт для отряда в процессе ожидания то
      if (SimpleSingleton<GlobalManager>.Instance.Requests["out.raidchoice"].InProgress) return;
      SimpleSingleton<GlobalManager>.Instance.Requests["out.raidchoice"].InProgress = true;
      UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RaidChoice();
    }

    //КАРТА РЕЙДА
    public void RaidMap()
    {
      //Проверяем был запущен ли в игре менеджер
      if (!UnitySingleton<MainMenuManager>.HasInstance()) return;
      //если текущее состояние не рейд то
      if (CurrentState != RaidState.Playing) return;
      //Если запрос карты для отряда в процессе ожидания то
      if (SimpleSingleton<GlobalManager>.Instance.Requests["out.raidmap"].InProgress) return;
      SimpleSingleton<GlobalManager>.Instance.Requests["out.raidmap"].InProgress = true;
      UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RaidMap();
    }

    //ЗАВЕРШИТЬ ВЫБОР
    public void RaidFinalizeChoice()
    {
      //Проверяем был запущен ли в игре менеджер
      if (!UnitySingleton<MainMenuManager>.HasInstance()) return;
      // Finalizing is only allowed while the deck is being picked.
      if (CurrentState != RaidState.SelectingDeck) return;
      //Если запрос финализации выбора для отряда в процессе ожидания то
      if (SimpleSingleton<GlobalManager>.Instance.Requests["out.finalizechoice"].InProgress) return;
      SimpleSingleton<GlobalManager>.Instance.Requests["out.finalizechoice"].InProgress = true;
      UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RaidFinalizeChoice();
    }

    //ВЫБРАТЬ
    public void RaidMakeChoice(string uid)
    {
      //Проверяем был запущен ли в игре менеджер
      if (!UnitySingleton<MainMenuManager>.HasInstance()) return;
      if (CurrentState != RaidState.SelectingDeck) return;
      //Если запрос выбора для отряда в процессе ожидания то
      if (SimpleSingleton<GlobalManager>.Instance.Requests["out.raidmakechoice"].InProgress) return;
      SimpleSingleton<GlobalManager>.Instance.Requests["out.raidmakechoice"].InProgress = true;
      // The local deck is updated before the server answers, so the UI shows the pick at once. A
      // uid matching none of the three types changes nothing but the sort.
      if (Deck != null)
      {
        var obj = RaidChoiceUtils.GetObjectByUid(uid);
        if (obj is CompressedCard) Deck.AddCard(obj as CompressedCard, true);
        if (obj is HeroSkill) Deck.AddModule(obj as HeroSkill, true);
        if (obj is Hero) Deck.Hero = obj as Hero;
        Deck.SortByMana();
        // The deck is changed in place, which does not go through the Deck setter, so the event
        // has to be raised by hand.
        OnDeckChanged(Deck);
      }
      UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RaidMakeChoice(uid);
    }

    //2.КОНТРОЛЬ
    //ПЕРЕДВИГАЙТЕСЬ
    public void RaidMove(string uid)
    {
      //Проверяем был запущен ли в игре менеджер
      if (!UnitySingleton<MainMenuManager>.HasInstance()) return;
      if (CurrentState != RaidState.Playing) return;
      //Если запрос передвижения для отряда в процессе ожидания то
      if (SimpleSingleton<GlobalManager>.Instance.Requests["out.raidmove"].InProgress) return;
      SimpleSingleton<GlobalManager>.Instance.Requests["out.raidmove"].InProgress = true;
      UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RaidMove(uid);
    }

    //ПИНГ
    public void RaidPing()
    {
      //Проверяем был запущен ли в игре менеджер
      if (!UnitySingleton<MainMenuManager>.HasInstance()) return;
      if (CurrentState != RaidState.Playing) return;
      //Если запрос пинга для отряда в процессе ожидания то
      if (SimpleSingleton<GlobalManager>.Instance.Requests["out.pingraid"].InProgress) return;
      SimpleSingleton<GlobalManager>.Instance.Requests["out.pingraid"].InProgress = true;
      UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RaidPing();
    }

    //ПОИСК ИГРЫ
    public void Play()
    {
      //Проверяем был запущен ли в игре менеджер
      if (!UnitySingleton<MainMenuManager>.HasInstance()) return;
      if (CurrentState != RaidState.Playing) return;
      if (SimpleSingleton<GlobalManager>.Instance.Requests["out.raidsearchgame"].InProgress) return;
      SimpleSingleton<GlobalManager>.Instance.Requests["out.raidsearchgame"].InProgress = true;
      // The search timer starts before the request, so the measured wait includes the round trip.
      SimpleSingleton<SearchGameTime>.Instance.Start();
      UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchRaidGame();
      // This is set only after the search request is sent. It is cleared when the state returns to
      // Unknown or NotStarted.
      LookingForGameInProgress = true;
    }

    //ОСТАНОВИТЬ ПОИСК
    public void StopSearch()
    {
      //Проверяем был запущен ли в игре менеджер
      if (!UnitySingleton<MainMenuManager>.HasInstance()) return;
      // Unlike the other requests, this one has no state check and no InProgress guard. It is sent
      // on every call.
      UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.StopSearchGame();
    }

    //ПОЛУЧИТЬ КОЛОДУ РЕЙДА
    public void UpdateDeck()
    {
      //Проверяем был запущен ли в игре менеджер
      if (!UnitySingleton<MainMenuManager>.HasInstance()) return;
      var available = SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"] as AvailableCards;
      //Проверяем загрузились карты или еще нет
      if (available.IsLoaded == false) return;
      var myHero = SimpleSingleton<GlobalManager>.Instance.Requests["out.myheroes"] as AvailableHeroes;
      if (myHero.IsLoaded == false) return;
      //Если запрос коллекции рейда в процессе ожидания то
      if (SimpleSingleton<GlobalManager>.Instance.Requests["out.getraidcollection"].InProgress) return;
      SimpleSingleton<GlobalManager>.Instance.Requests["out.getraidcollection"].InProgress = true;
      //COMMAND = GET_RAID_COLLECTION
      UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetRaidCollection();
    }

    //Метод обновления
    private void UpdateState()
    {
      // Polled every tick. Unknown asks for choices to learn where the raid stands. SelectingDeck
      // fetches missing cards and deck, Playing fetches a missing map and deck, and NotStarted
      // waits for StartRaid.
      switch (CurrentState)//Текущее состояние равно...
      {
        case RaidState.Unknown://ЕСЛИ ЭТО НЕИЗВЕСТНО
          RaidChoice();
          break;
        case RaidState.NotStarted:
          break;
        case RaidState.SelectingDeck:
          // Only null triggers a request. An empty list counts as already received, so it is not
          // asked for again.
          if (Cards == null) RaidChoice();//ЕСЛИ ЭТО КАРТЫ
          if (Deck == null) UpdateDeck();//ЕСЛИ ЭТО КОЛОДА         
          break;
        case RaidState.Playing:
          if (Map == null) RaidMap();//ЕСЛИ ЭТО КАРТА
          if (Deck == null) UpdateDeck();//ЕСЛИ ЭТО КОЛОДА        
          break;
      }
    }

    //АНАЛИТИКА КОНЦА ПОЛУЧЕНА РЕЙДОВАЯ НАГРАДА ЗА ПОБЕДУ ИЛИ ПОРАЖЕНИЕ
    public void RaidEndEvent()
    {
      var state = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
      RewardCollection reward;
      // This reads the same singleton instance as this object. The RaidWin flag picks which stored
      // result supplies the reward.
      if (SimpleSingleton<RaidManager>.Instance.RaidWin)
        reward = ((RaidWin)SimpleSingleton<GlobalManager>.Instance.Requests["raidwin"]).TotalReward;
      else
        reward = ((RaidLoss)SimpleSingleton<GlobalManager>.Instance.Requests["raidloss"]).TotalReward;
      // A deck without a hero counts as invalid for analytics. Every deck field is then sent as an
      // empty list, an empty string or 0 instead.
      bool isDeckValid = _deck != null && _deck.Hero != null;
      // Battles played is victories plus defeats, for example 3 wins and 2 losses send 5. The
      // planet counts fall back to 0 when no map was loaded.
      ConcreteAnalyticsEvents.RaidEndClient(reward.Victories + reward.Defeats, reward.Victories, reward.Defeats, !isDeckValid ? new List<string>() : _deck.CardsIdList, !isDeckValid ? new List<string>() : _deck.ModulesIdList, !isDeckValid ? new List<string>() : _deck.ModulesName, !isDeckValid ? new List<string>() : _deck.ModulesTypes, !isDeckValid ? new List<int>() : _deck.ModulesCost, !isDeckValid ? new List<int>() : _deck.ModulesRarity, !isDeckValid ? string.Empty : _deck.Hero.Faction, !isDeckValid ? string.Empty : _deck.Hero.UniqueId, state.Rank, state.Stars, state.Elo, !isDeckValid ? 0f : _deck.AverageSupplyCost, reward.GetScrapReward(), reward.GetCardsCount(), reward.GetCreditsReward(), reward.LiberatedPlanets, _map != null ? _map.EasyLiberatedPlanets : 0, _map != null ? _map.HardLiberatedPlanets : 0);
    }
  }
}
