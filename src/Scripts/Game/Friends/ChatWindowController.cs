/*
 * Popup showing the conversation with MainMenuManager.CurrentChatUser, whose messages live in
 * MainMenuManager.ChatList keyed by that user's Uid. Init makes sure that key exists, prepares row
 * objects and binds the Friend display. After that, each Update rebuilds the rows from the list,
 * closes the window if the friend is missing from the received friends list, refreshes the friend
 * info, places the window by whether the friends window is open, and sends on Return. Sending
 * passes the text to the connection handler and also appends it locally under the player's own
 * name. Every close path goes to ChatController.CloseChatPopup, which destroys this object.
 */
namespace Assets.Scripts.Game.Friends
{
  using System.Collections.Generic;

  using Assets.Scripts.Engine;
  using Assets.Scripts.Game.Data;
  using Assets.Scripts.Localization;
  using Assets.Scripts.Popups;
  using Assets.Scripts.UI.Core.Stacking;
  using Assets.Scripts.UI.SceneContollers.Popups;
  using Assets.Scripts.Utils;

  using UnityEngine;
  using UnityEngine.UI;

  public class ChatWindowController : PopupSceneRoot
  {
    /// <summary>
    /// Lower bound for the content's anchored y when scrolling to the newest message.
    /// </summary>
    [SerializeField]
    private float _minAnchoredY = 9;

    /// <summary>
    /// Window x position while the friends window is open; the next offset is used when it is not.
    /// </summary>
    [SerializeField]
    private float XOffsetWithMainWindow = 944;

    [SerializeField]
    private float XOffsetWithoutMainWindow = 357;

    [SerializeField]
    private Color _ourMessagesColor = new Color32(0, 195, 169, 255);
    
    [SerializeField]
    private Color _oppMessagesColor = new Color32(174, 235, 232, 255);

    public InputField MessageInput;

    public GameObject ChatContentNode;

    public FriendInfo Friend;

    public RectTransform WindowRect;

    public IsPointerOverObjectController IsPointerOverExitButton;

    public RectTransform ChatContentNodeRect { get; private set; }

    /// <summary>
    /// Largest content height seen since Init; the view jumps to the bottom only when the content
    /// grows past it.
    /// </summary>
    private float _contentSize;

    /// <summary>
    /// Set once CheckYou closes the window, so Update stops before touching friend data again.
    /// </summary>
    private bool _closedForRemovedFriend;

    protected override IStackableUiElement CreateUiElement()
    {
      return SimpleSingleton<UiElementsStack>.Instance.PeekUiElement();
    }

    protected override void ReleaseUiElement(IStackableUiElement uiElement)
    {
    }

    public void CloseWindow()
    {
      UnitySingleton<ChatController>.Instance.CloseChatPopup();
    }

    public void Close()
    {
      this.ClosePopup();
    }

    protected override void OnConstruct()
    {
      // Keeps the window alive across scene loads; ChatController removes it with
      // DestroyImmediate.
      DontDestroyOnLoad(this.gameObject);
      // Despite the name, this holds the popup's own RectTransform; ChatController copies its
      // anchored position onto the chat block collider.
      ChatContentNodeRect = this.GetComponent<RectTransform>();
    }

    public void Start()
    {
      this.MessageInput.onValidateInput = this.ValidateInput;
    }

    public char ValidateInput(string text, int charIndex, char addedChar)
    {
      // Characters below 32, such as newline or tab, become '\0', which InputField treats as
      // rejecting the character.
      return addedChar >= 32 ? addedChar : '\0';
    }

    /// <summary>
    /// Called for the Return key from Update. It sends the text to the server for the current chat
    /// user and appends the same text locally with the player's name from the cached userstate
    /// request. It then clears the field and refocuses it.
    /// </summary>
    public void SendChatMessage()
    {
      if (!string.IsNullOrEmpty(this.MessageInput.text))
      {
        UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SendChatMessage(
          this.MessageInput.text,
UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid);

        var user = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];

        UnitySingleton<MainMenuManager>.Instance.PostChatMessage(UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid, this.MessageInput.text, user.Name);
        this.MessageInput.text = string.Empty;
        this.MessageInput.ActivateInputField();
      }
    }

