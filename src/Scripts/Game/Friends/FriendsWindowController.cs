/*
 * A window that persists across scene loads and shows one of four lists: friends, Steam users, the
 * nearby online counters, or banned users. The rows are reusable items in a toggle group. Each tab
 * handler fills rows from response objects cached in GlobalManager.Instance.Requests under string
 * keys, then sets whether the add and remove buttons can be used. ManageFriendsPrefabs must run
 * before rows are filled, because it grows the child pool, hides and lays out every child, and the
 * fill loops then re-show only the first N. GetFriends calls Init and UpdateFriend when its data
 * changes, and the uid-to-row dictionary built by Init lets UpdateFriend redraw and move a single
 * row.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.UI.Core.Stacking;
using Assets.Scripts.UI.SceneContollers.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Friends
{
  public class FriendsWindowController : PopupSceneRoot
  {
    public GameObject CaptionText;
    public Text TotalOnlineText;
    public FriendInfo FriendPrefab;
    public Button AddFriendButton;
    public Button RemoveFriendButton;
    public ToggleGroup FriendsList;
    public Toggle NearToggle;
    public RectTransform ListBorder;
    public Toggle FriendsToggle;
    public Toggle FacebookToggle;
    public Toggle BlacklistToggle;
    public FriendInfo Player;
    public FriendInfo LastOpponent;
    public GameObject NoFriendsGameObject;
    public ChatOnline OnlineInfoObject;
    public GameObject FriendsScrollGameObject;

    /// <summary>
    /// Row height in layout units. Rows start three quarters of an item below the top, so with 100,
    /// row j sits at y = -75 - 100*j and the content height for n rows is 75 + 100*n.
    /// </summary>
    [SerializeField]
    private float _friendItemSize = 100f;

    private float _timer;
    private bool _initialized;
    /// <summary>
    /// Maps a friend uid to its row. Only Init rebuilds it, on the friends tab, and UpdateFriend
    /// reads it. Dictionary.Add throws on a repeated uid, and GetFriends.Init and AddFriend both
    /// skip repeats.
    /// </summary>
    private readonly Dictionary<string, FriendInfo> _friendsDictionary = new Dictionary<string, FriendInfo>();
    /// <summary>
    /// Captured once, in the first OnConstruct. Init moves FriendsToggle to the Facebook toggle's
    /// original slot and NearToggle to FriendsToggle's original slot.
    /// </summary>
    private Vector2 _firstTogglePosition;
    private Vector2 _secondTogglePosition;

    /// <summary>
    /// Takes whatever element is on top of the shared UiElementsStack instead of creating one.
    /// ReleaseUiElement is empty, so this window never releases it.
    /// </summary>
    protected override IStackableUiElement CreateUiElement()
    {
      return SimpleSingleton<UiElementsStack>.Instance.PeekUiElement();
    }

    protected override void ReleaseUiElement(IStackableUiElement uiElement)
    {
    }

    /// <summary>
    /// DontDestroyOnLoad runs on every call, but positions are captured only the first time. Init
    /// calls this method too, so the guard stops later calls from recapturing toggles that Init has
    /// already moved.
    /// </summary>
    protected override void OnConstruct()
    {
      DontDestroyOnLoad(gameObject);
      if (_initialized) return;
      _initialized = true;

      _firstTogglePosition = FacebookToggle.GetComponent<RectTransform>().anchoredPosition;
      _secondTogglePosition = FriendsToggle.GetComponent<RectTransform>().anchoredPosition;
    }

    public void CloseWindowClick()
    {
      UnitySingleton<ChatController>.Instance.CloseFriendsPopup();
    }

    public void Close()
    {
      ClosePopup();
    }

    public void AddFriendClick()
    {
      UnitySingleton<ChatController>.Instance.ShowAddFriendPopup();
    }

    public void RemoveFriendClick()
    {
      UnitySingleton<ChatController>.Instance.ShowRemoveFriendPopup();
    }

    /// <summary>
    /// Each tab handler does nothing unless its own toggle is on. Add and remove stay usable only
    /// on the friends tab.
    /// </summary>
    public void FriendsClick()
    {
      if (FriendsToggle.isOn)
      {
        Init();
        RemoveFriendButton.interactable = true;
        AddFriendButton.interactable = true;
      }
    }

    public void FacebookClick()
    {
      if (FacebookToggle.isOn)
      {
        InitSteamPlayers();
        RemoveFriendButton.interactable = false;
        AddFriendButton.interactable = false;
      }
    }

    public void NearbyClick()
    {
      if (NearToggle.isOn)
      {
        InitNearPlayers();
        RemoveFriendButton.interactable = false;
        AddFriendButton.interactable = false;
      }
    }

    public void BlacklistClick()
    {
      if (BlacklistToggle.isOn)
      {
        InitBlacklist();
        RemoveFriendButton.interactable = false;
        AddFriendButton.interactable = false;
      }
    }

    /// <summary>
    /// Builds rows from the GetBanUsers ban list, passing a second true flag to FriendInfo.Init.
    /// With an empty list no row is shown, the content height is three quarters of an item (75 by
    /// default), and the no_banned_users text appears.
    /// </summary>
    public void InitBlacklist()
    {
      var users = Assets.Scripts.Game.Data.BlackList.GetBanUsers.Instance.BanList;
      ManageFriendsPrefabs(users.Count);

      var j = 0;
      foreach (var user in users)
      {
        FriendsList.transform.GetChild(j).gameObject.SetActive(true);
        FriendsList.transform.GetChild(j).GetComponent<FriendInfo>().IsNear = false;
        FriendsList.transform.GetChild(j).GetComponent<FriendInfo>().IsFriend = false;
        FriendsList.transform.GetChild(j).GetComponent<FriendInfo>().Init(user, true, true);

        j++;
      }

      FriendsList.GetComponent<RectTransform>().sizeDelta =
        new Vector2(FriendsList.GetComponent<RectTransform>().sizeDelta.x,
          _friendItemSize * 3 / 4 + users.Count * _friendItemSize);
      // OnlineInfo runs before the placeholder lines because UpdateOnline sets the placeholder
      // from the friends total. The next two lines then replace that with the ban list's own text
      // and count.
      OnlineInfo();
      NoFriendsGameObject.GetComponent<Text>().text = LocalizationHelper.GetString("no_banned_users");
      NoFriendsGameObject.SetActive(users.Count <= 0);
      OnlineInfoObject.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the UserState of the first toggle that is on in the group, or null when none is
    /// selected.
    /// </summary>
    public UserState SelectedFriend()
    {
      if (FriendsList.ActiveToggles().FirstOrDefault() != null)
      {
        return FriendsList.ActiveToggles().First().GetComponent<FriendInfo>().UserState;
      }

      return null;
    }

    /// <summary>
    /// Calls OnConstruct first so toggle positions exist even if Init runs before construction. On
    /// the friends tab it rebuilds the rows and the uid dictionary from the cached friends
    /// response. The placeholder is shown by UpdateOnline when the friends total is zero or less.
    /// </summary>
    public void Init()
    {
      OnConstruct();

      if (FriendsToggle.isOn)
      {
        _friendsDictionary.Clear();
        GetFriends getFriends = (GetFriends)GlobalManager.Instance.Requests["out.getfriends"];
        UserState userstate = (UserState)GlobalManager.Instance.Requests["userstate"];
        Player.Init(userstate, true);
        ManageFriendsPrefabs(getFriends.FriendsList.Count);

        var count = getFriends.FriendsList.Count;
        for (var j = 0; j < count; j++)
        {
          FriendsList.transform.GetChild(j).gameObject.SetActive(true);
          FriendsList.transform.GetChild(j).GetComponent<FriendInfo>().IsFriend = true;
          FriendsList.transform.GetChild(j).GetComponent<FriendInfo>().Init(getFriends.FriendsList[j], true);
          _friendsDictionary.Add(getFriends.FriendsList[j].Uid, FriendsList.transform.GetChild(j).GetComponent<FriendInfo>());
        }

        FriendsList.GetComponent<RectTransform>().sizeDelta = new Vector2(FriendsList.GetComponent<RectTransform>().sizeDelta.x, _friendItemSize*3/4 + count*_friendItemSize);

        NoFriendsGameObject.GetComponent<Text>().text = LocalizationHelper.GetString("you_have_no_friends");
        OnlineInfo();
      
        OnlineInfoObject.gameObject.SetActive(false);
      }

      // This layout step runs on every Init call, whatever tab is on. When the screen is not small
      // it hides the Facebook and Near tabs, moves the border and caption to fixed coordinates,
      // and shifts the remaining toggles into the captured slots.
      if (!Versions.IsSmallScreen)
      {
        if (FacebookToggle != null)
          FacebookToggle.gameObject.SetActive(false);
        if (NearToggle != null)
          NearToggle.gameObject.SetActive(false);

        if (ListBorder != null)
        {
          ListBorder.anchoredPosition = new Vector2(ListBorder.anchoredPosition.x, 23);
          ListBorder.sizeDelta = new Vector2(ListBorder.sizeDelta.x, 600);
        }

        if (CaptionText != null)
        {
          var rectTransform = CaptionText.GetComponent<RectTransform>();
          rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 473);
        }

        FriendsToggle.GetComponent<RectTransform>().anchoredPosition = _firstTogglePosition;
        NearToggle.GetComponent<RectTransform>().anchoredPosition = _secondTogglePosition;
      }
    }

    public void OnDrag()
    {
    }

    /// <summary>
    /// Acts only while the friends tab is shown and the uid has a row. It redraws that row, moves
    /// it to the index from the sorted list, and UpdatePositions then places every row by its new
    /// sibling order. Example: a friend at index 4 sorted to 0 is placed at y = -75, and rows 0 to
    /// 3 each shift down one item.
    /// </summary>
    public void UpdateFriend(UserState user, int index)
    {
      if (FriendsToggle.isOn && _friendsDictionary.ContainsKey(user.Uid))
      {
        _friendsDictionary[user.Uid].Init(user);
        UpdateOnline();
        _friendsDictionary[user.Uid].transform.SetSiblingIndex(index);
        UpdatePositions();
      }
    }

    /// <summary>
    /// Refreshes the player row, the last opponent row and the online counter together.
    /// </summary>
    private void OnlineInfo()
    {
      UpdatePlayer();
      UpdateOnline();
    }

    private void UpdatePlayer()
    {
      var userState = (UserState) GlobalManager.Instance.Requests["userstate"];
      Player.Init(userState, true);
      InitLastOpponent();
    }

    /// <summary>
    /// Produces text like the upper-case localized "online" word, two spaces, then "3/10"
    /// (online/total). It also shows the placeholder when the friends total is zero or less, which
    /// other tabs override afterwards.
    /// </summary>
    private void UpdateOnline()
    {
      var getFriends = (GetFriends)GlobalManager.Instance.Requests["out.getfriends"];
      var total = getFriends.TotalCount;
      var online = getFriends.OnlineCount;
      TotalOnlineText.text = LocalizationHelper.GetString("online", CaseTranslator.Case.Upper) + "  " + online + "/" + total;
      NoFriendsGameObject.SetActive(total <= 0);
    }

    /// <summary>
    /// Fills rows from the SteamUsers of the cached "out.getonline" response and marks each row
    /// IsNear but not a friend.
    /// </summary>
    public void InitSteamPlayers()
    {
      if (FacebookToggle.isOn)
      {
        var users = (ActiveLobbyUsers)GlobalManager.Instance.Requests["out.getonline"];
        ManageFriendsPrefabs(users.SteamUsers.Count);
        int j = 0;
        foreach (UserState user in users.SteamUsers)
        {
          FriendsList.transform.GetChild(j).gameObject.SetActive(true);
          FriendsList.transform.GetChild(j).GetComponent<FriendInfo>().IsNear = true;
          FriendsList.transform.GetChild(j).GetComponent<FriendInfo>().IsFriend = false;
          FriendsList.transform.GetChild(j).GetComponent<FriendInfo>().Init(user, true);
          j++;
        }

        FriendsList.GetComponent<RectTransform>().sizeDelta =
          new Vector2(FriendsList.GetComponent<RectTransform>().sizeDelta.x,
            _friendItemSize * 3 / 4 + users.SteamUsers.Count * _friendItemSize);
        OnlineInfo();
        NoFriendsGameObject.GetComponent<Text>().text = LocalizationHelper.GetString("no_active_users");
        NoFriendsGameObject.SetActive(users.SteamUsers.Count <= 0);
        OnlineInfoObject.gameObject.SetActive(false);
      }
    }

    /// <summary>
    /// Shows counters only. It hides the scroll list and writes the Online, Raid and Ranking values
    /// as text. The placeholder is forced off after OnlineInfo, because UpdateOnline may have
    /// turned it on.
    /// </summary>
    public void InitNearPlayers()
    {
      if (NearToggle.isOn)
      {
        OnlineInfoObject.gameObject.SetActive(true);
        var users = (ActiveLobbyUsers) GlobalManager.Instance.Requests["out.getonline"];
        

        FriendsScrollGameObject.SetActive(false);

        OnlineInfoObject.OnlineCounterText.text = string.Empty + users.Online;
        OnlineInfoObject.SearchRaidCounterText.text = string.Empty + users.Raid;
        OnlineInfoObject.SearchRankCounterText.text = string.Empty + users.Ranking;
        
        OnlineInfo();
        NoFriendsGameObject.SetActive(false);
      }
    }

    /// <summary>
    /// Shows and fills the last-opponent row only when a MainMenuManager exists and holds a last
    /// opponent. Otherwise the row is left as it was.
    /// </summary>
    private void InitLastOpponent()
    {
      if (MainMenuManager.HasInstance() && MainMenuManager.Instance.LastOpponent != null)
      {
        LastOpponent.gameObject.SetActive(true);
        LastOpponent.Init(MainMenuManager.Instance.LastOpponent, true);
      }
    }

    /// <summary>
    /// Re-shows the scroll list, which InitNearPlayers hides, then adds items until the child count
    /// reaches count. When count is smaller, dif is negative and no item is created, so surplus
    /// children just stay hidden. Example: 5 children and count 3 gives no new items, all 5 hidden,
    /// and the caller re-shows children 0 to 2.
    /// </summary>
    private void ManageFriendsPrefabs(int count)
    {
      FriendsScrollGameObject.SetActive(true);

      if (FriendsList.transform.childCount != count)
      {
        int dif = count - FriendsList.transform.childCount;
        for (var j = 0; j < dif; j++)
        {
          var friendInfoGameobject = Instantiate(ResourceLoader.Instance.LoadDpiSensitive<GameObject>("FriendPrefab"));
          if (friendInfoGameobject != null)
          {
            friendInfoGameobject.transform.SetParent(FriendsList.transform);
            friendInfoGameobject.transform.localScale = Vector3.one;
          }
        }
      }

      for (var j = 0; j < FriendsList.transform.childCount; j++)
      {
        FriendsList.transform.GetChild(j).gameObject.SetActive(false);
        FriendsList.transform.GetChild(j).gameObject.transform.localPosition=new Vector3(0, -_friendItemSize*3/4 - _friendItemSize*j, 0);
        // Joining the toggle group makes row selection exclusive, which SelectedFriend relies on.
        FriendsList.transform.GetChild(j).GetComponent<Toggle>().group = FriendsList;
      }
    }

    /// <summary>
    /// Same position formula as ManageFriendsPrefabs, but it leaves each row visible as it is.
    /// </summary>
    private void UpdatePositions()
    {
      for (var j = 0; j < FriendsList.transform.childCount; j++)
      {
        FriendsList.transform.GetChild(j).gameObject.transform.localPosition = new Vector3(0, -_friendItemSize * 3 / 4 - _friendItemSize * j, 0);
      }
    }

    public override bool IsObjectShouldBeCountedAsPopup()
    {
      return false;
    }

    void Update()
    {
    }

    /// <summary>
    /// Closing goes through ChatController, the same as CloseWindowClick, and Close calls this
    /// method.
    /// </summary>
    protected override void ClosePopup()
    {
      UnitySingleton<ChatController>.Instance.CloseFriendsPopup();
    }
  }
}
