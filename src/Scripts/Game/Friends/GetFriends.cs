/*
 * Holds the friend list, pending friend requests and online/total counts parsed from a server
 * response. Init parses the JSON, and Perfom sorts online friends first and then by name, updates
 * request notifications and reinitialises an open FriendsWindowController. AddFriend, RemoveFriend
 * and UpdateFriend edit the list in place, but only after a list has been received, and then push
 * the change to the window.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Popups;

namespace Assets.Scripts.Game.Friends
{
  public class GetFriends : BaseResponse
  {
    private int _online;
    private int _total;

    private List<UserState> _friendsList = new List<UserState>();
    private List<UserState> _requestsList = new List<UserState>();
    private bool _listReceived;

    public List<UserState> FriendsList
    {
      get { return _friendsList; }
      set { _friendsList = value; }
    }

    public List<UserState> RequestsList
    {
      get { return _requestsList; }
      set { _requestsList = value; }
    }

    public bool ListReceived
    {
      get { return _listReceived; }
      set { _listReceived = value; }
    }

    public int OnlineCount { get { return _online;} }
    public int TotalCount { get { return _total; } }

    /// <summary>
    /// Friends are deduplicated by Uid, keeping the first copy, and online friends are counted only
    /// among the kept entries. Example: entries A (online), B, A give list [A, B], online 1 and
    /// total 2. Requests are not deduplicated.
    /// </summary>
    public override IResponse Init(JSONObject json)
    {
      ListReceived = true;
      _online = 0;
      _friendsList.Clear();
      for (var j = 0; j < json[TYPE_KEY_FRIENDS].Count; j++)
      {
        var userstate = (UserState)GlobalManager.Instance.Requests["userstate"].Create(json[TYPE_KEY_FRIENDS][j]);
        if (_friendsList.Find(match => match.Uid == userstate.Uid)==null)
        {
          _friendsList.Add(userstate);
          _online += userstate.Online ? 1 : 0;
        }
      }

      _total = _friendsList.Count;

      _requestsList.Clear();
      for (var j = 0; j < json[TYPE_KEY_REQUESTS].Count; j++)
      {
        _requestsList.Add((UserState)GlobalManager.Instance.Requests["userstate"].Create(json[TYPE_KEY_REQUESTS][j]));
      }

      json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

      return this;
    }

    public override IResponse CreateInstance()
    {
      return new GetFriends();
    }

    private static int BoolToInt(bool b)
    {
      return b ? 1 : 0;
    }

    /// <summary>
    /// Sorts descending by the online flag, then by name. If the friends window is open, it redraws
    /// fully through Init.
    /// </summary>
    public override void Perfom()
    {
      _friendsList = _friendsList.OrderByDescending(fr => BoolToInt(fr.Online)).ThenBy(fr => fr.Name).ToList();

      if (!SimpleSingleton<NotificationCenterManager>.Instance.IsInitComplete)
        SimpleSingleton<NotificationCenterManager>.Instance.UpdateFriendsRequestNotifications();

      if (SimpleSingleton<PopupController>.Instance.HasPopup<FriendsWindowController>())
      {
        var fwc = SimpleSingleton<PopupController>.Instance.Get<FriendsWindowController>().
          GetComponent<FriendsWindowController>();
          fwc.Init();
      }
    }

    /// <summary>
    /// Ignored until Init has received a list. A uid already present is skipped.
    /// </summary>
    public void AddFriend(UserState us)
    {
      if (!ListReceived)
        return;

      for(int i=0; i<_friendsList.Count; i++)
        if (_friendsList[i].Uid == us.Uid)
          return;

      _friendsList.Add(us);
      Perfom();
    }

    public void RemoveFriend(UserState us)
    {
      if (!ListReceived)
        return;

      for (int i = 0; i < _friendsList.Count; i++)
        if (_friendsList[i].Uid == us.Uid)
        {
          _friendsList.RemoveAt(i);
          break;
        }

      Perfom();
    }

    /// <summary>
    /// Swaps in the new state at the position of the entry with the same uid. When isChangeCount is
    /// set, the online count moves by +1 if the user is now online and -1 if not. The list is
    /// re-sorted the same way as Perfom, so the index passed to the window matches the displayed
    /// order.
    /// </summary>
    public void UpdateFriend(UserState us, bool isChangeCount=false)
    {
      if (!ListReceived)
        return;

      for (int i = 0; i < _friendsList.Count; i++)
        if (_friendsList[i].Uid == us.Uid)
        {
          _friendsList.RemoveAt(i);
          _friendsList.Insert(i, us);
          break;
        }

      if (isChangeCount)
      {
        _online += us.Online ? 1 : -1;
      }

      _friendsList = _friendsList.OrderByDescending(fr => BoolToInt(fr.Online)).ThenBy(fr => fr.Name).ToList();
      var index = _friendsList.IndexOf(us);

      if (SimpleSingleton<PopupController>.Instance.HasPopup<FriendsWindowController>())
      {
        var fwc = SimpleSingleton<PopupController>.Instance.Get<FriendsWindowController>().
          GetComponent<FriendsWindowController>();
        fwc.UpdateFriend(us, index);
      }
    }
  }
}
