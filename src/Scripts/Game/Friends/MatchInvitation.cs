/*
 * Handles an incoming duel invitation by reading the inviting user and room id. Perfom stores the
 * room under the opponent's uid in FriendRoomCache, which MatchCancel later compares with the
 * running game's room. It then declines automatically if the player is busy, or otherwise shows
 * the invite popup and a background notification.
 */
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Popups;

namespace Assets.Scripts.Game.Friends
{
  public class MatchInvitation : BaseResponse
  {
    private UserState _opponentUserState;
    private string _roomId;

    public UserState OpponentUserState
    {
      get { return _opponentUserState; }
    }

    public string RoomId
    {
      get { return _roomId; }
    }

    public override IResponse Init(JSONObject json)
    {
      _opponentUserState = (UserState) GlobalManager.Instance.Requests["userstate"].Create(json[TYPE_KEY_USER]);
      json.GetField(ref _roomId, TYPE_KEY_ROOMID, s => _roomId = null);
      json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
      return this;
    }

    public override IResponse CreateInstance()
    {
      return new MatchInvitation();
    }

    public override void Perfom()
    {
      // The room is cached before the decline decision, so declined invites are recorded too.
      SimpleSingleton<FriendRoomCache>.Instance.SetFriendsRoom(_opponentUserState.Uid, _roomId);

      // Because && binds tighter than ||, the invite is declined when the player is already
      // invited on ModeSelectionScene, or is on GameScene, or has a duel popup open, or has a
      // tutorial active.
      if (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "ModeSelectionScene" && UnitySingleton<MainMenuManager>.Instance.IsInvitedForDuel ||
      (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "GameScene" ||
       SimpleSingleton<PopupController>.Instance.HasDuelPopup() || SimpleSingleton<TutorialsController>.Instance.IsTutorialActive()))
      {
        UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.DeclineDuel(_opponentUserState.Uid);
      }
      else
      {
        SimpleSingleton<PopupController>.Instance.ShowDuelInvitePopup();
        SimpleSingleton<BackgroundNotificationHelper>.Instance.OnBackgroundNotificationReceived();
      }
    }
  }
}
