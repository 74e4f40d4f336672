/*
 * Opens, closes and toggles the social popups (chat, friends list, add friend, remove friend, duel
 * invite) through PopupController, and every frame updates a blocking overlay made of
 * ChatBlockCanvas copies. Show methods check HasPopup first, so a call while that popup is open
 * does nothing. The chat is the exception: it is closed and then opened again. Opening the chat,
 * or opening the friends window via SocialButtonPress, turns on the matching block colliders on
 * every canvas copy, and the close paths turn them off. Update polls online users every five
 * seconds while the friends window is open. It also keeps one canvas copy per camera of the
 * current scene, cloning the first copy when more are needed.
 */
namespace Assets.Scripts.Game.Friends
{
  using System.Collections.Generic;

  using Assets.Scripts.AssetManagement;
  using Assets.Scripts.Context;
  using Assets.Scripts.Engine;
  using Assets.Scripts.Game.Data;
  using Assets.Scripts.Popups;

  using UnityEngine;

  public class ChatController : UnitySingleton<ChatController>
  {
    /// <summary>
    /// Camera given to a canvas copy when the scene lists no cameras, or when that copy's camera
    /// entry is null.
    /// </summary>
    [SerializeField]
    private Camera _defaultBlockCamera;

    /// <summary>
    /// Overlay canvases, one kept active per scene camera. Entry 0 is the template that
    /// UpdateColliders clones, so the list must not be empty once Update runs.
    /// </summary>
    [SerializeField]
    private List<ChatBlockCanvas> _canvasesCopies = new List<ChatBlockCanvas>();

    /// <summary>
    /// Shown only while the current scene context is a GameSceneContext; _otherScenesButtons always
    /// get the opposite state.
    /// </summary>
    [SerializeField]
    private GameObject[] _gameButtons;

    [SerializeField]
    private GameObject[] _otherScenesButtons;

    public bool ShowButtons = true;

    /// <summary>
    /// Seconds since the last online-users poll; reset to zero each time it passes five.
    /// </summary>
    private float _timer;

    private CanvasGroup _canvasGroup;

    protected override void LateAwake()
    {
      base.LateAwake();
      this._canvasGroup = this.gameObject.AddComponent<CanvasGroup>();
      if (this._canvasesCopies.Count == 0)
      {
        // The scene gives the template copy; a controller made from code makes its own.
        var template = new GameObject("ChatBlockCanvas", typeof(Canvas), typeof(ChatBlockCanvas));
        // Parenting under the controller matters because clones made in UpdateColliders take the
        // parent of this first copy.
        template.transform.parent = this.transform;
        this._canvasesCopies.Add(template.GetComponent<ChatBlockCanvas>());
      }
    }

    /// <summary>
    /// The controller's whole UI is visible and clickable only when neither the store nor the
    /// deck-creation popup is open, and the scene is not SplashScene unless a
    /// GlobalHyperspaceEffect exists and is playing. Because &amp;&amp; binds tighter than ||, the
    /// hyperspace test only matters on SplashScene: there, with no effect instance, alpha becomes 0
    /// and raycasts pass through.
    /// </summary>
    private void UpdateCanvasGroup()
    {
      var sceneName = SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName();

      var needToBlock = !SimpleSingleton<PopupController>.Instance.HasPopup<StorePopup>() &&
                        !SimpleSingleton<PopupController>.Instance.HasPopup<CreateDeckPopupController>() &&
                        (sceneName != "SplashScene" ||
                         UnitySingleton<GlobalHyperspaceEffect>.HasInstance() &&
                         UnitySingleton<GlobalHyperspaceEffect>.Instance.IsPlaying());

      this._canvasGroup.alpha = needToBlock ? 1 : 0;
      this._canvasGroup.interactable = needToBlock;
      this._canvasGroup.blocksRaycasts = needToBlock;
    }

    /// <summary>
    /// The chat and friends windows are destroyed outright; the other three popups close through
    /// their own CancelClick.
    /// </summary>
    public void CloseAllWindows()
    {
      this.CloseAddFriendPopup();
      this.CloseChatPopup();
      this.CloseDuelInvitePopup();
      this.CloseFriendsPopup();
      this.CloseRemoveFriendPopup();
    }

    public void ShowChatPopup()
    {
      // If the chat is already open it is closed first; the second check, run after that close,
      // decides whether a freshly initialized window is made.
      if (SimpleSingleton<PopupController>.Instance.HasPopup<ChatWindowController>())
      {
        this.CloseChatPopup();
      }

      if (!SimpleSingleton<PopupController>.Instance.HasPopup<ChatWindowController>())
      {
        var block = SimpleSingleton<PopupController>.Instance.ShowSocialChatWindowPopup();
        block.GetComponent<ChatWindowController>().Init();
      }

      // Chat colliders are switched on for every copy, including copies currently deactivated, so
      // a copy activated later already blocks.
      foreach (var chatBlockCanvas in this._canvasesCopies)
      {
        chatBlockCanvas.BlockChatCollider.SetActive(true);
      }
    }

