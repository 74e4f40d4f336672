/*
 * Builds JSON requests for the game's main socket connection and turns incoming socket messages
 * into response objects. Each request method creates a JSONObject whose "type" field names an
 * "in." operation, adds its own fields and hands it to SendRequest, which wraps it in a
 * ConnectorMessage and posts it to the connector that ConnectorStorage holds for MAIN_SOCKET_URL.
 * Replies come back through OnMessageReceived after Subscribe has attached the handlers. There,
 * the "type" field picks an entry in GlobalManager.Requests, which creates the response, takes
 * that entry's place, runs and is announced through the events manager. A disconnect resets the
 * request counter and raises both the local DisconnectEvent and a global MainSocketDisconnect
 * notification.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Battle;
using Assets.Scripts.Game.Battle.CellEffects;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.Translation;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Outside;
using Assets.Scripts.Log;
using Assets.Scripts.Localization;
using Assets.Scripts.Platforms.Inapps;
using Assets.Scripts.Platforms;
using Assets.Scripts.Game.Inside;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Managers;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Screens.InGame.BattleTimer;
using UnityEngine;
using Assets.Dependencies;

using Assets.Scripts.Game.Data.Notice;
using Assets.Scripts.Game.Game_Points;
using Assets.ModulesCollectExtension;
using Assets.Scripts.Platforms.Analytics;
using Assets.Scripts.Platforms.Deeplink;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Implements ISubscribable so its owner can attach and detach its socket handlers. No method
    /// here waits for a reply: each request returns once the message is posted, and any answer
    /// arrives later through OnMessageReceived.
    /// </summary>
    public class SocketsTest : ISubscribable
    {

        /// <summary>
        /// Attaches both handlers to the connector returned by GetMainConnector. Calling this twice
        /// without Unsubscribe adds each delegate twice, so every message and every disconnect
        /// would be handled twice.
        /// </summary>
        public void Subscribe()
        {
            SimpleSingleton<ConnectorStorage>.Instance.GetMainConnector(ClientServerConst.MAIN_SOCKET_URL).MessageReceived += OnMessageReceived;
            SimpleSingleton<ConnectorStorage>.Instance.GetMainConnector(ClientServerConst.MAIN_SOCKET_URL).Disconnect += OnDisconnect;
        }

        /// <summary>
        /// Attaches the same handlers to a caller-supplied connector. Unsubscribe only detaches
        /// from the MAIN_SOCKET_URL connector, so handlers added here to any other connector stay
        /// attached.
        /// </summary>
        public void Subscribe(Connector connector)
        {
            connector.MessageReceived += OnMessageReceived;
            connector.Disconnect += OnDisconnect;
        }

		/// <summary>
		/// The HasConnector check means nothing is looked up when the main connector no longer
		/// exists. Removing a delegate that was never added has no effect on a C# event, so calling
		/// this repeatedly does no harm.
		/// </summary>
		public void Unsubscribe()
        {
            if (SimpleSingleton<ConnectorStorage>.Instance.HasConnector(ClientServerConst.MAIN_SOCKET_URL))
            {
                SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.MAIN_SOCKET_URL).MessageReceived -= OnMessageReceived;
                SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.MAIN_SOCKET_URL).Disconnect -= OnDisconnect;
            }
        }

        /// <summary>
        /// Replaced with a new counter on every disconnect in OnDisconnect, which drops whatever
        /// count it held before the connection was lost.
        /// </summary>
        private ObjectsCounter _requestsInProgress = new ObjectsCounter();

        public delegate void DisconnectDelegate();

        /// <summary>
        /// Raised with no arguments from OnDisconnect, before the global MainSocketDisconnect
        /// notification is sent.
        /// </summary>
        public event DisconnectDelegate DisconnectEvent;
        
        protected virtual void OnDisconnectEvent()
        {
            // Copying the delegate into a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var handler = DisconnectEvent;
            if (handler != null)
                handler();
        }

        /// <summary>
        /// Dispatches one incoming message. The "type" field is used as a key into
        /// GlobalManager.Requests. A registered type produces a new response through Create. A
        /// missing or unregistered type is logged as a warning and otherwise ignored.
        /// </summary>
        private void OnMessageReceived(object sender, ConnectorMessage message)
        {
            string type = null;

            // The callback runs when the field cannot be read and resets type to null, so a
            // message without a readable "type" reaches the unknown-type warning.
            message.Content.GetField(ref type, "type", s =>
            {
                type = null;
            });
            
            // Every message is logged here, before dispatch, including messages whose type turns
            // out to be unknown.
            ScLogger.P(message.Content, ScLogger.ModuleType.MainSocket);

            // Both conditions must hold. A null type, meaning the field could not be read, goes to
            // the warning branch, and so does a type that no entry in Requests is registered
            // under.
            if (type != null && SimpleSingleton<GlobalManager>.Instance.Requests.ContainsKey(type))
            {
                // Create builds a fresh response from the whole message content. Storing it back
                // under the same key means the next message of this type calls Create on this
                // response, not on the original entry. Code that reads Requests[type] later, such
                // as CompleteTutorial, sees the latest response object.
                var response = SimpleSingleton<GlobalManager>.Instance.Requests[type].Create(message.Content);
                SimpleSingleton<GlobalManager>.Instance.Requests[type] = response;

                // Perfom runs before the notification, so listeners to MainSocketMessageReceived
                // receive a response that has already been processed.
                response.Perfom();

                GlobalRoot.Instance.EventsManager.Notify(EventTypes.MainSocketMessageReceived, new CustomObject(response));
            }
            else
            {
                // Concatenating a null type gives an empty string, so the warning then ends right
                // after the colon.
                ScLogger.W("Unknown response type: " + type, ScLogger.ModuleType.MainSocket);
            }
        }

        /// <summary>
        /// Unlike Unsubscribe and ForceDisconnect, this getter calls GetConnector without a
        /// HasConnector check first.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.MAIN_SOCKET_URL).IsConnected;
            }
    }

        /// <summary>
        /// Does nothing when no connector is stored for MAIN_SOCKET_URL.
        /// </summary>
        public void ForceDisconnect()
        {
            if (SimpleSingleton<ConnectorStorage>.Instance.HasConnector(ClientServerConst.MAIN_SOCKET_URL))
            {
                SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.MAIN_SOCKET_URL).ForceDisconnect();
            }
        }

        /// <summary>
        /// Order matters to listeners. The counter is reset first, then local subscribers of
        /// DisconnectEvent run, and only then is the global MainSocketDisconnect event sent through
        /// the events manager.
        /// </summary>
        public void OnDisconnect(object sender)
        {
            _requestsInProgress = new ObjectsCounter();
            OnDisconnectEvent();
            GlobalRoot.Instance.EventsManager.Notify(EventTypes.MainSocketDisconnect);
        }

        #region Requests

        public void StopSearchGame()
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.stopsearchinggame");

            SendRequest(message);
        }

        /// <summary>
        /// Sends the "in.activegames" request with no other fields.
        /// </summary>
        public void UpdateReconnect()
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.activegames");

            SendRequest(message);
        }
        

        public void GetOnlineUsers()
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.getonline");

            SendRequest(message);
        }

        /// <summary>
        /// Marks the main menu as looking for a game before the request goes out, so the status is
        /// set even if the reply never comes. "mode" is only added when non-null, while "signature"
        /// and "collection" are added unconditionally.
        /// </summary>
        public void SearchGame(bool isPrivate, string signature, string mode, string deckId)
        {
            UnitySingleton<MainMenuManager>.Instance.SetLookingForGameStatus(true);

            var message = new JSONObject();

            message.AddField("type", "in.play");

			message.AddField("signature", signature);

            if (mode != null)
                message.AddField("mode", mode);

			message.AddField("collection", deckId);

			SendRequest(message);
		}

		/// <summary>
		/// Shares the "in.playbot" type with SearchGameWithConcreteBot. This variant sends a deck
		/// id under "collection" and no faction.
		/// </summary>
		public void SearchGameWithBot(string deckId)
        {
            var message = new JSONObject();

            message.AddField("type", "in.playbot");

			message.AddField("collection", deckId);

			SendRequest(message);
		}

        /// <summary>
        /// Same "in.playbot" type, but it sends a "faction" field and no collection.
        /// </summary>
        public void SearchGameWithConcreteBot(string faction)
	    {
            var message = new JSONObject();

            message.AddField("type", "in.playbot");

		    message.AddField("faction", faction);

			SendRequest(message);
		}

        public void GetMyFactions()
        {
            var message = new JSONObject();

            message.AddField("type", "in.myfactions");

            SendRequest(message);
        }

        public void GetMyModes()
        {
            var message = new JSONObject();

            message.AddField("type", "in.mymodes");

            SendRequest(message);
        }

        public void GetMyAvatars()
        {
            var message = new JSONObject();

            message.AddField("type", "in.user.profile.avatar_list");

            SendRequest(message);
        }

        public void ChangeAvatar(string avatarUId)
        {
            var message = new JSONObject();

            message.AddField("type", "in.user.profile.change_avatar");

            message.AddField("uid", avatarUId);

            SendRequest(message);
        }

        public void GetPlayerHeroLevelsInfo()
        {
            var message = new JSONObject();

            message.AddField("type", "in.user.profile.hero_levels");

            SendRequest(message);
        }

        /// <summary>
        /// Builds one object per entry, each always with "key" and with "message" only when the
        /// message is non-empty. For example, entries (k1, "") and (k2, "hi") produce
        /// [{"key":"k1"},{"key":"k2","message":"hi"}]. An empty list still sends the request with
        /// an empty translations array.
        /// </summary>
        public void LoadTranslations(List<ShortTranslationInfo> _shortTranslationInfoList)
        {
            var message = new JSONObject();

            JSONObject translationsJson = new JSONObject(JSONObject.Type.ARRAY);

            foreach (var info in _shortTranslationInfoList)
            {
                JSONObject localeJson = new JSONObject();

                localeJson.AddField("key", info.Key);

                if (!String.IsNullOrEmpty(info.Message))
                {
                    localeJson.AddField("message", info.Message);
                }

                translationsJson.Add(localeJson);
            }

            message.AddField("type", "in.i18n.translations");

            message.AddField("translations", translationsJson);

            SendRequest(message);
        }


        public void ReconnectRequest()
        {
            var message = new JSONObject();
            message.AddField("type", "in.server.socket.main.reconnect");
            SendRequest(message);
        }


        /// <summary>
        /// The long time is cast to float before sending. A float keeps only 24 bits of mantissa,
        /// so values above 16,777,216 are rounded; 16,777,217, for example, is sent as 16,777,216.
        /// The default of 0 is sent as 0.
        /// </summary>
        public void LoadAllTranslations(long time = 0)
        {
            var message = new JSONObject();

            message.AddField("type", "in.i18n.translations.full");
            message.AddField("time", (float)time);
            message.AddField("compressor", "zip/base64/json");

            SendRequest(message);
        }

        /// <summary>
        /// The same id is written to both "signature" and "tutorial_id".
        /// </summary>
        public void SearchTutorial(string id, string deckId = null)
        {
            var message = new JSONObject();

            message.AddField("type", "in.playtutorial");

            message.AddField("signature", id);
            message.AddField("tutorial_id", id);
            
            SendRequest(message);
        }

        /// <summary>
        /// Takes the room id from MainMenuManager.SelectedRoom, so a room must already be selected.
        /// No collection is sent, unlike the two-argument overload.
        /// </summary>
        public void SearchLobby()
        {
            var message = new JSONObject();

            message.AddField("type", "in.preparelobbyroom");

            message.AddField("room_id", UnitySingleton<MainMenuManager>.Instance.SelectedRoom.RoomId);

            SendRequest(message);
        }


        /// <summary>
        /// Returns the built message and does not send it, so the caller has to post it, for
        /// example through SendJson. The "crash" object holds the connection ids, the channel ids
        /// and the base64 log file content.
        /// </summary>
        public JSONObject SendLogsToServerRequest(List<string> connectionId, List<string> channelId, string filePath, string signature, string messageText, bool fromUser)
        {
            var message = new JSONObject();

            message.AddField("type", "in.sendcrash");
            message.AddField("from_user", fromUser);
            message.AddField("signature", signature);

            message.AddField("message", messageText);

            var listOfFiles = new JSONObject();

            // Starts the connection id array from an empty element list. Each id is then appended
            // as a string.
            var connectionIdArray = new JSONObject(new JSONObject[0]);
            foreach (var s in connectionId)
            {
                connectionIdArray.Add(s);
            }
            listOfFiles.AddField("connection_ids", connectionIdArray);

            // Reuses the variable with a fresh array for the channel ids, so the two lists stay
            // separate in "connection_ids" and "channel_ids".
            connectionIdArray = new JSONObject(new JSONObject[0]);
            foreach (var s in channelId)
            {
                connectionIdArray.Add(s);
            }
            listOfFiles.AddField("channel_ids", connectionIdArray);

            // FileInfo.Length throws FileNotFoundException when the file at filePath does not
            // exist, so the path must point to an existing file.
            var fileInfo = new FileInfo(filePath);

            // 20971520 bytes is 20 × 1024 × 1024, i.e. 20 MiB. A file up to that size is read
            // whole into memory and base64-encoded, which grows it by about a third: 20 MiB
            // becomes about 26.7 MiB of text. A larger file is sent as an empty string instead.
            if (fileInfo.Length <= 20971520)
            {
                listOfFiles.AddField("client_log", Convert.ToBase64String(File.ReadAllBytes(filePath)));
            }
            else
            {
                listOfFiles.AddField("client_log", string.Empty);
            }
            

            message.AddField("crash", listOfFiles);

            return message;
        }


        /// <summary>
        /// Unlike the parameterless overload, the room id comes from the caller and the deck id is
        /// added under "collection".
        /// </summary>
        public void SearchLobby(string roomId, string deckId)
        {
            var message = new JSONObject();

            message.AddField("type", "in.preparelobbyroom");

            message.AddField("room_id", roomId);

            message.AddField("collection", deckId);

            SendRequest(message);
        }

        public void ShowMerge()
        {
            var message = new JSONObject();
            message.AddField("type", "in.showmerge");
            SendRequest(message);
        }

        public void GetAllCards()
        {
            var message = new JSONObject();

            message.AddField("type", "in.availablecards");

            SendRequest(message);
        }


        public void GetMyHeroes()
        {
            var message = new JSONObject();

            message.AddField("type", "in.myheroes");

            SendRequest(message);
        }


        public void GetMyCards()
        {
            var message = new JSONObject();

            message.AddField("type", "in.mycards");

            SendRequest(message);
        }


        public void GetMySkills()
        {
            var message = new JSONObject();

            message.AddField("type", "in.myheroskills");

            SendRequest(message);
        }

        public void GetAllSkills()
        {
            var message = new JSONObject();

            message.AddField("type", "in.availableskills");

            SendRequest(message);
        }

        public void GetAllShirts()
        {
            var message = new JSONObject();

            message.AddField("type", "in.availableshirts");

            SendRequest(message);
        }


        public void SetShirt(string shirtId)
        {
            var message = new JSONObject();

            message.AddField("type", "in.setshirt");

            message.AddField("uid", shirtId);

            SendRequest(message);
        }


        /// <summary>
        /// The int is sent as-is under "show_hand"; no range check is made here.
        /// </summary>
        public void SetPrivacySettings(int handIndex)
        {
            var message = new JSONObject();

            message.AddField("type", "in.user.changemyprivacysettings");

            message.AddField("show_hand", handIndex);

            SendRequest(message);
        }

        public void GetPrivacySettings()
        {
            var message = new JSONObject();

            message.AddField("type", "in.user.myprivacysettings");

            SendRequest(message);
        }

        /// <summary>
        /// The email is sent twice, as "email" and again as "signature".
        /// </summary>
        public void MakeSecureAccount(string uid, string email, string password, string nickName)
        {
            var message = new JSONObject();

            message.AddField("type", "in.user.makesecureaccount");

            message.AddField("anonymous_uid", uid);
            message.AddField("email", email);
            message.AddField("password", password);
            message.AddField("nickname", nickName);

            message.AddField("signature", email);

            SendRequest(message);
        }

        /// <summary>
        /// The caller's parameters are nested as string fields inside an object whose field name is
        /// authKey. For example, authKey "k" with {"a":"1"} gives
        /// {"type":"in.user.profile.auth.add","k":{"a":"1"}}.
        /// </summary>
        public void ConnectMobileAccount(string authKey, Dictionary<string, string> parameters)
        {
            var message = new JSONObject();
            message.AddField("type", "in.user.profile.auth.add");

            JSONObject jsonObj = new JSONObject();
            foreach (var param in parameters)
            {
                jsonObj.AddField(param.Key, param.Value);
            }

            message.AddField(authKey, jsonObj);

            // Logs the name of every top-level field of the request. Field values are not
            // logged, so the caller's parameters do not reach the log.
            foreach (var param in message.ToDictionary())
            {
                ScLogger.I("Connect Device Account Request Field = " + param.Key);
            }

            SendRequest(message);
        }

        public void GetAllHeroes()
        {
            var message = new JSONObject();

            message.AddField("type", "in.availableheroes");

            SendRequest(message);
        }

        /// <summary>
        /// The flag goes out as "short". The compressor string is sent next to it, as it is in
        /// LoadAllTranslations.
        /// </summary>
        public void GetAllObjects(bool flag)
        {
            var message = new JSONObject();
            message.AddField("type", "in.availableobjects");
            message.AddField("short", flag);
            message.AddField("compressor", "zip/base64/json");
            SendRequest(message);
        }


        public void GetLocalizationTexts()
        {
            var message = new JSONObject();

            message.AddField("type", "in.localization_texts");

            SendRequest(message);
        }

        /// <summary>
        /// "last_room_id" and "last_user_id" are left out when null. "message" is always present.
        /// </summary>
        public void ReportBug(string lastRoomId, string lastUserId, string body)
        {
            var message = new JSONObject();

            message.AddField("type", "in.sendreport");

            if (lastRoomId != null)
                message.AddField("last_room_id", lastRoomId);

            if (lastUserId != null)
                message.AddField("last_user_id", lastUserId);

            message.AddField("message", body);

            SendRequest(message);
        }

        /// <summary>
        /// The subscribe flag is sent as a boolean next to the feedback text.
        /// </summary>
        public void SendFeedback(string body, bool subscribe)
        {
            var message = new JSONObject();
            message.AddField("type", "in.sendfeedback");
            message.AddField("message", body);
            message.AddField("subscribe", subscribe);
            SendRequest(message);
        }


        public void GetAllDecks()
        {
            var message = new JSONObject();

            message.AddField("type", "in.availablecollections");

            SendRequest(message);
        }

        public void GetBanList()
        {
            var message = new JSONObject();

            message.AddField("type", "in.getbanusers");

            SendRequest(message);
        }

        public void AddToBanList(string uid)
        {
            var message = new JSONObject();

            message.AddField("uid", uid);

            message.AddField("type", "in.addban");

            SendRequest(message);
        }

        public void RemoveFromBanList(string uid)
        {
            var message = new JSONObject();

            message.AddField("uid", uid);

            message.AddField("type", "in.deleteban");

            SendRequest(message);
        }

        public void GetDefaultDecks()
        {
            var message = new JSONObject();

            message.AddField("type", "in.defaultcollections");

            SendRequest(message);
        }


        public void LoadLobbyRooms()
        {
            var message = new JSONObject();
            message.AddField("type", "in.getrooms");
            SendRequest(message);
        }


        /// <summary>
        /// Marks the stored "out.completetutorial" response as in progress before the request goes
        /// out. The entry must exist and be a CompleteTutorialResponse, or the lookup throws
        /// KeyNotFoundException or the cast throws InvalidCastException. Since OnMessageReceived
        /// replaces entries, the flag lands on whichever response is stored at the time of the
        /// call.
        /// </summary>
        public void CompleteTutorial(string tutorialId, bool skip)
        {
            var response = (CompleteTutorialResponse)SimpleSingleton<GlobalManager>.Instance.Requests["out.completetutorial"];
            response.InProgress = true;

            var message = new JSONObject();

            message.AddField("type", "in.completetutorial");
            message.AddField("tutorial_id", tutorialId);
            message.AddField("skipped", skip);

            SendRequest(message);
        }

        public void RequestLeaderboard(int count)
        {
            JSONObject message = new JSONObject();
            message.AddField("type", "in.leaderboard");
            message.AddField("count", count);
            SendRequest(message);
        }

        public void RequestFriends()
        {
            JSONObject message = new JSONObject();
            message.AddField("type", "in.getfriends");
            SendRequest(message);
        }

        public void RequestQuests()
        {
            var message = new JSONObject();
            message.AddField("type", "in.dailyquests");
            SendRequest(message);
        }

        /// <summary>
        /// The quest uid is used as the signature too, while CompleteQuest takes its signature
        /// separately.
        /// </summary>
        public void ChangeQuest(string uid)
        {
            var message = new JSONObject();
            message.AddField("type", "in.changequest");
            message.AddField("uid", uid);
            message.AddField("signature", uid);
            SendRequest(message);
        }

        public void CompleteQuest(string uid, string signature)
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.completequest");
            message.AddField("uid", uid);
            message.AddField("signature", signature);

            SendRequest(message);
        }

        /// <summary>
        /// An empty list sends nothing at all. Otherwise the uid of each quest is added, in list
        /// order, to the "uids" array.
        /// </summary>
        public void SendSeenQuests(List<Quest> seenQuestsList)
        {
            if (seenQuestsList.Count == 0)
            {
                return;
            }
            JSONObject message = new JSONObject();
            message.AddField("type", "in.seen_quests");
            var seenItemsArray = new JSONObject();
            foreach (var item in seenQuestsList)
            {
                seenItemsArray.Add(item.Uid);
            }
            message.AddField("uids", seenItemsArray);
            SendRequest(message);
        }

        /// <summary>
        /// Each card id is repeated as many times as that card's Count. For example, card A with
        /// Count 2 and card B with Count 1 give ["A","A","B"]. Modules are added once each and sent
        /// under "skills". deck.Hero must be non-null, because its UniqueId is read.
        /// </summary>
        public void CreateDeck(Deck deck)
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.newcollection");

            message.AddField("name", deck.Name);
            message.AddField("uid", deck.Id);
            message.AddField("signature", deck.Signature);
            message.AddField("hero", deck.Hero.UniqueId);

            JSONObject cardsIds = new JSONObject();
            for (int i = 0; i < deck.CardsList.Count; i++)
            {
                for (int j = 0; j < deck.CardsList[i].Count; j++)
                {
                    cardsIds.Add(deck.CardsList[i].StringId);
                }
            }
            message.AddField("cards", cardsIds);

            JSONObject moduleIds = new JSONObject();
            for (int i = 0; i < deck.ModulesList.Count; i++)
            {
                moduleIds.Add(deck.ModulesList[i].StringId);
            }
            message.AddField("skills", moduleIds);

            SendRequest(message);
        }

        /// <summary>
        /// The recipient uid is sent both as "uid" and as "signature".
        /// </summary>
        public void SendChatMessage(string chatMessage, string uid)
        {
            JSONObject message = new JSONObject();
            message.AddField("type", "in.sendmessage");
            message.AddField("text", chatMessage);
            message.AddField("uid", uid);
            message.AddField("signature", uid);
            SendRequest(message);
        }

        public void DeleteDeck(Deck deck)
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.deletecollection");

            message.AddField("uid", deck.Id);

            SendRequest(message);
        }

        public void RenameDeck(string deckId, string newName)
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.renamecollection");
            message.AddField("uid", deckId);
            message.AddField("new_name", newName);

            SendRequest(message);
        }

        public void SearchUser(string userName)
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.searchuser");

            message.AddField("text", userName);

            SendRequest(message);
        }

        public void AddFriend(string uid)
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.friendrequest");

            message.AddField("uid", uid);

            SendRequest(message);
        }

        public void RemoveFriend(string uid)
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.deletefriend");

            message.AddField("uid", uid);

            SendRequest(message);
        }

        public void AcceptFriend(string uid)
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.addfriend");

            message.AddField("uid", uid);

            SendRequest(message);
        }

        public void DeclineFriend(string uid)
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.deletefriendrequest");

            message.AddField("uid", uid);

            SendRequest(message);
        }


        /// <summary>
        /// The new name doubles as the signature.
        /// </summary>
        public void ChangeName(string name)
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.setname");

            message.AddField("name", name);

            message.AddField("signature", name);

            SendRequest(message);
        }

        /// <summary>
        /// Every request in this class goes through here. It looks up the connector with
        /// GetConnector and, unlike Unsubscribe, does not check HasConnector first.
        /// </summary>
        void SendRequest(JSONObject message)
        {
            var messageObj = new ConnectorMessage(message);

            SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.MAIN_SOCKET_URL).PostMessage(messageObj);
        }

        public void Ping()
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.ping");

            SendRequest(message);
        }

        /// <summary>
        /// Sends a caller-built object unchanged, such as the message returned by
        /// SendLogsToServerRequest.
        /// </summary>
        public void SendJson(JSONObject jsonObject)
        {
            SendRequest(jsonObject);
        }

        public void GrantEmail(string email)
        {
            JSONObject message = new JSONObject();
            message.AddField("type", "in.grantemail");
            message.AddField("address", email);
            SendRequest(message);
        }

        /// <summary>
        /// Uses the same "in.requestbattle" type as AcceptDuel. Only this variant adds the opponent
        /// uid as "signature".
        /// </summary>
        public void RequestDuel(string uid, string deckId)
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.requestbattle");
            message.AddField("uid", uid);
            message.AddField("signature", uid);
            message.AddField("collection", deckId);

            SendRequest(message);
        }
        /// <summary>
        /// Same type as RequestDuel, but without a signature field.
        /// </summary>
        public void AcceptDuel(string uid, string deckId)
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.requestbattle");
            message.AddField("uid", uid);

            message.AddField("collection", deckId);

            SendRequest(message);
        }

        /// <summary>
        /// The uid is left out when null, which is how CancelDuel sends its cancel when
        /// IsInvitedForDuel is false.
        /// </summary>
        public void DeclineDuel(string uid)
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.refusebattle");
            if (uid != null)
                message.AddField("uid", uid);

            SendRequest(message);
        }

        /// <summary>
        /// Sends nothing when there is no current duel opponent. When IsInvitedForDuel is true, it
        /// declines with the opponent's uid; otherwise it sends the refusal without a uid.
        /// </summary>
        public void CancelDuel()
        {
            if (UnitySingleton<MainMenuManager>.Instance.CurrentDuelOpponent != null)
            {
                if (UnitySingleton<MainMenuManager>.Instance.IsInvitedForDuel)
                    DeclineDuel(UnitySingleton<MainMenuManager>.Instance.CurrentDuelOpponent.Uid);
                else
                    DeclineDuel(null);
            }
        }


        #region Store

        public void OpenPack()
        {
            var message = new JSONObject();

            message.AddField("type", "in.openbooster");

            SendRequest(message);
        }

        /// <summary>
        /// The "market" field is added only when GetMarketName returns something other than
        /// UnknownPlatform. LoadSpecialOffers follows the same rule.
        /// </summary>
        public void LoadShop()
        {
            var message = new JSONObject();

            message.AddField("type", "in.getstore");

            var marketName = PlatformsConsts.GetMarketName();

            if (marketName != PlatformsConsts.UnknownPlatform)
                message.AddField("market", marketName);

            SendRequest(message);
        }

        public void LoadMobileAchievements()
        {
            var message = new JSONObject();

            message.AddField("type", "in.achievement.list");

            SendRequest(message);
        }

        public void LoadSpecialOffers()
        {
            var message = new JSONObject();

            message.AddField("type", "in.getoffers");

            var marketName = PlatformsConsts.GetMarketName();

            if (marketName != PlatformsConsts.UnknownPlatform)
                message.AddField("market", marketName);

            SendRequest(message);
        }

        public void GetReferralStatus()
        {
            JSONObject message = new JSONObject();
            message.AddField("type", "in.referralstatus");
            SendRequest(message);
        }

        public void GetReferralParams()
        {
            JSONObject message = new JSONObject();
            message.AddField("type", "in.referralparams");
            SendRequest(message);
        }

        public void LoadPriceList()
        {
            var message = new JSONObject();

            message.AddField("type", "in.pricelist");

            SendRequest(message);
        }

        public void LoadConfig()
        {
            var message = new JSONObject();

            message.AddField("type", "in.config");

            SendRequest(message);
        }

        public void LoadNotificationsList()
        {
            var message = new JSONObject();

            message.AddField("type", "in.getnotifications");

            SendRequest(message);
        }

        public void ReadNotice(string uid)
        {
            var message = new JSONObject();

            message.AddField("type", "in.readnotice");

            message.AddField("uid", uid);

            SendRequest(message);
        }

        /// <summary>
        /// The pack count comes from the caller, while "cost" is always sent as 1.
        /// </summary>
        public void BuyPack(int count)
        {
            var message = new JSONObject();

            message.AddField("type", "in.buybooster");

            message.AddField("count", count);

            message.AddField("cost", 1);
            

            SendRequest(message);
        }

        /// <summary>
        /// Uses the same "in.buyitem" type and nested "order" object as BuyItem, but fixes the
        /// count at 1 and adds "offer_id".
        /// </summary>
        public void BuyOffer(string itemId, string offerId)
        {
            var message = new JSONObject();

            var order = new JSONObject();

            order.AddField("count", 1);

            order.AddField("id", itemId);

            order.AddField("offer_id", offerId);

            message.AddField("type", "in.buyitem");

            message.AddField("order", order);

            SendRequest(message);
        }

        /// <summary>
        /// The order carries the caller's count and item id. No offer_id is sent.
        /// </summary>
        public void BuyItem(string itemId, int count)
        {
            var message = new JSONObject();

            var order = new JSONObject();

            order.AddField("count", count);

            order.AddField("id", itemId);
            
            message.AddField("type", "in.buyitem");

            message.AddField("order", order);

            SendRequest(message);
        }

        #endregion


        /// <summary>
        /// The whole message comes from InappsController.GetFinalizeTransactionRequest; this method
        /// only posts it.
        /// </summary>
        public void FinalizeTransaction(TransactionData data)
        {
            var message = InappsController.GetFinalizeTransactionRequest(data);
            SendRequest(message);
        }


        /// <summary>
        /// "signature" is added only when non-null.
        /// </summary>
        public void StartRaid(string itemId, string signature)
        {
            var message = new JSONObject();

            message.AddField("type", "in.startraid");

            message.AddField("itemid", itemId);

            if (signature != null)
            {
                message.AddField("signature", signature);
            }

            SendRequest(message);
        }


        public void StopRaid()
        {
            var message = new JSONObject();

            message.AddField("type", "in.stopraid");

            SendRequest(message);
        }

        public void RaidChoice()
        {
            var message = new JSONObject();

            message.AddField("type", "in.raidchoice");

            SendRequest(message);
        }

        public void RaidMakeChoice(string uid)
        {
            var message = new JSONObject();

            message.AddField("type", "in.raidmakechoice");

            message.AddField("uid", uid);

            SendRequest(message);
        }

        public void RaidFinalizeChoice()
        {
            var message = new JSONObject();

            message.AddField("type", "in.finalizechoice");

            SendRequest(message);
        }

        /// <summary>
        /// The uid is sent under the field name "system", not "uid".
        /// </summary>
        public void RaidMove(string uid)
        {
            var message = new JSONObject();

            message.AddField("type", "in.raidmove");

            message.AddField("system", uid);

            SendRequest(message);
        }

        public void RaidPing()
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.pingraid");

            SendRequest(message);
        }

        public void SearchRaidGame()
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.raidsearchgame");

            SendRequest(message);
        }

        /// <summary>
        /// The promo code is sent both as "promocode" and as "signature".
        /// </summary>
        public void UsePromoCode(string code)
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.usepromocode");
            message.AddField("promocode", code);
            message.AddField("signature", code);

            SendRequest(message);
        }

        public void GetRaidCollection()
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.getraidcollection");

            SendRequest(message);
        }

        public void RaidMap()
        {
            JSONObject message = new JSONObject();

            message.AddField("type", "in.raidmap");

            SendRequest(message);
        }

        /// <summary>
        /// Count defaults to 1. DisenchantCard sends the same fields under a different type.
        /// </summary>
        public void CreateCard(string cardId, string signature, int count = 1)
        {
            var message = new JSONObject();
            message.AddField("type", "in.createcard");
            message.AddField("card_name", cardId);
            message.AddField("count", count);
            message.AddField("signature", signature);
            SendRequest(message);
        }

        public void DisenchantCard(string cardId, string signature, int count = 1)
        {
            var message = new JSONObject();
            message.AddField("type", "in.disenchantcard");
            message.AddField("card_name", cardId);
            message.AddField("count", count);
            message.AddField("signature", signature);
            SendRequest(message);
        }

        public void AutoDisenchant(string signature)
        {
            var message = new JSONObject();
            message.AddField("type", "in.autodisenchant");
            message.AddField("signature", signature);
            SendRequest(message);
        }

        public void GetSpectatorKey(string roomId, string userId)
        {
            var message = new JSONObject();
            message.AddField("type", "in.getspectatorkey");
            message.AddField("room_id", roomId);
            message.AddField("user_id", userId);

            SendRequest(message);
        }

        public void BuyDLC(string id)
        {
            var message = new JSONObject();
            message.AddField("type", "in.dlcunlock");
            message.AddField("dlc_id", id);
            SendRequest(message);
        }

        public void CheckPurchasedDLC()
        {
            var message = new JSONObject();
            message.AddField("type", "in.dlccheck");
            SendRequest(message);
        }

        /// <summary>
        /// The language is read from LocalePrefs at the time of the call, so the request follows
        /// the current locale.
        /// </summary>
        public void GetVideoTutorials()
        {
            var message = new JSONObject();
            message.AddField("type", "in.videotutorial");
            message.AddField("lang", SimpleSingleton<LocalePrefs>.Instance.CurrentLocale);
            SendRequest(message);
        }

        public void RateCancel()
        {
            var message = new JSONObject();
            message.AddField("type", "in.cancelrate");
            SendRequest(message);
        }

        /// <summary>
        /// The score is sent as given; no range check is made here.
        /// </summary>
        public void RateScore(int currentNumber)
        {
            var message = new JSONObject();
            message.AddField("type", "in.rategame");
            message.AddField("score", currentNumber);
            SendRequest(message);
        }

        /// <summary>
        /// Sends the "in.navigate2store" type with no other fields.
        /// </summary>
        public void RateFeedback()
        {
            var message = new JSONObject();
            message.AddField("type", "in.navigate2store");
            SendRequest(message);
        }

        #endregion
    }
}
