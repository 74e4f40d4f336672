/*
 * Tests the home screen's social and progress features: friends, requests, blocking, chat, a
 * friend's decks, daily quests and their changes, mode counters, the leaderboard, profile avatars
 * and commander rewards, the nickname, notifications, referrals and new missions. The other player
 * is an account created in the server's state. SocialReplies helpers act for it and push results
 * to the client, while Server.State.Update and Push change state or send events directly. Client
 * state comes from GlobalManager's Requests entries and from PopupController, and the tests poll
 * with RunUntil until the server's state and the client's view agree.
 */
using System.Text.Json.Nodes;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.DailyQuests;
using Assets.Scripts.Game.Data.Referals;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Missions.NewMissions;
using Assets.Scripts.Popups;
using Assets.Scripts.Popups.PlayerProfile.Common;
using Assets.Scripts.Popups.PlayerProfile.Progress;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Daily quests, achievements, mode counters; friends, chat, black list; leaderboard, profile
    /// and nickname. The client is one player; the other player is an account of the
    /// server stand-in whose actions (a request, an acceptance, a message) the server pushes through SocialReplies.
    /// </summary>
    public class SocialTests : ClientTest
    {
        private static PopupController Popups => SimpleSingleton<PopupController>.Instance;

        /// <summary>
        /// Read from the stored userstate on every call, so it follows a newer userstate.
        /// </summary>
        private string MyUid => ((UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]).Uid;

        private Account SignInWithOther(string otherName)
        {
            SignInAsGuest();
            // A condition that is never true makes RunUntil run the loop for the full two seconds,
            // letting sign-in traffic settle before the other account is added; the same idiom is
            // used for short pauses below.
            RunUntil(() => false, 2f);
            // An anonymous account whose login carries the other- prefix, so it differs from the
            // guest's.
            Account other = Server.State.Create("anonymous", "other-" + otherName, otherName);
            return other;
        }

        private void MakeFriends(Account other)
        {
            string me = MyUid;
            // Both accounts list each other, so the friendship holds from either side in the
            // server's state.
            Server.State.Update(me, a => a.Friends.Add(other.Uid));
            Server.State.Update(other.Uid, a => a.Friends.Add(me));
            // What the server pushes when a friendship forms: the client asks for its friends again.
            Server.State.Push(me, new JsonObject { ["type"] = "newfriend" });
            // The refetched list must hold exactly the one friend.
            Assert.True(RunUntil(() => ((GetFriends)SimpleSingleton<GlobalManager>.Instance.Requests["out.getfriends"]).FriendsList.Count == 1));
        }

        private FriendsWindowController OpenSocialWindow()
        {
            Player.Player.Click("_chatButton");
            Assert.True(RunUntil(() => Popups.HasPopup<FriendsWindowController>(), 5f));
            return Popups.Get<FriendsWindowController>();
        }

        private static FriendInfo Row(ToggleGroup list, int index)
        {
            // Rows are the children of the toggle group's transform, so index 0 is the first row.
            return list.transform.GetChild(index).GetComponent<FriendInfo>();
        }

        [Fact]
        public void ChatButtonOpensTheSocialWindowListingFriends()
        {
            Account other = SignInWithOther("Bob");
            MakeFriends(other);

            FriendsWindowController window = OpenSocialWindow();

            Assert.True(window.FriendsToggle.isOn);
            FriendInfo row = Row(window.FriendsList, 0);
            Assert.True(row.gameObject.activeSelf);
            Assert.Equal("Bob", row.Name.text);
            // The window's own player panel shows the guest, whom the server named Pilot1.
            Assert.Equal("Pilot1", window.Player.Name.text);
            Assert.False(window.NoFriendsGameObject.activeSelf);
        }

        [Fact]
        public void SearchAPlayerAndSendAFriendRequest()
        {
            Account other = SignInWithOther("Bobby");
            FriendsWindowController window = OpenSocialWindow();

            Player.Player.Click("AddFriendButton");
            Assert.True(RunUntil(() => Popups.HasPopup<AddFriendWindowController>(), 5f));
            // A search for "bob" is expected to return a single row, the account Bobby.
            Player.Player.Execute("type SearchInput bob");
            AddFriendWindowController add = Popups.Get<AddFriendWindowController>();
            Player.Player.Click("SearchButton");
            Assert.True(RunUntil(() => add.FriendsListContent.transform.childCount == 1 && Row(add.FriendsListContent, 0).gameObject.activeSelf));
            Assert.Equal("Bobby", Row(add.FriendsListContent, 0).Name.text);

            // Selects the result row by its object, and then the request is confirmed.
            UiInput.Click(Row(add.FriendsListContent, 0).gameObject);
            Player.Player.Click("ConfirmButton");

            Assert.True(RunUntil(() => Sent("in.friendrequest").Count == 1));
            // The request is stored on the other account's FriendRequests under the guest's uid.
            Assert.True(RunUntil(() => Server.State.Read(s => s.FindByUid(other.Uid)!.FriendRequests.Contains(MyUid))));
            Assert.False(Popups.HasPopup<AddFriendWindowController>());
        }

        [Fact]
        public void TheLastOpponentIsAskedAsAFriendFromItsRow()
        {
            Account other = SignInWithOther("Opal");
            // What a finished match's result keeps: the opponent.
            UnitySingleton<MainMenuManager>.Instance.LastOpponent = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]
                .Create(new JSONObject(LobbyReplies.User(Server.State, other).ToJsonString()), false);
            OpenSocialWindow();

            Player.Player.Click("AddOpponentButton");

            // The click on the opponent's row must leave a request from the guest on that account.
            Assert.True(RunUntil(() => Server.State.Read(s => s.FindByUid(other.Uid)!.FriendRequests.Contains(MyUid))));
        }

        [Fact]
        public void AnIncomingRequestIsShownAndAcceptingMakesBothFriends()
        {
            Account other = SignInWithOther("Carol");

            // FriendRequestFrom returns a bool: it is true here, and false once the requester is
            // blocked, as the block test shows.
            Assert.True(SocialReplies.FriendRequestFrom(Server.State, other.Uid, MyUid));
            Assert.True(RunUntil(() => Find("Pop_Up_FriendRequest(Clone)/AcceptButton") != null));
            FriendInvitePopupController invite = Popups.Get<FriendInvitePopupController>();
            // Runs the loop for 0.2 seconds before the popup's message text is read.
            RunUntil(() => false, 0.2f);
            Assert.True(invite.Message.text.Contains("Carol"), invite.Message.text);

            Player.Player.Click("AcceptButton");

            Assert.True(RunUntil(() => Server.State.Read(s => s.FindByUid(other.Uid)!.Friends.Contains(MyUid))));
            // Acceptance is checked on both accounts, and then the client's refetched friend list
            // must hold the new friend.
            Assert.Contains(other.Uid, Server.State.FindByUid(MyUid)!.Friends);
            Assert.True(RunUntil(() => ((GetFriends)SimpleSingleton<GlobalManager>.Instance.Requests["out.getfriends"]).FriendsList.Exists(f => f.Uid == other.Uid)));
        }

        [Fact]
        public void RemoveTheSelectedFriend()
        {
            Account other = SignInWithOther("Dave");
            MakeFriends(other);
            FriendsWindowController window = OpenSocialWindow();
            // Turning the row's toggle on opens a chat window, as the chat test shows; it is
            // closed, if present, so that the remove button can be clicked.
            Row(window.FriendsList, 0).GetComponent<Toggle>().isOn = true;
            Popups.Get<ChatWindowController>()?.Close();

            Player.Player.Click("RemoveFriendButton");
            Assert.True(RunUntil(() => Popups.HasPopup<RemoveFriendWindowController>(), 5f));
            // Confirms in the removal popup.
            Player.Player.Click("AcceptButton");

            Assert.True(RunUntil(() => Sent("in.deletefriend").Count == 1));
            Assert.True(RunUntil(() => !Server.State.Read(s => s.FindByUid(other.Uid)!.Friends.Contains(MyUid))));
        }

        [Fact]
        public void BlockARequesterThenUnblockFromTheBlackList()
        {
            Account other = SignInWithOther("Eve");
            SocialReplies.FriendRequestFrom(Server.State, other.Uid, MyUid);
            Assert.True(RunUntil(() => Popups.HasPopup<FriendInvitePopupController>()));
            RunUntil(() => false, 0.2f);

            Player.Player.Click("BlockButton");
            Player.Player.Click("YesButton");

            Assert.True(RunUntil(() => Server.State.Read(s => s.FindByUid(MyUid)!.Banned.Contains(other.Uid))));
            // With the requester banned, a new request from it is refused.
            Assert.False(SocialReplies.FriendRequestFrom(Server.State, other.Uid, MyUid));

            FriendsWindowController window = OpenSocialWindow();
            Player.Player.Click("BlacklistToggle");
            // The black list tab shows the banned account as the one row, whose remove button must
            // be visible before it is clicked.
            Assert.True(RunUntil(() => window.FriendsList.transform.childCount == 1 && Row(window.FriendsList, 0).RemoveButton.gameObject.activeSelf, 5f));
            Assert.Equal("Eve", Row(window.FriendsList, 0).Name.text);
            RunUntil(() => false, 0.2f);
            Player.Player.Click("RemoveButton");
            Assert.True(RunUntil(() => Popups.HasPopup<AreYouSurePopup>(), 5f));
            Player.Player.Click("YesButton");
            Assert.True(RunUntil(() => Sent("in.deleteban").Count == 1));

            Assert.True(RunUntil(() => !Server.State.Read(s => s.FindByUid(MyUid)!.Banned.Contains(other.Uid))));
        }

        [Fact]
        public void ChatWithAFriend()
        {
            Account other = SignInWithOther("Fay");
            MakeFriends(other);
            FriendsWindowController window = OpenSocialWindow();

            Row(window.FriendsList, 0).GetComponent<Toggle>().isOn = true;
            Assert.True(RunUntil(() => Popups.HasPopup<ChatWindowController>(), 5f));
            Player.Player.Execute("type MessageInput hello Fay");
            Player.Player.Click("SendButton");

            Assert.True(RunUntil(() => Sent("in.sendmessage").Count == 1));
            // The sent message's Text contains what was typed.
            Assert.Contains("hello Fay", Sent("in.sendmessage")[0].Text);
            Assert.True(SocialReplies.MessageFrom(Server.State, other.Uid, MyUid, "hi there"));
            MainMenuManager menu = UnitySingleton<MainMenuManager>.Instance;
            // After the reply from the other player, the menu's chat list for that uid holds two
            // messages: the one sent and the one received.
            Assert.True(RunUntil(() => menu.ChatList[other.Uid].Count == 2));
        }
        /// <summary>
        /// No window of the client asks for or shows a friend's decks; the reply to the request that
        /// ClientServerConst names (sent as it is) is parsed into the friend's decks and kept among the responses.
        /// </summary>
        [Fact]
        public void AFriendsDecksAreParsedFromTheViewCollectionsReply()
        {
            Account other = SignInWithOther("Erin");
            MakeFriends(other);

            var request = new JSONObject();
            request.AddField("type", "in.viewcollections");
            // The uid names the friend whose decks are asked for; the reply is matched by that uid
            // below.
            request.AddField("uid", other.Uid);
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SendJson(request);

            Assert.True(RunUntil(() => SimpleSingleton<GlobalManager>.Instance.Requests["out.viewcollections"] is ViewFriendCollections v && v.Uid == other.Uid));
            var view = (ViewFriendCollections)SimpleSingleton<GlobalManager>.Instance.Requests["out.viewcollections"];
            Assert.NotEmpty(view.Decks);
            // The parsed decks must carry the server's deck names in the same order.
            Assert.Equal(other.Decks.Select(d => d.Name), view.Decks.Select(d => d.Name));
            // The first deck's card total on the server equals the sum of Count over the parsed
            // CardsList, so copies of a card share one entry. For example, 20 entries of 2 make 40
            // cards.
            Assert.Equal(other.Decks[0].Cards.Count, view.Decks[0].CardsList.Sum(c => c.Count));
        }

        private static AllQuests Quests => (AllQuests)SimpleSingleton<GlobalManager>.Instance.Requests["out.dailyquests"];

        private static UserState Me => (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];

        [Fact]
        public void TheHomeScreenListsTheDailyQuestsTheServerHolds()
        {
            SignInAsGuest();

            // Sign-in sends one daily quests request.
            Assert.Single(Sent("in.dailyquests"));
            Assert.True(RunUntil(() => Find("_missionsText") != null && Find("_missionsText").GetComponent<Text>().text.Length > 0));
            string shown = Find("_missionsText").GetComponent<Text>().text;
            // Each row reads as the description, then progress over target, then a number in
            // brackets.
            Assert.Contains("Win 3 games 0/3 (50)", shown);
            Assert.Contains("Deploy 10 units 0/10 (40)", shown);
            // The server holds three daily quests.
            Assert.Equal(3, Quests.DailyQuests.Count);
        }

        [Fact]
        public void ChangeAQuestForAnotherOnceADay()
        {
            SignInAsGuest();
            Assert.True(RunUntil(() => Quests.ListReceived));
            Quest first = Quests.DailyQuests[0];
            // The home list's row of the first quest: its change button runs ChangeQuests.
            Player.Player.Click("_missionItem(Clone)/ChangeButtonPanel/ChangeButton[1]");

            // The changed quest gets a new uid while the list stays at three, and the one daily
            // change is spent, so Changes is 0.
            Assert.True(RunUntil(() => Quests.DailyQuests.Count == 3 && Quests.DailyQuests[0].Uid != first.Uid));
            Assert.Equal(0, Quests.Changes);
            Assert.DoesNotContain(Server.State.FindByUid(Me.Uid)!.Quests, q => q.Uid == first.Uid);
            // The server's replacement is quest_play_terran, which the first row then shows as
            // "Win 2 games as Terran 0/2 (70)".
            Assert.Equal("quest_play_terran", Server.State.FindByUid(Me.Uid)!.Quests[0].QuestId);
            Assert.True(RunUntil(() => Find("_missionItem(Clone)/DescriptionPanel/Description[1]").GetComponent<Text>().text == "Win 2 games as Terran 0/2 (70)"));

            Quest second = Quests.DailyQuests[1];
            Player.Player.Click("_missionItem(Clone)/ChangeButtonPanel/ChangeButton[2]");
            Assert.True(RunUntil(() => Sent("in.changequest").Count == 2));
            // No change is left: the server refuses and the client gives its spent change back.
            Assert.True(RunUntil(() => Quests.Changes == 0));
            // The second quest is unchanged on both sides.
            Assert.Equal(second.Uid, Quests.DailyQuests[1].Uid);
            Assert.Equal(second.Uid, Server.State.FindByUid(Me.Uid)!.Quests[1].Uid);
        }

        [Fact]
        public void TheHomeQuestRowsFollowALaterQuestsList()
        {
            SignInAsGuest();
            Assert.True(RunUntil(() => Quests.ListReceived));
            AllQuests first = Quests;
            // Sends a raw in.dailyquests through the console, and the reply replaces the stored
            // AllQuests. Changing a quest afterwards checks that the home rows use the new object.
            Player.Player.Execute("console sendm {\"type\":\"in.dailyquests\"}");
            Assert.True(RunUntil(() => Quests != first && Quests.ListReceived));

            Player.Player.Click("_missionItem(Clone)/ChangeButtonPanel/ChangeButton[1]");

            Assert.True(RunUntil(() => Find("_missionItem(Clone)/DescriptionPanel/Description[1]").GetComponent<Text>().text == "Win 2 games as Terran 0/2 (70)"));
        }

        [Fact]
        public void NewQuestsPopupMarksThemSeenWhenClosed()
        {
            SignInAsGuest();
            Assert.True(RunUntil(() => Popups.HasPopup<NewMissionsListPopup>()));
            Assert.Contains("Win 3 games", Find("_descriptionText").GetComponent<Text>().text);

            Popups.Get<NewMissionsListPopup>().Close();

            Assert.True(RunUntil(() => Sent("in.seen_quests").Count == 1));
            // The server marks each of the account's quests as not new.
            Assert.True(RunUntil(() => Server.State.FindByUid(Me.Uid)!.Quests.All(q => !q.IsNew)));
            Assert.False(Popups.HasPopup<NewMissionsListPopup>());
        }

        [Fact]
        public void RaidButtonShowsTheGamesLeftUntilTheModeOpens()
        {
            SignInAsGuest();
            RunUntil(() => false, 2f);
            // ModeCounter pushes a count of 3 games left for raid, and the client's AvailableModes
            // reports it.
            SocialReplies.ModeCounter(Server.State, Me.Uid, "raid", 3);
            Assert.True(RunUntil(() => SimpleSingleton<AvailableModes>.Instance.GetCounterForMode("raid") == 3));

            Player.Player.Click("_raidButton");
            Assert.True(RunUntil(() => Popups.HasPopup<InformationPopup>(), 5f));
            // The text of more than one game left (the stand-in has no translation, so the key is shown).
            Assert.Equal("defeat_raid_with_counter", Popups.Get<InformationPopup>().ContentText.text);

            SocialReplies.ModeCounter(Server.State, Me.Uid, "raid", 0);
            // A count of 0 unlocks the mode on the client.
            Assert.True(RunUntil(() => SimpleSingleton<AvailableModes>.Instance.IsUnlocked("raid")));
        }
        [Fact]
        public void RatingButtonShowsTheLeaderboard()
        {
            SignInAsGuest();
            Account best = Server.State.Create("anonymous", "other-best", "Ace");
            // Ace is given rank 1, so it is expected above the guest on the leaderboard.
            Server.State.Update(best.Uid, a => a.Rank = 1);
            RunUntil(() => false, 2f);

            Player.Player.Click("_ratingButton");

            Assert.True(RunUntil(() => Popups.HasPopup<TopListPopup>(), 5f));
            // Opening the leaderboard is expected to lead to two in.leaderboard requests.
            Assert.True(RunUntil(() => Sent("in.leaderboard").Count == 2));
            Assert.True(RunUntil(() => Find("PlayerName") != null && Find("PlayerName").GetComponent<Text>().text == "Ace"));
            TopListItem[] rows = Popups.Get<TopListPopup>().TopListContentParent.GetComponentsInChildren<TopListItem>();
            Assert.Equal(new[] { "Ace", "Pilot1" }, rows.Select(r => r.PlayerName.text).ToArray());
        }

        [Fact]
        public void ProfileShowsTheAvatarsAndChangesTheChosenOne()
        {
            SignInAsGuest();
            RunUntil(() => false, 2f);

            Player.Player.Click("RankImageButton");
            Assert.True(RunUntil(() => Popups.HasPopup<ProfilePopup>(), 5f));
            ProfilePopup profile = Popups.Get<ProfilePopup>();
            Assert.True(RunUntil(() => Find("PlayerRankInfoPanel(Clone)") != null));
            // The button inside the profile's rank panel opens the avatars menu.
            Player.Player.Click("PlayerRankInfoPanel(Clone)/RankImageButtonPanel/RankImageButton");
            Assert.True(RunUntil(() => profile.AvatarsMenu.gameObject.activeInHierarchy, 5f));
            Assert.True(RunUntil(() => Find("avatar_sc_terran") != null));

            Player.Player.Click("avatar_sc_terran/_togglePanel/_toggle");
            // The avatar is chosen by its toggle and applied; the server's account changes first,
            // then the client's userstate.
            Player.Player.Click("_applyAvatarButton");

            Assert.True(RunUntil(() => Server.State.FindByUid(Me.Uid)!.Avatar == "avatar_sc_terran"));
            Assert.True(RunUntil(() => Me.Avatar == "avatar_sc_terran"));
        }
        [Fact]
        public void ProfileShowsTheCommanderLevelAndItsRewardTrack()
        {
            SignInAsGuest();
            RunUntil(() => false, 2f);

            Player.Player.Click("RankImageButton");
            Assert.True(RunUntil(() => Popups.HasPopup<ProfilePopup>(), 5f));
            // Two award items are expected on the commander's track.
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<AwardsScrollAwardControllerComponent>().Length == 2, 5f));

            // The first commander (level 1) has reached neither reward: a card at level 2, a module at level 5.
            AwardsScrollAwardControllerComponent[] awards = UnityEngine.Object.FindObjectsOfType<AwardsScrollAwardControllerComponent>();
            // Passing true also finds inactive children, which is needed because the background
            // images checked next are inactive.
            Assert.Equal(new[] { "2", "5" }, awards.Select(a => a.GetComponentsInChildren<Text>(true).Single(x => x.name == "_levelText").text).ToArray());
            Assert.All(awards, a => Assert.False(a.GetComponentsInChildren<Image>(true).Single(x => x.name == "_backgroundImage").gameObject.activeSelf));
        }
        [Fact]
        public void ChangeTheNickname()
        {
            SignInAsGuest();
            RunUntil(() => false, 2f);
            // What the settings' account button (bound in the prefab) does.
            Popups.ShowChangeNickNamePopup();
            Assert.True(RunUntil(() => Find("NameField") != null, 5f));
            // The change button is disabled until a name is typed.
            Assert.False(Find("Pop_Up_ChangeNickname(Clone)/ChangeButtonPanel/ChangeButton").GetComponent<Button>().interactable);

            Player.Player.Execute("type NameField Maverick");
            Player.Player.Click("Pop_Up_ChangeNickname(Clone)/ChangeButtonPanel/ChangeButton");

            Assert.True(RunUntil(() => Me.Name == "Maverick"));
            Assert.Equal("Maverick", Server.State.FindByUid(Me.Uid)!.Name);
            // The userstate that follows the change refreshes the home screen's panel.
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<RankInfoPanel>().Name.text == "Maverick", 10f));
            // A short pause after the panel updates; then the nickname popup is gone and an
            // information popup is open.
            RunUntil(() => false, 0.1f);
            Assert.False(Popups.HasPopup<ChangeNamePopupController>());
            Assert.True(Popups.HasPopup<InformationPopup>());
        }
        [Fact]
        public void AMessageWhileTheChatIsClosedIsListedInTheNotificationCentre()
        {
            Account other = SignInWithOther("Gus");
            MakeFriends(other);
            // The count before the message, so exactly one new notice is expected after it.
            int notices = SimpleSingleton<NotificationCenterManager>.Instance.NotificationList.Count;

            Assert.True(SocialReplies.MessageFrom(Server.State, other.Uid, MyUid, "are you there"));
            Assert.True(RunUntil(() => SimpleSingleton<NotificationCenterManager>.Instance.NotificationList.Count == notices + 1));

            // Clicking the notification opens the notification centre.
            Player.Player.Click("Notification(Clone)");

            Assert.True(RunUntil(() => Popups.HasPopup<NotificationCenterPopupController>(), 5f));
            NotificationCenterPopupController centre = Popups.Get<NotificationCenterPopupController>();
            Assert.True(RunUntil(() => centre.ContentNode.GetComponentsInChildren<NotificationItem>().Any(i => i.Message.text.Contains("Gus"))));
        }
        [Fact]
        public void AMentorSeesItsNewTraineeAndTheTraineeItsMentor()
        {
            SignInAsGuest();
            Account trainee = Server.State.Create("anonymous", "other-newbie", "Newbie");
            // Gives the guest the professional referral status. The first BecomeTrainee call, with
            // the guest as the trainee of the new account, is refused, while the reverse order
            // below succeeds.
            Server.State.Update(Me.Uid, a => a.ReferralStatus = "professionalstatus");
            Assert.False(SocialReplies.BecomeTrainee(Server.State, Me.Uid, trainee.Uid));

            Assert.True(SocialReplies.BecomeTrainee(Server.State, trainee.Uid, Me.Uid));

            Assert.True(RunUntil(() => (SimpleSingleton<GlobalManager>.Instance.Requests["referalstatus"] as ReferalsInfoResponse)?.ReferrralInfo is ProfessionalReferralInfo));
            var mentor = (ProfessionalReferralInfo)((ReferalsInfoResponse)SimpleSingleton<GlobalManager>.Instance.Requests["referalstatus"]).ReferrralInfo;
            // The referral code is R followed by the upper-cased uid. For example, uid "ab12"
            // gives "RAB12".
            Assert.Equal("R" + Me.Uid.ToUpperInvariant(), mentor.ReferralCode);
            Assert.Equal("Newbie", Assert.Single(mentor.Trainers).Name);
            Assert.True(mentor.Trainers[0].Deadline > 0);
            // ReferralStatus builds the trainee's status JSON on the server side, naming the guest
            // as its mentor.
            JsonObject status = SocialReplies.ReferralStatus(Server.State, Server.State.FindByUid(trainee.Uid)!);
            Assert.Equal("traineestatus", (string?)status["type"]);
            Assert.Equal("Pilot1", (string?)status["mentor_name"]);
        }
        [Fact]
        public void ANewMissionIsShownAndItsGoButtonStartsThePreparation()
        {
            SignInAsGuest();
            Assert.True(RunUntil(() => Popups.HasPopup<NewMissionsListPopup>()));
            Popups.Get<NewMissionsListPopup>().Close();

            // NewQuest pushes a new mission to the client, which shows its info popup.
            Assert.True(SocialReplies.NewQuest(Server.State, Me.Uid, "mission_first_casual"));
            Assert.True(RunUntil(() => Popups.HasPopup<NewMissionInfoPopup>()));
            Player.Player.Click("_goButton");

            // play_menu ran (it loads the mode selection scene, whose root is not registered yet: a gap of that
            // scene); select_casual waits for that screen.
            Assert.True(RunUntil(() => UnitySingleton<NewMissionsComponent>.Instance.NeedToSelectCasualMode()));
            // A second in.seen_quests is expected: the first one went out when the new missions
            // list closed above.
            Assert.True(RunUntil(() => Sent("in.seen_quests").Count == 2));
        }
    }
}
