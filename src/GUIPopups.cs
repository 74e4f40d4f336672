/*
 * Draws the main menu's IMGUI popup windows and keeps their data refreshed: the lobby,
 * leaderboard, friends, chat, daily quests, tutorials and a notification bar. Update rebuilds the
 * window rects when the screen size changes and sends typed chat on Enter. Every five seconds, or
 * when TriggerUpdate is set, it also asks the connection handler for fresh server data. OnGUI then
 * draws each enabled window, and each window callback reads the latest response objects from
 * GlobalManager's Requests by string key. The windows share state through flags such as
 * LobbyEnabled and MainMenuManager's ShowChat, which each window's Close button clears. The
 * notification draws even while PopupController holds popups, but every other window is skipped
 * then.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.DailyQuests;
using Assets.Scripts.Game.Data.Lobby;
using Assets.Scripts.Game.Friends;

using Assets.Scripts.Popups;

using Assets.Scripts.Localization;
using UnityEngine;

public class GUIPopups : UnitySingleton<GUIPopups>
{
    /// <summary>
    /// Seconds since the last periodic refresh. Update resets it to 0 after each refresh, and
    /// UpdateLobby shows 6 - _timer as a countdown on its Refresh button.
    /// </summary>
    private float _timer;

    /// <summary>
    /// Scroll offsets for each scrolling window. All of them go back to zero when the screen size
    /// changes, and the chat offset is also reset whenever the friends window is closed.
    /// </summary>
    private Vector2 _scrollPositionLobby;
    private Vector2 _scrollPositionChat;
    private Vector2 _scrollPositionLeaderboard;
    private Vector2 _scrollPositionFriends;

    /// <summary>
    /// Chat text bound to the text field in UpdateChat. It is cleared after a send from any of the
    /// three send paths: Enter in Update, the Return key event in UpdateChat, and the Send button.
    /// </summary>
    private string _inputMessage = string.Empty;
    /// <summary>
    /// Search text for the friends window. It is cleared, together with _showSearch, whenever that
    /// window is closed.
    /// </summary>
    private string _inputName = string.Empty;

    /// <summary>
    /// Each rect is passed to GUILayout.Window and assigned back from it every frame, so the
    /// position a window is dragged to persists. Update sizes these rects from the screen.
    /// </summary>
    private Rect _lobbyRect;
    private Rect _friendsRect;
    private Rect _chatRect;
    private Rect _updateInviteRect;
    private Rect _leaderboardRect;

    private Rect _notificationRect;
    private Rect _tutorialRect;
    private Rect _dailyQuestsRect;

    /// <summary>
    /// The last screen size seen. Both start at 0, so the first Update that gets past its early
    /// return builds every rect; until then the rects keep their default zero value.
    /// </summary>
    private int _scrWidth;
    private int _scrHeight;

    /// <summary>
    /// Set by the Search button and kept true until the friends window closes, so the result list
    /// stays visible across frames.
    /// </summary>
    private bool _showSearch;

    /// <summary>
    /// Forces a refresh on the next Update, regardless of _timer; Update clears it again.
    /// </summary>
    public bool TriggerUpdate { get; set; }
    /// <summary>
    /// Ticked each Update while a window is open, and drawn by OnGUI while its TimeLeft is not
    /// negative.
    /// </summary>
    public UINotificationItem CurNotification { get; set; }

    public bool LeaderboardEnabled { get; set; }
    public bool FriendsEnabled { get; set; }
    public bool TutorialShowed { get; set; }
    public bool LobbyEnabled { get; set; }
    public bool DailyQuestsEnabled { get; set; }

    public bool WasDisconnect { get; set; }

    protected override void LateAwake()
    {
        base.LateAwake();

    }

    /// <summary>
    /// On its first run _timer holds only one frame's delta and TriggerUpdate is false, so no
    /// refresh fires. When a window flag is already set, this call just builds the rects before the
    /// first OnGUI.
    /// </summary>
    public void Start()
    {
        Update();
    }

    public void Update()
    {
        // Everything below, including the refresh timer, the quest countdown and the notification
        // tick, pauses while the lobby, friends, leaderboard and quests windows are all closed.
        if (!LobbyEnabled && !FriendsEnabled && !LeaderboardEnabled && !DailyQuestsEnabled)
        {
            return;
        }
        // Screen.width and Screen.height are ints, so most sizes use integer division. At
        // 1920x1080 the friends rect is (480, 270, 960, 540). The notification rect is (480, 945,
        // 960, 77), since 1080*7/8 = 945 and 1080/14 truncates to 77. The daily quests rect uses
        // float divisors and comes out as (96, 317.6, 800, 540).
        if (_scrWidth != Screen.width || _scrHeight != Screen.height)
        {
        _scrHeight = Screen.height;
        _scrWidth = Screen.width;
           _scrollPositionLobby = Vector2.zero;
        _scrollPositionChat = Vector2.zero;
        _scrollPositionLeaderboard = Vector2.zero;
        _scrollPositionFriends = Vector2.zero;

        _friendsRect = new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2);
        _leaderboardRect = new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2);

        _tutorialRect = new Rect(Screen.width / 2, 0, Screen.width / 2, Screen.height / 2);
        _lobbyRect = new Rect(Screen.width / 2, 0, Screen.width / 2, Screen.height / 2);

        _dailyQuestsRect = new Rect(Screen.width / 20, Screen.height / 3.4f, Screen.width / 2.4f, Screen.height / 2);

        _lobbyRect = new Rect(Screen.width / 4, 0, Screen.width / 2, Screen.height / 2);
        _chatRect = new Rect(0, 0, Screen.width / 2, Screen.height / 2);

        _updateInviteRect = new Rect(Screen.width / 4, Screen.height / 3, Screen.width / 2, Screen.height / 3);
        _notificationRect = new Rect(Screen.width / 4, Screen.height * 7 / 8, Screen.width / 2, Screen.height * 1 / 14);
        }

        // UpdateChat also sends on a Return key event. Each path checks for an empty message and
        // clears _inputMessage after sending, so whichever runs first in a frame stops the other
        // from sending the same text again.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            if (UnitySingleton<MainMenuManager>.Instance.ShowChat && !string.IsNullOrEmpty(_inputMessage))
            {
                // The message goes to the server and is also posted to the local chat history
                // under the current chat user's Uid, with the player's own name taken from the
                // userstate response.
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SendChatMessage(_inputMessage, UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid);
                var userState = (UserState) SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
                UnitySingleton<MainMenuManager>.Instance.PostChatMessage(
                    UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid,
                    _inputMessage,
                    userState.Name);
                _inputMessage = string.Empty;
            }
        }
        
        // The leaderboard is requested on every refresh and online users only while the lobby is
        // open. Friends and quests are requested only until their ListReceived is true, after
        // which they are not asked for again here.
        _timer += Time.deltaTime;
        if (_timer > 5 || TriggerUpdate)
        {
            TriggerUpdate = false;
            if (LobbyEnabled)
            {
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetOnlineUsers();
            }
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RequestLeaderboard(MainMenuManager.LEADERBOARD_SIZE);

            var friendList = (GetFriends) SimpleSingleton<GlobalManager>.Instance.Requests["out.getfriends"];
            if (!friendList.ListReceived)
            {
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RequestFriends();
            }

            var quests = (AllQuests)SimpleSingleton<GlobalManager>.Instance.Requests["out.dailyquests"];
            if (!quests.ListReceived)
            {
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RequestQuests();
            }
            _timer = 0;
        }
        // Counts the next-quest wait down by real frame time and clamps it at 0. UpdateDailyQuests
        // hides its countdown label once it reaches 0.
        var allQuests = SimpleSingleton<GlobalManager>.Instance.Requests["out.dailyquests"] as AllQuests;
        allQuests.NextQuest -= Time.deltaTime;

        if (allQuests.NextQuest < 0) allQuests.NextQuest = 0;

        if (CurNotification != null)
        {
            CurNotification.Update();
        }
    }

    /// <summary>
    /// Each GUILayout.Window needs its own id: 25 chat, 30 friends, 35 leaderboard, 40 lobby, 45
    /// notification, 50 tutorials, 55 quests. Unity calls OnGUI several times per frame, once for
    /// each GUI event, so every callback here runs once per event.
    /// </summary>
    public void OnGUI()
    {
        if (!UnitySingleton<MainMenuManager>.HasInstance())
        {
            return;
        }
        // The notification is drawn before the popup check, so it stays on screen while popups are
        // open.
        if (CurNotification != null)
        {
            if (CurNotification.TimeLeft >= 0f)
            {
                _notificationRect = GUILayout.Window(45, _notificationRect, UpdateNotification, LocalizationHelper.GetString("notification", CaseTranslator.Case.MakeFirstLetterUpper));
            }
        }
        if (SimpleSingleton<PopupController>.Instance.Count > 0)
        {
            return;
        }
        if (LobbyEnabled)
        {
            var list = (ActiveLobbyUsers)SimpleSingleton<GlobalManager>.Instance.Requests["out.getonline"];
            _lobbyRect = GUILayout.Window(40, _lobbyRect, UpdateLobby, "Online: " + list.Online + "  Total: " + list.Total);
        }
        if (this.LeaderboardEnabled)
        {
            this._leaderboardRect = GUILayout.Window(35, this._leaderboardRect, this.UpdateLeaderboard, "LeaderBoard", new GUILayoutOption[0]);
        }
        if (this.FriendsEnabled)
        {
            // Closing the friends window by any route also hides the chat and clears the search.
            // This means the chat window can only appear while the friends window is open.
            this._friendsRect = GUILayout.Window(30, this._friendsRect, this.UpdateFriendsList, "Friends", new GUILayoutOption[0]);
        }
        else
        {
            this._inputName = string.Empty;
            this._showSearch = false;
            UnitySingleton<MainMenuManager>.Instance.ShowChat = false;
            this._scrollPositionChat = Vector2.zero;
        }

        if (UnitySingleton<MainMenuManager>.Instance.ShowChat)
        {
            // The window title names the chat partner and is rebuilt on every OnGUI call.
            var chatTo = UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Name;
            _chatRect = GUILayout.Window(25, _chatRect, UpdateChat, "Chat with " + chatTo);
        }

        if (DailyQuestsEnabled)
        {
            _dailyQuestsRect = GUILayout.Window(55, _dailyQuestsRect, UpdateDailyQuests, "Daily Quests");
        }

        if (TutorialShowed)
        {
            _tutorialRect = GUILayout.Window(50, _tutorialRect, UpdateTutorials, "Tutorials list");
        }
        
    }
   

    /// <summary>
    /// Lists the user's tutorials with a completion mark. Play is offered only for tutorials marked
    /// Opened, and it starts a tutorial search only when a deck is selected; the button is checked
    /// first, so a click without a deck does nothing. DragWindow with no rect lets the whole window
    /// act as a drag handle.
    /// </summary>
    public void UpdateTutorials(int id)
    {
        GUILayout.BeginVertical();
        var us = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
        foreach (var t in us.Tutorials)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(t.TutorialId + (t.Completed ? " (completed)" : string.Empty));
            if (t.Opened)
            {
                if (GUILayout.Button("Play") && UnitySingleton<MainMenuManager>.Instance.SelectedDeck != null)
                {
                    UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchTutorial(t.TutorialId, null);
                }
            }
            GUILayout.EndHorizontal();
        }
        GUI.DragWindow();
        GUILayout.EndVertical();
    }

    /// <summary>
    /// Shows the message and, if enabled, a button that does not stretch and forwards the click to
    /// the notification. There is no DragWindow call, so this window cannot be dragged.
    /// </summary>
    public void UpdateNotification(int id)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(CurNotification.Message);
        if (CurNotification.ButtonEnabled)
        {
            if (GUILayout.Button(CurNotification.NotificationButtonName, GUILayout.ExpandWidth(false)))
            {
                CurNotification.Click();
            }
        }
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Draws one row per quest with its progress, target and coin reward, for example "Win 3
    /// games(1/3) - 50 coins.". A Change button appears on each row only while quests.Changes is
    /// above 0.
    /// </summary>
    public void UpdateDailyQuests(int id)
    {
        GUILayout.BeginVertical();
        
        var quests = SimpleSingleton<GlobalManager>.Instance.Requests["out.dailyquests"] as AllQuests;
        foreach (var t in quests.Quests)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(t.Description + "(" + t.Progress + "/" + t.Target + ") - " + t.Reward + " coins.");
            if (quests.Changes > 0)
            {
                if (GUILayout.Button("Change"))
                {
                    UnitySingleton<MainMenuManager>.Instance.ChangeQuest(t.Uid);
                }
            }
            
            GUILayout.EndHorizontal();
        }
        if (quests.NextQuest > 0)
        {
            GUILayout.Label("---");
            // The cast truncates the remaining time, so 12.7 seconds shows as 12.
            GUILayout.Label("Next quest in " + (int)quests.NextQuest + " seconds.");
        }
        
        GUILayout.EndVertical();
    }

    public void UpdateLeaderboard(int id)
    {
        // Returning before any Begin call keeps the layout groups balanced. The window stops
        // drawing from the next OnGUI because the flag is now false.
        if (GUILayout.Button("Close"))
        {
            LeaderboardEnabled = false;
            return;
        }
        _scrollPositionLeaderboard = GUILayout.BeginScrollView(_scrollPositionLeaderboard);
        GUILayout.BeginVertical();

        // The heading is drawn in red, and the previous GUI color is restored before the rows so
        // only the heading is tinted.
        var old = GUI.color;
        GUI.color = Color.red;
        GUILayout.Label("Top " + 100 + " Users");
        
        var list = (LeaderBoard)SimpleSingleton<GlobalManager>.Instance.Requests["out.leaderboard"];     
        GUI.color = old;

        for (var i = 0; i < list.UserStateList.Count; i++)
        {
            GUILayout.Label(list.UserStateList[i].Name + " (" + list.UserStateList[i].Elo + ")");
            if (i > 100)
            {
                break;
            }
        }

        old = GUI.color;
        GUILayout.EndVertical();

        GUILayout.EndScrollView();
        GUI.DragWindow();
    }

    /// <summary>
    /// The periodic refresh in Update never reloads rooms; only the Refresh button here calls
    /// LoadLobbyRooms. The button label counts down from 6 to 1 as _timer runs toward its 5-second
    /// reset: at _timer 2.3 it shows (int)3.7, which is 3. Pressing the button does not reset
    /// _timer.
    /// </summary>
    public void UpdateLobby(int id)
    {
        if (GUILayout.Button("Close"))
        {
            LobbyEnabled = false;
            return;
        }
        var rooms = (RoomList) SimpleSingleton<GlobalManager>.Instance.Requests["out.getrooms"];
        _scrollPositionLobby = GUILayout.BeginScrollView(_scrollPositionLobby);
        GUILayout.BeginVertical();

        if (GUILayout.Button("Refresh (" + (int)Mathf.Max(6 - _timer, 0) + ")"))
        {
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.LoadLobbyRooms();
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetOnlineUsers();
        }
        var old = GUI.color;
        GUI.color = Color.red;
        GUILayout.Label("Rooms");
        GUI.color = old;

        for (var i = 0; i < rooms.Rooms.Count; i++ )
        {
            GUILayout.BeginHorizontal();
            // A two-player room gets a View button on each side, and each passes that side's
            // player Uid to JoinLobby. A one-player room offers Join game with its only player's
            // Uid. Rooms with any other player count draw an empty row.
            if (rooms.Rooms[i].Players.Count == 2)
            {
                if (GUILayout.Button("View"))
                {
                    UnitySingleton<MainMenuManager>.Instance.JoinLobby(rooms.Rooms[i], rooms.Rooms[i].Players[0].Uid);
                }
                GUILayout.Label(rooms.Rooms[i].Players[0].Name + "  VS  " + rooms.Rooms[i].Players[1].Name);
                if (GUILayout.Button("View"))
                {
                    UnitySingleton<MainMenuManager>.Instance.JoinLobby(rooms.Rooms[i], rooms.Rooms[i].Players[1].Uid);
                }
            }
            if (rooms.Rooms[i].Players.Count == 1)
            {               
                GUILayout.Label(rooms.Rooms[i].Players[0].Name);
                if (GUILayout.Button("Join game"))
                {
                    UnitySingleton<MainMenuManager>.Instance.JoinLobby(rooms.Rooms[i], rooms.Rooms[i].Players[0].Uid);
                }
            }
            GUILayout.EndHorizontal();
        }
        old = GUI.color;
        GUI.color = Color.red;
        GUILayout.Label("Active Users");
        GUI.color = old;
        var list = (ActiveLobbyUsers)SimpleSingleton<GlobalManager>.Instance.Requests["out.getonline"];
        for (var i = 0; i < list.Users.Count; i++)
        {
            GUILayout.Label(list.Users[i].Name + " (" + list.Users[i].Rank + ")");
        }

        old = GUI.color;
        GUI.color = Color.red;
        GUILayout.Label("Replays");
        GUI.color = old;

        // Games is enumerated as key/value pairs, so removing entries inside the foreach would
        // break the enumeration. Removals are collected here and applied after the loop.
        var removeList = new List<string>();
        foreach (var r in UnitySingleton<ReplayController>.Instance.Games)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(r.Key);
            if (GUILayout.Button("View"))
            {
                // The selected replay is set before loading GameScene, so it is in place when the
                // scene starts.
                UnitySingleton<ReplayController>.Instance.SelectedReplay = r.Key;
                UnitySingleton<SceneLoader>.Instance.GoToNextScene("GameScene");
            }
            if (GUILayout.Button("Remove"))
            {
                removeList.Add(r.Key);
            }
            GUILayout.EndHorizontal();
        }
        
        foreach (var r in removeList)
        {
            UnitySingleton<ReplayController>.Instance.RemoveGame(r);
        }

        GUILayout.EndVertical();

        GUILayout.EndScrollView();

        GUI.DragWindow();
    }

    /// <summary>
    /// Close only hides the chat; the message history in ChatList is kept for the next time the
    /// chat opens.
    /// </summary>
    public void UpdateChat(int id)
    {
        if (GUILayout.Button("Close"))
        {
            UnitySingleton<MainMenuManager>.Instance.ShowChat = false;
            return;
        }
        _scrollPositionChat = GUILayout.BeginScrollView(_scrollPositionChat);
        // The message column is fixed at half the screen height minus 20 pixels, so longer
        // histories scroll inside the scroll view.
        GUILayout.BeginVertical(GUILayout.Height(Screen.height / 2 - 20));
        // Creates an empty history the first time a user's chat opens, so the read below always
        // finds an entry.
        if (!UnitySingleton<MainMenuManager>.Instance.ChatList.ContainsKey(UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid))
        {
            UnitySingleton<MainMenuManager>.Instance.ChatList[UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid] = new List<ChatMessage>();
        }
        var list = UnitySingleton<MainMenuManager>.Instance.ChatList[UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid];
            
        for (var i = 0; i < list.Count; i++)
        {
            GUILayout.Label(list[i].ComposedMessage());
        }
        GUILayout.EndVertical();
        GUILayout.EndScrollView();
        GUILayout.BeginHorizontal();

        // This Return key event is checked before the text field is drawn, and it follows the same
        // send-and-clear steps as the button below.
        var e = Event.current;
        if (e.type == EventType.KeyDown && e.keyCode == KeyCode.Return && !string.IsNullOrEmpty(_inputMessage))
        {
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SendChatMessage(_inputMessage, UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid);
            var userState = (UserState) SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            UnitySingleton<MainMenuManager>.Instance.PostChatMessage(
                UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid, 
                _inputMessage,
                userState.Name);
            _inputMessage = string.Empty;
        }


        // The field is fixed at a third of the screen width and does not stretch with the window.
        _inputMessage = GUILayout.TextField(_inputMessage, GUILayout.ExpandWidth(false), GUILayout.Width(Screen.width / 3));
        if (GUILayout.Button("Send message"))
        {
            if (!string.IsNullOrEmpty(_inputMessage))
            {
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SendChatMessage(_inputMessage, UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid);
                var userState = (UserState) SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
                UnitySingleton<MainMenuManager>.Instance.PostChatMessage(
                    UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid,
                    _inputMessage,
                    userState.Name);
                _inputMessage = string.Empty;
            }
        }
        GUILayout.EndHorizontal();
        GUI.DragWindow();
    }

    /// <summary>
    /// The friends response is read before the Close check; Close returns before any layout group
    /// opens. Accept, Decline, Add and Remove only send requests here, and the lists shown are
    /// whatever the response objects currently hold.
    /// </summary>
    public void UpdateFriendsList(int id)
    {
        var list = (GetFriends)SimpleSingleton<GlobalManager>.Instance.Requests["out.getfriends"];
        if (GUILayout.Button("Close"))
        {
            FriendsEnabled = false;
            return;
        }
        _scrollPositionFriends = GUILayout.BeginScrollView(_scrollPositionFriends);
        GUILayout.BeginVertical();
        var old = GUI.color;
        GUI.color = Color.red;
        GUILayout.Label("Friend Requests(" + list.RequestsList.Count + ")");
        GUI.color = old;
        for (var i = 0; i < list.RequestsList.Count; i++)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(list.RequestsList[i].Name + " (" + list.RequestsList[i].Rank + ")");
            if (GUILayout.Button("Accept"))
            {
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.AcceptFriend(list.RequestsList[i].Uid);
            }
            if (GUILayout.Button("Decline"))
            {
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.DeclineFriend(list.RequestsList[i].Uid);
            }
            GUILayout.EndHorizontal();
        }
        old = GUI.color;
        GUI.color = Color.red;
        GUILayout.Label("Friends(" + list.FriendsList.Count + ")");
        GUI.color = old;
        for (var i = 0; i < list.FriendsList.Count; i++)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(list.FriendsList[i].Name + " (" + list.FriendsList[i].Rank + ")");
            // An online friend who is in a room gets Spectate, which is hidden while GameScene is
            // loaded. An online friend who is not in a room gets Duel, which only sends a request
            // when a deck is selected.
            if (list.FriendsList[i].Online)
            {
                if (list.FriendsList[i].RoomId != null)
                {

                    if (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() != "GameScene")
                    {
                        if (GUILayout.Button("Spectate"))
                        {
                            UnitySingleton<MainMenuManager>.Instance.JoinLobby(list.FriendsList[i].RoomId,
                                list.FriendsList[i].Uid);
                        }
                    }
                }
                else
                {
                    if (GUILayout.Button("Duel") && UnitySingleton<MainMenuManager>.Instance.SelectedDeck != null)
                    {
                        UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RequestDuel(list.FriendsList[i].Uid, UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck.Id);
                    }
                }
                // Chat toggles ShowChat and always sets the chat partner, so clicking Chat on
                // another friend while a chat is open closes the window and switches the partner.
                if (GUILayout.Button("Chat"))
                {
                    UnitySingleton<MainMenuManager>.Instance.ShowChat = !UnitySingleton<MainMenuManager>.Instance.ShowChat;
                    UnitySingleton<MainMenuManager>.Instance.CurrentChatUser = list.FriendsList[i];
                }
            }
            // When the removed friend is the current chat partner, the chat window is also closed.
            if (GUILayout.Button("Remove"))
            {
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RemoveFriend(list.FriendsList[i].Uid);
                if (UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid == list.FriendsList[i].Uid)
                {
                    UnitySingleton<MainMenuManager>.Instance.ShowChat = false;
                }
            }

            GUILayout.EndHorizontal();
        }
        // Add is offered only for found users whose Uid is not already in the friends list.
        var searchList = (SearchUser)SimpleSingleton<GlobalManager>.Instance.Requests["out.searchuser"];
        GUILayout.BeginHorizontal();

        _inputName = GUILayout.TextField(_inputName, GUILayout.ExpandWidth(false), GUILayout.Width(Screen.width / 3));
        if (GUILayout.Button("Search"))
        {
            _showSearch = true;
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchUser(_inputName);
        }
        GUILayout.EndHorizontal();
        if (_showSearch)
        {
            old = GUI.color;
            GUI.color = Color.red;
            GUILayout.Label("Found Users(" + searchList.UsersList.Count + ")");
            GUI.color = old;
            for (var i = 0; i < searchList.UsersList.Count; i++)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(searchList.UsersList[i].Name + " (" + searchList.UsersList[i].Rank + ")");
                if (list.FriendsList.Find(s => s.Uid == searchList.UsersList[i].Uid) == null)
                {
                    if (GUILayout.Button("Add"))
                    {
                        UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.AddFriend(searchList.UsersList[i].Uid);
                    }
                }

                GUILayout.EndHorizontal();
            }
        }
        GUILayout.EndVertical();
        GUILayout.EndScrollView();
        GUI.DragWindow();
    }

    /// <summary>
    /// Shows a duel invitation from the calltobattle response. Accept without a selected deck loads
    /// ModeSelectionScene and leaves IsInvitedForDuel set. With a deck, it joins the invitation's
    /// room using the deck's Id and clears the flag. Decline notifies the server with the
    /// opponent's Uid and clears the flag.
    /// </summary>
    private void updateInviteWindow(int id)
    {
        var duelInvite = (MatchInvitation)SimpleSingleton<GlobalManager>.Instance.Requests["calltobattle"];
        GUILayout.Label(string.Empty + duelInvite.OpponentUserState.Name + " has a game for you.");
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Accept"))
        {
            if (UnitySingleton<MainMenuManager>.Instance.SelectedDeck == null)
            {
                UnitySingleton<SceneLoader>.Instance.GoToNextScene("ModeSelectionScene");
                return;
            }
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchLobby(duelInvite.RoomId, UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck.Id);
            UnitySingleton<MainMenuManager>.Instance.IsInvitedForDuel = false;
        }
        if (GUILayout.Button("Decline"))
        {
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.DeclineDuel(duelInvite.OpponentUserState.Uid);
            UnitySingleton<MainMenuManager>.Instance.IsInvitedForDuel = false;
        }
        GUILayout.EndHorizontal();
        GUI.DragWindow();
    }

    /// <summary>
    /// Cancel tells the server to cancel the duel and clears IsInvitedForDuel. The 10000-by-20 drag
    /// rect limits dragging to the window's top 20-pixel strip across any width.
    /// </summary>
    private void updateWaitForDuelWindow(int id)
    {
        if (GUILayout.Button("Cancel"))
        {
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.CancelDuel();
            UnitySingleton<MainMenuManager>.Instance.IsInvitedForDuel = false;
        }
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
    }
}