    /// <summary>
    /// Same flow with the text passed in; when the pointer is over the exit button the field is
    /// cleared and nothing is sent.
    /// </summary>
    public void SendChatMessage(string message)
    {
      if (this.IsPointerOverExitButton.IsPointerOverObject)
      {
        this.MessageInput.text = string.Empty;
        return;
      }

        if (!string.IsNullOrEmpty(message))
      {
        UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SendChatMessage(
          message,
          UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid);

        var user = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];

        UnitySingleton<MainMenuManager>.Instance.PostChatMessage(UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid, message, user.Name);
        this.MessageInput.text = string.Empty;
        this.MessageInput.ActivateInputField();
      }
    }

    public void Update()
    {
      // Nothing happens until a chat user is set and has a ChatList entry, which Init creates.
      if (UnitySingleton<MainMenuManager>.Instance.CurrentChatUser == null ||
          !UnitySingleton<MainMenuManager>.Instance.ChatList.ContainsKey(
            UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid))
      {
        return;
      }
      this.UpdateChatWindow();
      // CheckYou runs before UpdateFriend, so a friend missing from the list closes the window
      // before any lookup of that friend.
      this.CheckYou();
      if (this._closedForRemovedFriend)
      {
        return;
      }
      this.UpdateFriend();
      this.UpdateWindowPosition();
      if (Input.GetKeyDown(KeyCode.Return))
      {
        this.SendChatMessage();
      }
    }

    public void UpdateWindowPosition()
    {
      if (SimpleSingleton<PopupController>.Instance.HasPopup<FriendsWindowController>())
      {
        this.WindowRect.anchoredPosition = new Vector2(this.XOffsetWithMainWindow, this.WindowRect.anchoredPosition.y);
      }
      else
      {
        this.WindowRect.anchoredPosition = new Vector2(this.XOffsetWithoutMainWindow, this.WindowRect.anchoredPosition.y);
      }
    }

    /// <summary>
    /// Re-reads the friend's entry from the cached friends request each frame so changes to it show
    /// up.
    /// </summary>
    public void UpdateFriend()
    {
      var friendsStruct = (GetFriends)SimpleSingleton<GlobalManager>.Instance.Requests["out.getfriends"];
      this.Friend.Init(friendsStruct.FriendsList.Find(fr => fr.Uid == this.Friend.UserState.Uid), true, false);
    }

    public void CheckYou()
    {
      var friendsStruct = (GetFriends)SimpleSingleton<GlobalManager>.Instance.Requests["out.getfriends"];
      // Requires ListReceived, so an empty list before the server answers does not close the chat.
      if (this.Friend != null && friendsStruct.ListReceived &&
          friendsStruct.FriendsList.Find(fr => fr.Uid == this.Friend.UserState.Uid) == null)
      {
        this._closedForRemovedFriend = true;
        this.CloseWindow();
      }
    }

    public void UpdateChatWindow()
    {
      this.ManageChatPrefabs();

      var chatList = UnitySingleton<MainMenuManager>.Instance.ChatList[UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid];
      var messageCount = chatList.Count;
      // Rows are stacked downward from y = -15, each placed by its centre. Example: heights 30 and
      // 40 put row 0 at -30 and row 1 at -65, ending at -85, so the content height becomes |-85 -
      // 30| = 115.
      var offset = -15f;
      for (var i = 0; i < messageCount; i++)
      {
        this.ChatContentNode.transform.GetChild(i).gameObject.SetActive(true);
        this.ChatContentNode.transform.GetChild(i).GetComponent<Text>().text = chatList[i].ComposedMessage();
        // Any sender other than the friend's displayed name is coloured as our own message.
        this.ChatContentNode.transform.GetChild(i).GetComponent<Text>().color = chatList[i].Sender != this.Friend.Name.text
                                                                                  ? this._ourMessagesColor
                                                                                  : this._oppMessagesColor;
        offset -= this.ChatContentNode.transform.GetChild(i).gameObject.GetComponent<RectTransform>().sizeDelta.y/2;
        this.ChatContentNode.transform.GetChild(i).gameObject.transform.localPosition = new Vector3(0, offset, 0);
        offset -= this.ChatContentNode.transform.GetChild(i).gameObject.GetComponent<RectTransform>().sizeDelta.y/2;
      }

      this.ChatContentNode.GetComponent<RectTransform>().sizeDelta = new Vector2(
        this.ChatContentNode.GetComponent<RectTransform>().sizeDelta.x,
        Mathf.Abs(offset - 30));

      // Example: a height of 115 in a 100-high parent scrolls to y = 15; in a 200-high parent, -85
      // is raised to _minAnchoredY.
      if (this._contentSize < this.ChatContentNode.GetComponent<RectTransform>().sizeDelta.y)
      {
        this._contentSize = this.ChatContentNode.GetComponent<RectTransform>().sizeDelta.y;
        this.ChatContentNode.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 
          Mathf.Max(this._minAnchoredY, this.ChatContentNode.GetComponent<RectTransform>().sizeDelta.y -
          this.ChatContentNode.transform.parent.GetComponent<RectTransform>().rect.height));
      }
    }

    public void Init()
    {
      // Reset to zero so the first UpdateChatWindow scrolls to the newest message.
      this._contentSize = 0;
      this._closedForRemovedFriend = false;
      // Creating an empty list here lets Update's ContainsKey check pass and lets
      // ManageChatPrefabs index the list.
      if (!UnitySingleton<MainMenuManager>.Instance.ChatList.ContainsKey(
            UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid))
      {
        UnitySingleton<MainMenuManager>.Instance.ChatList[UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid] = new List<ChatMessage>();
      }

      this.ManageChatPrefabs();

      this.Friend.Init(UnitySingleton<MainMenuManager>.Instance.CurrentChatUser, true, false);
      this.MessageInput.ActivateInputField();
    }

    /// <summary>
    /// Only adds rows: with fewer children than messages it instantiates the difference, and extra
    /// children are kept. All rows are then hidden, so UpdateChatWindow reactivates only as many as
    /// there are messages.
    /// </summary>
    private void ManageChatPrefabs()
    {
      var chatList = UnitySingleton<MainMenuManager>.Instance.ChatList[UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid];
      if (this.ChatContentNode.transform.childCount != chatList.Count)
      {
        var offset = chatList.Count - this.ChatContentNode.transform.childCount;

        for (var i = 0; i < offset; i++)
        {
          var messagePrefab = Instantiate(SimpleSingleton<ResourceLoader>.Instance.LoadDpiSensitive<GameObject>("MessagePrefab"));
          if (messagePrefab != null)
          {
            messagePrefab.transform.parent = this.ChatContentNode.transform;
            messagePrefab.transform.localScale = Vector3.one;
          }
        }
      }

      for (var i = 0; i < this.ChatContentNode.transform.childCount; i++)
      {
        this.ChatContentNode.transform.GetChild(i).gameObject.SetActive(false);
      }
    }

    public override bool IsObjectShouldBeCountedAsPopup()
    {
      return false;
    }

    /// <summary>
    /// Routes the base close through ChatController, so the block colliders are reset along with
    /// the window.
    /// </summary>
    protected override void ClosePopup()
    {
      UnitySingleton<ChatController>.Instance.CloseChatPopup();
    }
  }
}
