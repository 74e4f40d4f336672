/*
 * Confirmation popup for inviting a friend to a duel. Init stores the friend and shows their name.
 * Confirming marks them as MainMenuManager's duel opponent, sets the duel flags, loads the
 * mode-selection scene and closes the popup through ChatController.
 */
namespace Assets.Scripts.Game.Friends
{
  using Assets.Scripts.Engine;
  using Assets.Scripts.Engine.Scenes;
  using Assets.Scripts.Game.Data;
  using Assets.Scripts.Popups;
  using Assets.Scripts.UI.SceneContollers.Popups;

  using UnityEngine.UI;

  public class DuelInviteController : PopupSceneRoot
  {
    public Text FriendName;

    private UserState _friend;

    public void CancelClick()
    {
      this.ClosePopup();
    }

    public void ConfirmClick()
    {
      UnitySingleton<MainMenuManager>.Instance.IsDuelScreen = true;
      UnitySingleton<MainMenuManager>.Instance.CurrentDuelOpponent = this._friend;
      UnitySingleton<MainMenuManager>.Instance.IsWaitingForDuel = true;
      UnitySingleton<SceneLoader>.Instance.GoToNextScene("ModeSelectionScene");
      UnitySingleton<ChatController>.Instance.CloseDuelInvitePopup();
    }

    public void Init(UserState friend)
    {
      // The friend must be non-null; ChatController.ShowDuelInvitePopup skips null.
      this._friend = friend;
      this.FriendName.text = friend.Name;
    }
  }
}
