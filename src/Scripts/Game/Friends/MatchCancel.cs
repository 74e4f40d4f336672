/*
 * Handles a duel cancellation. Init reads the opponent from the loser field. Perfom clears the
 * waiting and invited duel flags, then stops if a game is running in a room other than the one
 * cached for this opponent. Otherwise it closes the game connection, leaves the game or duel
 * screen, and dismisses an open duel invite popup, telling the user the duel was cancelled.
 */
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.SceneContollers.Popups.AlertPopup;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Game.Friends
{
public class MatchCancel : BaseResponse
{
  public UserState OpponentUserState
  {
    get; 
    private set;
  }

  public override IResponse Init(JSONObject json)
  {
    OpponentUserState = (UserState)GlobalManager.Instance.Requests["userstate"].Create(json[TYPE_KEY_LOSER]);
    json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
    return this;
  }

  public override IResponse CreateInstance()
  {
    return new MatchCancel();
  }

  public override void Perfom()
  {
    MainMenuManager.Instance.IsWaitingForDuel = false;
    MainMenuManager.Instance.IsInvitedForDuel = false;


    // The duel flags are cleared before this check, so they reset even when the cancellation
    // belongs to a different room and the running game is left alone. The room comes from what
    // MatchInvitation stored.
    if (NoSingleton<GameManager>.HasInstance() && NoSingleton<GameManager>.Instance.RoomId != SimpleSingleton<FriendRoomCache>.Instance.GetFriendRoom(OpponentUserState.Uid))
    {
      return;
    }

    if (NoSingleton<GameManager>.HasInstance())
    {
      NoSingleton<GameManager>.Instance.CloseConnection();
    }

    // Small screens go back to HomeScene and other screens to ModeSelectionScene.
    if ("GameScene" == SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() ||
        MainMenuManager.Instance.IsDuelScreen)
    {
      MainMenuManager.Instance.IsDuelScreen = false;
      if (Versions.IsSmallScreen)
        SimpleSingleton<ResourceManager>.Instance.LoadScene("HomeScene", LoadSceneMode.Single);
      else
        SimpleSingleton<ResourceManager>.Instance.LoadScene("ModeSelectionScene", LoadSceneMode.Single);
      SimpleSingleton<UserNotificationController>.Instance.Enqueue(new UserNotificationController.UserNotification {Description = SimpleSingleton<Strings>.Instance.GetString("duel_has_been_cancelled")});
    }

    // This block is separate from the scene check, so both can run and queue two cancellation
    // notifications.
    if (SimpleSingleton<PopupController>.Instance.GetLast() != null &&
        SimpleSingleton<PopupController>.Instance.GetLast().GetComponent<DuelInvitePopupController>() != null)
    {
      SimpleSingleton<PopupController>.Instance.RemoveLast();
      SimpleSingleton<UserNotificationController>.Instance.Enqueue(new UserNotificationController.UserNotification { Description = SimpleSingleton<Strings>.Instance.GetString("duel_has_been_cancelled") });
    }
  }
}
}
