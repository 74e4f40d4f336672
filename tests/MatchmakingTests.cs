/*
 * Exercises matchmaking end to end: the client is driven by clicks, while other players are
 * simulated by Rival. A Rival is a raw WebSocket client that signs in with its own server account
 * and keeps every JSON message it receives. The client and the rivals meet in casual rooms, duels
 * and lobby rooms. The checks then cover the client's scene and game state, the messages the
 * client sent, the rivals' received messages and the server's GameRoom records. Client waits run
 * engine frames through RunUntil, while Rival.Await waits in real time because rivals receive on
 * background tasks. Some tests start the server and the client separately, so that rivals can
 * already be playing before the player signs in.
 */
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.Lobby;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Popups;
using GameServer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Matchmaking: the mode selection screen's play buttons, the queue, duels between friends, the lobby.</summary>
    public class MatchmakingTests : ClientTest
    {
        /// <summary>Another player: a client of the main socket signed in with an account of its own.</summary>
        private sealed class Rival : IDisposable
        {
            /// <summary>
            /// The main socket carries sign-in, searches and invitations, while _game is the
            /// separate room socket that EnterRoom opens.
            /// </summary>
            private readonly ClientWebSocket _socket = new ClientWebSocket();
            /// <summary>
            /// Both sockets' receive loops add to this queue and nothing ever removes from it, so
            /// Got and All see every message since creation, oldest first.
            /// </summary>
            private readonly ConcurrentQueue<JsonObject> _received = new ConcurrentQueue<JsonObject>();
            private readonly GameServerHost _server;
            private readonly ClientWebSocket _game = new ClientWebSocket();

            public Rival(GameServerHost server, string name)
            {
                _server = server;
                // Each rival is a fresh device account named after the given name, and it gets a
                // session id directly from the server state, so no sign-in screen is involved.
                Account = server.State.Create("device", name, name);
                string sid = server.State.NewSession(Account);
                // The connect blocks until done; the receive loop then runs on a background task
                // for as long as the socket stays open.
                _socket.ConnectAsync(server.SocketAddress, CancellationToken.None).GetAwaiter().GetResult();
                Task.Run(() => ReceiveAsync(_socket));
                // The session id signs the socket in; the constructor returns only after
                // out.authorization arrives, and otherwise fails after 10 seconds.
                Send(new JsonObject { ["type"] = "in.authorization", ["sid"] = sid });
                Assert.True(Await("out.authorization"), "rival signed in");
            }

            public Account Account { get; }

            /// <summary>
            /// The rival searches and prepares rooms with the first deck of its account.
            /// </summary>
            public string Deck => Account.Decks[0].Uid;

            /// <summary>
            /// Sends the message as one UTF-8 text frame and blocks until it is sent; with game set
            /// it uses the room socket, which EnterRoom must have opened first.
            /// </summary>
            public void Send(JsonObject message, bool game = false)
            {
                (game ? _game : _socket).SendAsync(Encoding.UTF8.GetBytes(message.ToJsonString()), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
            }

            /// <summary>Opens the game socket of a room found by a search and gets ready, as the client does when it enters the game scene.</summary>
            public void EnterRoom(string roomId)
            {
                // The room socket lives at the path room, relative to the server's socket address.
                _game.ConnectAsync(new Uri(_server.SocketAddress, "room"), CancellationToken.None).GetAwaiter().GetResult();
                Task.Run(() => ReceiveAsync(_game));
                // Room authorization names the rival's account and the room; in.ready is sent only
                // after out.roomauthorization has arrived.
                Send(new JsonObject { ["type"] = "in.roomauthorization", ["user_id"] = Account.Uid, ["room_id"] = roomId }, true);
                Assert.True(Await("out.roomauthorization"), "room entered");
                Send(new JsonObject { ["type"] = "in.ready" }, true);
            }

            /// <summary>
            /// Returns every message of the type received so far on either socket, in arrival
            /// order.
            /// </summary>
            public List<JsonObject> All(string type)
            {
                return _received.Where(m => (string)m["type"] == type).ToList();
            }

            /// <summary>Waits (real time: the server answers without the client's frames) for a message of a type.</summary>
            public bool Await(string type)
            {
                // Polls Got for up to 10000 milliseconds and returns true as soon as a message of
                // the type is present, which includes one that arrived earlier.
                return SpinWait.SpinUntil(() => Got(type) != null, 10000);
            }

            public JsonObject Got(string type)
            {
                // Returns the earliest message of the type, or null; later messages of the same
                // type can be reached only through All.
                return _received.FirstOrDefault(m => (string)m["type"] == type);
            }

            private async Task ReceiveAsync(ClientWebSocket socket)
            {
                // A message larger than the 64 KiB buffer arrives over several reads, which are
                // appended until EndOfMessage.
                var buffer = new byte[1 << 16];
                var text = new StringBuilder();
                try
                {
                    while (socket.State == WebSocketState.Open)
                    {
                        WebSocketReceiveResult result = await socket.ReceiveAsync(buffer, CancellationToken.None);
                        text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                        if (result.EndOfMessage)
                        {
                            // Only messages whose JSON is an object are queued, and other JSON
                            // values are dropped; the text is reset after each complete message
                            // either way.
                            if (JsonNode.Parse(text.ToString()) is JsonObject message)
                            {
                                _received.Enqueue(message);
                            }
                            text.Clear();
                        }
                    }
                }
                catch (WebSocketException)
                {
                }
            }

            /// <summary>
            /// Disposes both sockets, including the room socket even when EnterRoom was never
            /// called.
            /// </summary>
            public void Dispose()
            {
                _socket.Dispose();
                _game.Dispose();
            }
        }

        /// <summary>Signs in and opens the mode selection screen with the home screen's play button.</summary>
        private void OnModeSelection()
        {
            SignInAsGuest();
            Player.Player.Click("_playButton");
            // The scene loads before a deck is selected, so the scene and the selected deck are
            // awaited one after the other.
            Assert.True(RunUntil(() => ActiveScene == "ModeSelectionScene", 20f), "mode selection");
            Assert.True(RunUntil(() => MainMenuManager.Instance.SelectedDeck != null, 10f), "a deck selected");
        }

        /// <summary>
        /// The client's own uid, taken from the userstate request that GlobalManager holds.
        /// </summary>
        private string MyUid => ((UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]).Uid;

        /// <summary>Casual: clicks the casual play button and waits in the game scene for an opponent.</summary>
        private void SearchCasual()
        {
            Player.Player.Click("CasualButton");
            // The search has entered a room once the game scene is active and the client has sent
            // in.ready.
            Assert.True(RunUntil(() => ActiveScene == "GameScene" && Sent("in.ready").Count > 0, 30f), "waiting in the game scene");
        }

        [Fact]
        public void PracticeStartsAMatchAgainstTheBotWithTheSelectedDeck()
        {
            OnModeSelection();
            // The selected deck's id is read before the click, to compare with the collection
            // field of the in.playbot message.
            string deck = MainMenuManager.Instance.SelectedDeck.Deck.Id;

            Player.Player.Click("PracticeButton");

            Assert.True(RunUntil(() => ActiveScene == "GameScene" && Sent("in.ready").Count > 0, 30f), "match entered");
            Assert.Equal(deck, Sent("in.playbot").Single().Json["collection"]!.ToString());
            // LastRoomId names the room the server created, and that room's mode records a bot
            // match.
            Assert.Equal("play_with_bot", GameRoom.Find(MainMenuManager.Instance.LastRoomId).Mode);
        }

        [Fact]
        public void TheDeckChosenInTheDeckBuilderIsSelectedOnTheModeSelection()
        {
            SignInAsGuest();
            // A second deck that shares the first deck's hero is added on the server, and the
            // client reloads decks until it holds two.
            Server.State.Update(MyUid, a => a.Decks.Add(new DeckState { Uid = "second", Name = "Second", Hero = a.Decks[0].Hero }));
            MainMenuManager.Instance.ConnectionHandler.GetAllDecks();
            Assert.True(RunUntil(() => ((AvailableDecks)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"]).AllDecks.Count == 2, 10f), "two decks");
            Player.Player.Click("_decksButton");
            Assert.True(RunUntil(() => ActiveScene == "DeckBuilderScene", 20f), "deck builder");

            // NextDeckButton moves the deck builder to the second deck, and leaving and pressing
            // play must carry that choice over.
            Player.Player.Click("NextDeckButton");
            Player.Player.Click("BackButton");
            Player.Player.Click("_playButton");

            Assert.True(RunUntil(() => ActiveScene == "ModeSelectionScene" && MainMenuManager.Instance.SelectedDeck != null, 20f), "mode selection");
            Assert.Equal("second", MainMenuManager.Instance.SelectedDeck.Deck.Id);
        }

        [Fact]
        public void TwoCasualSearchesMeetInOneRoom()
        {
            OnModeSelection();
            SearchCasual();
            string room = MainMenuManager.Instance.LastRoomId;
            // The player's search has opened a room that still waits for a second player.
            Assert.True(GameRoom.Find(room).Waiting);

            using var rival = new Rival(Server, "Rival");
            // The rival searches with the same casual signature and mode, so the server has to
            // place it in the waiting room.
            rival.Send(new JsonObject { ["type"] = "in.play", ["signature"] = "casual", ["mode"] = "casual", ["collection"] = rival.Deck });

            // The match has started for both sides once the rival has battle and the client shows
            // its start hand.
            Assert.True(RunUntil(() => rival.Got("battle") != null && Find("SelectHandButton") != null, 20f), "match started");
            Assert.Equal(0, (int)rival.Got("out.play")["rc"]);
            // The rival's battle message must name the player's room, and the search reply's rc
            // must be 0.
            Assert.Equal(room, (string)rival.Got("battle")["room_id"]);
            Assert.Equal(rival.Account.Uid, GameRoom.Find(room).SecondUserId);
            // The room records the rival as its second user and holds the rival's name in its Bot
            // entry.
            Assert.Equal("Rival", GameRoom.Find(room).Bot.Name);
        }

        [Fact]
        public void TwoPlayersOfACasualRoomEachPlayTheirOwnSide()
        {
            OnModeSelection();
            using var rival = new Rival(Server, "Rival");
            // Here the order is reversed: the rival searches first, gets its room and enters it
            // over the room socket before the player searches.
            rival.Send(new JsonObject { ["type"] = "in.play", ["signature"] = "casual", ["mode"] = "casual", ["collection"] = rival.Deck });
            Assert.True(rival.Await("battle"), "the rival waits in a room");
            string room = (string)rival.Got("battle")["room_id"];
            rival.EnterRoom(room);

            SearchCasual();
            // The player's search must join the rival's room.
            Assert.Equal(room, MainMenuManager.Instance.LastRoomId);
            GameManager game = NoSingleton<GameManager>.Instance;
            // The player is side 1 because the rival took the room first; rival.Await inside the
            // condition blocks in real time until starthand arrives, for up to 10 seconds per
            // call.
            Assert.True(RunUntil(() => Find("SelectHandButton") != null && game.PlayerIndex == 1 && rival.Await("starthand"), 30f), "both see their start hands, the player as the second side");
            // The rival searched first and plays the first side; the player the second, with its own cards.
            Assert.Equal(0, (int)rival.Got("roomready")["index"]);
            // The rival's start hand has the same card ids, in order, as the room's Player hand,
            // so the room's Player is the first side.
            Assert.Equal(GameRoom.Find(room).Player.Hand.Select(c => c.Id), rival.Got("starthand")["cards"]!.AsArray().Select(c => (string)c!["id"]));
            Player.Player.Click("SelectHandButton");
            // Both sides confirm their start hands, and the empty array keeps all of the rival's
            // cards.
            rival.Send(new JsonObject { ["type"] = "in.changemycardsandstart", ["cards"] = new JsonArray() }, true);
            // Side 0, the rival, moves first once the start hand panel has closed.
            Assert.True(RunUntil(() => game.IsStarted && !game.StartHandGameObject.activeSelf && game.CurrentPlayerIndex == 0, 30f), "the rival's turn");
            // Collects the ids of the active cards placed directly under the player's hand; the
            // next check compares them with the room's Bot hand, regardless of order.
            Func<List<string>> hand = () => game.BoardGameObject.PlayerHand.GetComponentsInChildren<Assets.Scripts.Game.GameCompositeCard>()
                .Where(c => c.transform.parent == game.BoardGameObject.PlayerHand.transform && c.gameObject.activeSelf).Select(c => c.Id).ToList();
            Assert.True(RunUntil(() => hand().OrderBy(i => i).SequenceEqual(GameRoom.Find(room).Bot.Hand.Select(c => c.Id).OrderBy(i => i)), 10f), "the player's own hand");

            // The first player ends its turn: the second sees its own turn, with the card it drew.
            rival.Send(new JsonObject { ["type"] = "in.nextstep" }, true);

            // After the rival ends its turn, the player's hand holds GameRoom.StartHand cards plus
            // the one it drew.
            Assert.True(RunUntil(() => game.CurrentPlayerIndex == game.PlayerIndex && game.EndTurnButton.interactable && hand().Count == GameRoom.StartHand + 1, 30f), "the player's turn");
            Player.Player.Click("EndTurnButton");
            // The rival has its turn again once its latest steptime names player index 0.
            Assert.True(RunUntil(() => Sent("in.nextstep").Count == 2 && rival.All("steptime").Count > 0 && (int)rival.All("steptime").Last()["player_index"] == 0, 20f), "the rival's turn again");
        }

        [Fact]
        public void CancellingTheSearchLeavesTheQueue()
        {
            OnModeSelection();
            SearchCasual();
            string room = MainMenuManager.Instance.LastRoomId;

            // Cancelling must send in.stopsearchinggame and bring back mode selection, and the
            // server must remove the waiting room.
            Player.Player.Click("CancelGameButton");

            Assert.True(RunUntil(() => ActiveScene == "ModeSelectionScene" && Sent("in.stopsearchinggame").Count > 0, 20f), "back on mode selection");
            Assert.True(RunUntil(() => GameRoom.Find(room) == null, 5f), "room closed");
            using var rival = new Rival(Server, "Rival");
            rival.Send(new JsonObject { ["type"] = "in.play", ["signature"] = "casual", ["mode"] = "casual", ["collection"] = rival.Deck });
            Assert.True(RunUntil(() => rival.Got("battle") != null, 10f));
            // A new search by a rival opens a different room, which shows that the cancelled room
            // left the queue.
            Assert.NotEqual(room, (string)rival.Got("battle")["room_id"]);
        }

        [Fact]
        public void RankedIsRefusedUntilTheModeIsUnlocked()
        {
            OnModeSelection();
            // The ranked mode is removed on the server, and the client reloads its modes until
            // rating shows as locked.
            Server.State.Update(MyUid, a => a.Modes.Remove("rating"));
            MainMenuManager.Instance.ConnectionHandler.GetMyModes();
            Assert.True(RunUntil(() => !SimpleSingleton<AvailableModes>.Instance.IsUnlocked("rating"), 10f));

            Player.Player.Click("RankedButton");
            // A locked mode shows an information popup and sends no search.
            Assert.True(RunUntil(() => SimpleSingleton<PopupController>.Instance.HasPopup<InformationPopup>(), 5f), "locked notice");
            Assert.Empty(Sent("in.play"));

            Server.State.Update(MyUid, a => a.Modes.Add("rating"));
            // The unlock reaches the client as a pushed out.modesunlocked message, without any
            // reload request.
            Server.State.Push(MyUid, new JsonObject { ["type"] = "out.modesunlocked", ["modes"] = new JsonArray("rating") });
            Assert.True(RunUntil(() => SimpleSingleton<AvailableModes>.Instance.IsUnlocked("rating"), 10f));
            Player.Player.Click("RankedButton");
            Assert.True(RunUntil(() => Sent("in.play").Count > 0, 10f));
            // The single in.play names the ranked mode as rating.
            Assert.Equal("rating", Sent("in.play").Single().Json["mode"]!.ToString());
        }

        [Fact]
        public void ADeckWithTooFewCardsIsRefusedBeforeTheSearch()
        {
            SignInAsGuest();
            var decks = (AvailableDecks)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"];
            Assert.True(RunUntil(() => decks.AllDecks.Count > 0, 10f), "decks");
            // The server's deck loses cards below the minimum; the client loads the decks again.
            Server.State.Update(MyUid, a => a.Decks[0].Cards.RemoveRange(0, a.Decks[0].Cards.Count - 3));
            MainMenuManager.Instance.ConnectionHandler.GetAllDecks();
            Assert.True(RunUntil(() => ((AvailableDecks)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"]).AllDecks[0].Count() == 3, 10f), "decks reloaded");
            Player.Player.Click("_playButton");
            Assert.True(RunUntil(() => ActiveScene == "ModeSelectionScene" && MainMenuManager.Instance.SelectedDeck != null, 20f));

            Player.Player.Click("PracticeButton");

            // Practice with the short deck opens the edit deck popup, sends no in.playbot and
            // stays on mode selection.
            Assert.True(RunUntil(() => SimpleSingleton<PopupController>.Instance.HasPopup<EditDeckPopupController>(), 5f), "edit deck popup");
            Assert.Empty(Sent("in.playbot"));
            Assert.Equal("ModeSelectionScene", ActiveScene);
        }

        /// <summary>The rival as the friends list holds it (the userstate shape the server lists players in).</summary>
        private UserState AsFriend(Rival rival)
        {
            // Builds the server's JSON for the rival's account inside a read of the server state.
            JsonObject user = Server.State.Read(state => LobbyReplies.User(state, rival.Account));
            // The userstate request then parses that JSON, through the client's JSONObject, into
            // the object the friends list would hold.
            return (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"].Create(new JSONObject(user.ToJsonString()));
        }

        [Fact]
        public void AFriendChallengedToADuelMeetsThePlayerInTheDuelRoom()
        {
            SignInAsGuest();
            using var rival = new Rival(Server, "Rival");
            // The friends list's duel button opens the challenge popup (ChatController.ShowDuelInvitePopup).
            SimpleSingleton<PopupController>.Instance.ShowSocialDuelInvitePopup().GetComponent<DuelInviteController>().Init(AsFriend(rival));
            Player.Player.Click("ConfirmButton");
            Assert.True(RunUntil(() => ActiveScene == "ModeSelectionScene" && MainMenuManager.Instance.SelectedDeck != null, 20f), "duel screen");

            Player.Player.Click("PlayButton2");

            // The challenge has gone out once the rival gets calltobattle and the client is in the
            // game scene; the client's in.requestbattle names the rival's uid.
            Assert.True(RunUntil(() => rival.Got("calltobattle") != null && ActiveScene == "GameScene", 20f), "challenge sent");
            Assert.Equal(rival.Account.Uid, Sent("in.requestbattle").Single().Json["uid"]!.ToString());
            string room = (string)rival.Got("calltobattle")["room_id"];
            // The rival accepts by preparing the room from calltobattle with its own deck; an rc
            // of 0 and the rival as second user confirm the duel.
            rival.Send(new JsonObject { ["type"] = "in.preparelobbyroom", ["room_id"] = room, ["collection"] = rival.Deck });
            Assert.True(RunUntil(() => rival.Got("out.preparelobbyroom") != null && Find("SelectHandButton") != null, 20f), "duel started");
            Assert.Equal(0, (int)rival.Got("out.preparelobbyroom")["rc"]);
            Assert.Equal(rival.Account.Uid, GameRoom.Find(room).SecondUserId);
        }

        [Fact]
        public void TheSocialWindowLogsNoExceptionWhileTheChallengerWaitsInTheGameScene()
        {
            SignInAsGuest();
            using var rival = new Rival(Server, "Rival");
            Player.Player.Click("_chatButton");
            // Exceptions are recorded from this point on, after the social window opens, so any
            // logged while the challenger waits are caught.
            List<string> exceptions = RecordExceptions();
            SimpleSingleton<PopupController>.Instance.ShowSocialDuelInvitePopup().GetComponent<DuelInviteController>().Init(AsFriend(rival));
            Player.Player.Click("ConfirmButton");
            Assert.True(RunUntil(() => ActiveScene == "ModeSelectionScene" && MainMenuManager.Instance.SelectedDeck != null, 20f), "duel screen");

            Player.Player.Click("PlayButton2");

            // LoadingPopup2 is the view shown while the friend has not answered.
            Assert.True(RunUntil(() => Find("LoadingPopup2(Clone)") != null, 20f), "waiting for the friend");
            // The condition never holds, so this only runs the client for one more second of
            // frames, ignoring the result, so that exceptions during the wait get recorded.
            RunUntil(() => false, 1f);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void ADuelInvitationIsAcceptedAndAnotherDeclined()
        {
            SignInAsGuest();
            Assert.True(RunUntil(() => Object.FindObjectOfType<Assets.Scripts.Missions.NewMissions.NewMissionsListPopup>() != null, 10f));
            Object.FindObjectOfType<Assets.Scripts.Missions.NewMissions.NewMissionsListPopup>().Close();
            using var first = new Rival(Server, "First");
            using var second = new Rival(Server, "Second");

            // A rival invites the player directly: in.requestbattle names the player's uid, also
            // as its signature, along with the rival's deck.
            second.Send(new JsonObject { ["type"] = "in.requestbattle", ["uid"] = MyUid, ["signature"] = MyUid, ["collection"] = second.Deck });
            Assert.True(RunUntil(() => Find("DeclineButton") != null, 10f), "invitation shown");
            EngineLoop.Step();
            Player.Player.Click("DeclineButton");
            // Declining sends in.refusebattle with the inviter's uid, and the inviter receives
            // cancelbattle.
            Assert.True(RunUntil(() => second.Got("cancelbattle") != null, 10f), "declined");
            Assert.Equal(second.Account.Uid, Sent("in.refusebattle").Single().Json["uid"]!.ToString());

            first.Send(new JsonObject { ["type"] = "in.requestbattle", ["uid"] = MyUid, ["signature"] = MyUid, ["collection"] = first.Deck });
            Assert.True(RunUntil(() => Find("AcceptButton") != null, 10f), "second invitation shown");
            EngineLoop.Step();
            Player.Player.Click("AcceptButton");
            Assert.True(RunUntil(() => ActiveScene == "ModeSelectionScene" && MainMenuManager.Instance.SelectedDeck != null, 20f), "duel screen");
            Player.Player.Click("PlayButton2");

            Assert.True(RunUntil(() => ActiveScene == "GameScene" && Find("SelectHandButton") != null, 30f), "duel started");
            // The first rival learns the room id from its out.requestbattle reply; the player must
            // have prepared that room and be its second user.
            string room = (string)first.Got("out.requestbattle")["room_id"];
            Assert.Equal(room, Sent("in.preparelobbyroom").Single().Json["room_id"]!.ToString());
            Assert.Equal(MyUid, GameRoom.Find(room).SecondUserId);
        }

        /// <summary>Two other players meet in a casual room; returns the room's id.</summary>
        private string TwoRivalsPlaying(Rival first, Rival second)
        {
            first.Send(new JsonObject { ["type"] = "in.play", ["signature"] = "casual", ["mode"] = "casual", ["collection"] = first.Deck });
            Assert.True(first.Await("battle"));
            second.Send(new JsonObject { ["type"] = "in.play", ["signature"] = "casual", ["mode"] = "casual", ["collection"] = second.Deck });
            // The first search waits in a room and the second joins it, so the id is read from the
            // second rival's battle message.
            Assert.True(second.Await("battle"));
            return (string)second.Got("battle")["room_id"];
        }

        /// <summary>Two other players meet in a casual room, then the player signs in and opens the games list; returns the room's id.</summary>
        private string OpenGamesListOfTwoRivals(Rival first, Rival second)
        {
            string room = TwoRivalsPlaying(first, second);
            // The client starts only after the rivals are matched, so the games list opens with
            // their game already running.
            StartClient();
            Assert.True(RunUntil(() => Find("GuestLoginButton") != null), "sign-in screen");
            Player.Player.Click("GuestLoginButton");
            Assert.True(RunUntil(() => ActiveScene == "HomeScene"), "home screen");
            Assert.True(RunUntil(() => Object.FindObjectOfType<Assets.Scripts.Missions.NewMissions.NewMissionsListPopup>() != null, 10f));
            Object.FindObjectOfType<Assets.Scripts.Missions.NewMissions.NewMissionsListPopup>().Close();

            Player.Player.Click("_gamesListButton");
            Assert.True(RunUntil(() => Object.FindObjectOfType<Assets.Scripts.Game.PopupControllers.GameContent>() != null, 10f), "a game listed");
            return room;
        }

        [Fact]
        public void TheOpenGamesListShowsAGameWhileItRuns()
        {
            SignInAsGuest();
            using var first = new Rival(Server, "First");
            using var second = new Rival(Server, "Second");
            Assert.True(RunUntil(() => Object.FindObjectOfType<Assets.Scripts.Missions.NewMissions.NewMissionsListPopup>() != null, 10f));
            Object.FindObjectOfType<Assets.Scripts.Missions.NewMissions.NewMissionsListPopup>().Close();
            // The games list is opened before the rivals meet, so the row has to appear while the
            // list is already open.
            Player.Player.Click("_gamesListButton");

            string room = TwoRivalsPlaying(first, second);
            Assert.True(RunUntil(() => Object.FindObjectOfType<Assets.Scripts.Game.PopupControllers.GameContent>() != null, 10f), "the game listed");
            var row = Object.FindObjectOfType<Assets.Scripts.Game.PopupControllers.GameContent>();
            Assert.Equal("First", row.FirstPlayerName.text);
            Assert.Equal("Second", row.SecondPlayerName.text);

            second.EnterRoom(room);
            // The second rival enters the room and surrenders; after its result the row has to
            // leave the list.
            second.Send(new JsonObject { ["type"] = "in.surrender" }, true);
            Assert.True(second.Await("result"), "match ended");
            Assert.True(RunUntil(() => Object.FindObjectOfType<Assets.Scripts.Game.PopupControllers.GameContent>() == null, 10f), "the game gone");
        }

        [Fact]
        public void AGameOfTheListIsWatched()
        {
            // The server starts on its own here, so the rivals can be playing before the client
            // exists.
            StartServer();
            using var first = new Rival(Server, "First");
            using var second = new Rival(Server, "Second");
            string room = OpenGamesListOfTwoRivals(first, second);
            first.EnterRoom(room);
            second.EnterRoom(room);
            first.Send(new JsonObject { ["type"] = "in.changemycardsandstart", ["cards"] = new JsonArray() }, true);
            // Both rivals enter the room and keep their start hands, and a steptime to the first
            // rival marks that the first turn is under way.
            second.Send(new JsonObject { ["type"] = "in.changemycardsandstart", ["cards"] = new JsonArray() }, true);
            Assert.True(first.Await("steptime"), "the match under way");

            Player.Player.Click("SpectateButton");

            Assert.True(RunUntil(() => ActiveScene == "GameScene" && Sent("in.spectatorconnect").Count > 0, 30f), "watching");
            // Watching takes two requests, in.getspectatorkey and in.spectatorconnect, both for
            // the listed room.
            Assert.Equal(room, Sent("in.getspectatorkey").Single().Json["room_id"]!.ToString());
            Assert.Equal(room, Sent("in.spectatorconnect").Single().Json["room_id"]!.ToString());
            GameManager game = NoSingleton<GameManager>.Instance;
            Assert.True(RunUntil(() => game.IsSpectator && game.BoardState != null && game.CurrentPlayerIndex == 0, 20f), "the board shown");
            // The players receive out.updatespectatorcount once the spectator has joined.
            Assert.True(first.Await("out.updatespectatorcount"), "the players are told of the spectator");

            // The first player ends its turn: the spectator sees the second player's turn.
            first.Send(new JsonObject { ["type"] = "in.nextstep" }, true);
            Assert.True(RunUntil(() => game.CurrentPlayerIndex == 1, 20f), "the move seen");
        }

        [Fact]
        public void AnUnfinishedMatchIsResumedAfterSigningInAgain()
        {
            OnModeSelection();
            Player.Player.Click("PracticeButton");
            Assert.True(RunUntil(() => ActiveScene == "GameScene" && Find("SelectHandButton") != null, 30f), "match entered");
            Player.Player.Click("SelectHandButton");
            Assert.True(RunUntil(() => NoSingleton<GameManager>.Instance.IsStarted && Sent("in.changemycardsandstart").Count > 0, 30f), "first turn");
            string room = MainMenuManager.Instance.LastRoomId;

            // After Restart the client has to sign in again, while the server still holds the
            // unfinished bot room.
            Restart();
            Assert.True(RunUntil(() => Find("GuestLoginButton") != null, 30f), "sign-in screen");
            Player.Player.Click("GuestLoginButton");

            // The server names the unfinished match (openedconnection); the client goes back into its room and the match carries on.
            Assert.True(RunUntil(() => ActiveScene == "GameScene" && MainMenuManager.Instance.LastRoomId == room, 60f), "match resumed");
            Assert.True(RunUntil(() => NoSingleton<GameManager>.Instance != null && NoSingleton<GameManager>.Instance.IsStarted
                && NoSingleton<GameManager>.Instance.CurrentPlayerIndex == NoSingleton<GameManager>.Instance.PlayerIndex
                && NoSingleton<GameManager>.Instance.EndTurnButton.interactable, 30f), "the player's turn shown again");
            GameManager game = NoSingleton<GameManager>.Instance;
            // Ending the turn in a bot match passes through the bot's turn, so the step number
            // rises by 2, for example from 3 to 5, and the turn is the player's again.
            int step = game.BoardState.StepNumber;
            Player.Player.Click("EndTurnButton");
            Assert.True(RunUntil(() => game.BoardState.StepNumber == step + 2 && game.CurrentPlayerIndex == game.PlayerIndex, 20f), "the turn ended and the next one came");
            // Exactly one in.nextstep is sent, and two room authorizations: one for entering the
            // room before the restart and one for entering it after.
            Assert.Single(Sent("in.nextstep"));
            Assert.Equal(2, Sent("in.roomauthorization").Count);
            // The RunUntil must return false, meaning neither a scene change nor a new GameManager
            // happened within 5 seconds.
            Assert.False(RunUntil(() => ActiveScene != "GameScene" || NoSingleton<GameManager>.Instance != game, 5f), "stays in the match");
        }

        [Fact]
        public void ADeckOfALockedFactionOffersAFightWithItsCommander()
        {
            OnModeSelection();
            string faction = MainMenuManager.Instance.SelectedDeck.Deck.Hero.Faction;
            // The faction of the selected deck's hero is removed on the server, and the client
            // reloads factions until it shows as locked.
            Server.State.Update(MyUid, a => a.Factions.Remove(faction));
            MainMenuManager.Instance.ConnectionHandler.GetMyFactions();
            Assert.True(RunUntil(() => !SimpleSingleton<AvailableFactions>.Instance.IsUnlocked(faction), 10f));

            Player.Player.Click("PracticeButton");
            // Practice with a deck of a locked faction offers, through a YesButton, a fight with
            // that faction's commander instead.
            Assert.True(RunUntil(() => Find("YesButton") != null, 5f), "the commander's fight offered");
            EngineLoop.Step();
            Player.Player.Click("YesButton");

            Assert.True(RunUntil(() => ActiveScene == "GameScene" && Sent("in.ready").Count > 0, 30f), "match entered");
            // The resulting in.playbot names the faction and carries no collection.
            Assert.Equal(faction, Sent("in.playbot").Single().Json["faction"]!.ToString());
            Assert.Null(Sent("in.playbot").Single().Json["collection"]);
        }

        [Fact]
        public void TheLobbyListsTheRoomsAndThePlayersOnline()
        {
            StartServer();
            using var first = new Rival(Server, "First");
            using var second = new Rival(Server, "Second");
            // The rivals are matched before the client starts, so signing in loads the rooms and
            // online players with them present.
            string room = TwoRivalsPlaying(first, second);

            StartClient();
            Assert.True(RunUntil(() => Find("GuestLoginButton") != null), "sign-in screen");
            Player.Player.Click("GuestLoginButton");
            Assert.True(RunUntil(() => ActiveScene == "HomeScene"), "home screen");

            var rooms = (RoomList)SimpleSingleton<GlobalManager>.Instance.Requests["out.getrooms"];
            var online = (ActiveLobbyUsers)SimpleSingleton<GlobalManager>.Instance.Requests["out.getonline"];
            // The online list holds exactly the two rivals, so the signed-in player is not counted
            // in it.
            Assert.True(RunUntil(() => rooms.Rooms.Any() && online.Users.Count == 2, 10f), "lobby loaded");
            // The room's players are listed in the order they searched.
            Assert.Equal(new[] { "First", "Second" }, rooms.Rooms.Single(r => r.RoomId == room).Players.Select(p => p.Name));
            Assert.Equal(new[] { "First", "Second" }, online.Users.Select(u => u.Name).OrderBy(n => n));
        }

        [Fact]
        public void AnOpenLobbyRoomIsJoined()
        {
            SignInAsGuest();
            using var rival = new Rival(Server, "Rival");
            rival.Send(new JsonObject { ["type"] = "in.play", ["signature"] = "casual", ["mode"] = "casual", ["collection"] = rival.Deck });
            Assert.True(rival.Await("battle"));
            string roomId = (string)rival.Got("battle")["room_id"];
            // The lobby rooms are loaded again, because the rival's room opened after sign-in.
            MainMenuManager.Instance.ConnectionHandler.LoadLobbyRooms();
            Assert.True(RunUntil(() => ((RoomList)SimpleSingleton<GlobalManager>.Instance.Requests["out.getrooms"]).Rooms.Any(r => r.RoomId == roomId), 10f), "room listed");

            // The lobby window's "Join game" of a room with one player.
            LobbyRoom room = ((RoomList)SimpleSingleton<GlobalManager>.Instance.Requests["out.getrooms"]).Rooms.Single(r => r.RoomId == roomId);
            // JoinLobby with the player's uid stands in for the lobby window's join; the client
            // then prepares the room and becomes its second user.
            MainMenuManager.Instance.JoinLobby(room, MyUid);

            Assert.True(RunUntil(() => ActiveScene == "GameScene" && Find("SelectHandButton") != null, 30f), "match started");
            Assert.Equal(roomId, Sent("in.preparelobbyroom").Single().Json["room_id"]!.ToString());
            Assert.Equal(MyUid, GameRoom.Find(roomId).SecondUserId);
        }
    }
}