    public void CloseChatPopup()
    {
      if (SimpleSingleton<PopupController>.Instance.HasPopup<ChatWindowController>())
      {
        // DestroyImmediate removes the window within this call instead of at the end of the frame.
        Object.DestroyImmediate(
          SimpleSingleton<PopupController>.Instance.Get<ChatWindowController>().gameObject);
      }

      SimpleSingleton<PopupController>.Instance.UpdateT(0);

      foreach (var chatBlockCanvas in this._canvasesCopies)
      {
        chatBlockCanvas.BlockChatCollider.SetActive(false);
      }
    }

    public void ShowFriendsPopup()
    {
      if (!SimpleSingleton<PopupController>.Instance.HasPopup<FriendsWindowController>())
      {
        var block = SimpleSingleton<PopupController>.Instance.ShowSocialMainWindowPopup();
        block.GetComponent<FriendsWindowController>().Init();
      }
    }

    /// <summary>
    /// Toggles the friends window. When it is closed, this raises the main block colliders and
    /// opens it. When it is open, this lowers them, closes the window through its own Close, and
    /// also closes the chat.
    /// </summary>
    public void SocialButtonPress()
    {
      if (!SimpleSingleton<PopupController>.Instance.HasPopup<FriendsWindowController>())
      {
        foreach (var chatBlockCanvas in this._canvasesCopies)
        {
          chatBlockCanvas.BlockMainCollider.SetActive(true);
        }

        var block = SimpleSingleton<PopupController>.Instance.ShowSocialMainWindowPopup();
        block.GetComponent<FriendsWindowController>().Init();
      }
      else
      {
        foreach (var chatBlockCanvas in this._canvasesCopies)
        {
          chatBlockCanvas.BlockMainCollider.SetActive(false);
        }
        
        SimpleSingleton<PopupController>.Instance.Get<FriendsWindowController>().Close();
        this.CloseChatPopup();
      }
    }

    public void CloseFriendsPopup()
    {
      if (SimpleSingleton<PopupController>.Instance.HasPopup<FriendsWindowController>())
      {
        Object.DestroyImmediate(
          SimpleSingleton<PopupController>.Instance.Get<FriendsWindowController>().gameObject);
      }

      foreach (var chatBlockCanvas in this._canvasesCopies)
      {
        chatBlockCanvas.BlockMainCollider.SetActive(false);
      }
    }

    public void ShowAddFriendPopup()
    {
      if (!SimpleSingleton<PopupController>.Instance.HasPopup<AddFriendWindowController>())
      {
        var block = SimpleSingleton<PopupController>.Instance.ShowSocialAddFriendPopup();

        block.GetComponent<AddFriendWindowController>().Init();
      }
    }

    public void CloseAddFriendPopup()
    {
      if (SimpleSingleton<PopupController>.Instance.HasPopup<AddFriendWindowController>())
      {
        SimpleSingleton<PopupController>.Instance.Get<AddFriendWindowController>().CancelClick();
      }
    }

    /// <summary>
    /// A null friend is ignored, as is a call while an invite popup is already open.
    /// </summary>
    public void ShowDuelInvitePopup(UserState friend)
    {
      if (friend != null && !SimpleSingleton<PopupController>.Instance.HasPopup<DuelInviteController>())
      {
        var block = SimpleSingleton<PopupController>.Instance.ShowSocialDuelInvitePopup();

        block.GetComponent<DuelInviteController>().Init(friend);
      }
    }

    public void CloseDuelInvitePopup()
    {
      if (SimpleSingleton<PopupController>.Instance.HasPopup<DuelInviteController>())
      {
        SimpleSingleton<PopupController>.Instance.Get<DuelInviteController>().CancelClick();
      }
    }

    /// <summary>
    /// Expects a non-null info, since its UserState is read without a check.
    /// </summary>
    public void ShowRemoveFriendPopup(FriendInfo info)
    {
      if (!SimpleSingleton<PopupController>.Instance.HasPopup<RemoveFriendWindowController>())
      {
        var block = SimpleSingleton<PopupController>.Instance.ShowSocialRemoveFriendPopup();

        block.GetComponent<RemoveFriendWindowController>().Init(info.UserState);
      }
    }

    /// <summary>
    /// Works from the friends window's current selection. Nothing happens unless that window is
    /// open, a friend is selected, FriendsToggle is on and no remove popup is already showing.
    /// </summary>
    public void ShowRemoveFriendPopup()
    {
      if (SimpleSingleton<PopupController>.Instance.HasPopup<FriendsWindowController>())
      {
        var window = SimpleSingleton<PopupController>.Instance.Get<FriendsWindowController>().GetComponent<FriendsWindowController>();
        if (window.SelectedFriend() != null)
        {
          if (window.FriendsToggle.isOn && !SimpleSingleton<PopupController>.Instance.HasPopup<RemoveFriendWindowController>())
          {
            var block = SimpleSingleton<PopupController>.Instance.ShowSocialRemoveFriendPopup();

            block.GetComponent<RemoveFriendWindowController>().Init(window.SelectedFriend());
          }
        }
      }
    }

    public void CloseRemoveFriendPopup()
    {
      if (SimpleSingleton<PopupController>.Instance.HasPopup<RemoveFriendWindowController>())
      {
        SimpleSingleton<PopupController>.Instance.Get<RemoveFriendWindowController>().CancelClick();
      }
    }

    public void Update()
    {
      // At 60 frames per second the poll fires after about 301 frames. The timer resets even when
      // the friends window is closed, so no poll is saved up for later.
      this._timer += Time.deltaTime;
      if (this._timer > 5f)
      {
        if (SimpleSingleton<PopupController>.Instance.HasPopup<FriendsWindowController>())
        {
          UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetOnlineUsers();
        }

        this._timer = 0f;
      }

      // Both run every frame, so overlay visibility, buttons and camera bindings follow scene and
      // popup changes without needing events.
      this.UpdateCanvasGroup();
      this.UpdateColliders();
    }

    private void UpdateColliders()
    {
      var sceneName = SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName();
      var sceneContext = SimpleSingleton<GameContext>.Instance.GetSceneContext(sceneName);

      var isGameButtonShown = sceneContext is GameSceneContext;

      foreach (var go in this._gameButtons)
      {
        // SetActive is called only when the state differs, which avoids a redundant call on every
        // frame.
        if (go.activeSelf != isGameButtonShown)
        {
          go.SetActive(isGameButtonShown);
        }
      }

      foreach (var go in this._otherScenesButtons)
      {
        if (go.activeSelf != !isGameButtonShown)
        {
          go.SetActive(!isGameButtonShown);
        }
      }

      var cameras = sceneContext.Cameras;
      // Example: three scene cameras and one copy give missingCopies 2, so two clones of copy 0
      // are added under the same parent with its scale.
      if (cameras.Length > this._canvasesCopies.Count)
      {
        var missingCopies = cameras.Length - this._canvasesCopies.Count;
        for (var i = 0; i < missingCopies; i++)
        {
          var go = Instantiate(this._canvasesCopies[0].gameObject);
          go.transform.parent = this._canvasesCopies[0].transform.parent;
          go.transform.localScale = this._canvasesCopies[0].transform.localScale;
          this._canvasesCopies.Add(go.GetComponent<ChatBlockCanvas>());
        }
      }

      var canvasIndex = 0;
      // With no cameras, copy 0 stays active with the default camera. Starting the next loop at 1
      // skips it, so copies 1 and up are switched off.
      if (cameras.Length == 0)
      {
        var canvasCopy = this._canvasesCopies[canvasIndex];
        if (!canvasCopy.gameObject.activeSelf)
        {
          canvasCopy.gameObject.SetActive(true);
        }

        if (canvasCopy.Canvas.worldCamera != this._defaultBlockCamera)
        {
          canvasCopy.Canvas.worldCamera = this._defaultBlockCamera;
        }

        canvasIndex = 1;
      }

      for (; canvasIndex < cameras.Length; canvasIndex++)
      {
        var canvasCopy = this._canvasesCopies[canvasIndex];
        if (!canvasCopy.gameObject.activeSelf)
        {
          canvasCopy.gameObject.SetActive(true);
        }

        // Copy i draws for camera i; a null entry falls back to the default camera.
        var camera = cameras[canvasIndex] != null ? cameras[canvasIndex] : this._defaultBlockCamera;
        if (canvasCopy.Canvas.worldCamera != camera)
        {
          canvasCopy.Canvas.worldCamera = camera;
        }

        // While the chat is open, the chat block collider takes the anchored position that
        // ChatWindowController exposes as ChatContentNodeRect.
        if (canvasCopy.BlockChatCollider.activeSelf && SimpleSingleton<PopupController>.Instance.HasPopup<ChatWindowController>())
        {
          canvasCopy.BlockChatCollider.GetComponent<RectTransform>().anchoredPosition = SimpleSingleton<PopupController>.Instance.Get<ChatWindowController>().ChatContentNodeRect.anchoredPosition;
        }
      }

      // Copies beyond the camera count are deactivated, not destroyed, so they are reused when the
      // camera count rises again.
      for (; canvasIndex < this._canvasesCopies.Count; canvasIndex++)
      {
        this._canvasesCopies[canvasIndex].gameObject.SetActive(false);
      }
    }
  }
}
