/*
 * Carries the game session over the game-socket connector. Outgoing player actions are JSON
 * objects with a "type" field, posted through SendGameRequest, and OnMessageReceived turns
 * incoming messages into response objects. Subscribe attaches the handlers to the connector stored
 * under GAME_SOCKET_URL and starts replay logging, while Unsubscribe ends logging and detaches
 * them. Incoming responses either run at once or queue on GameManager, and several outgoing calls
 * set pending flags on GameManager before posting. A disconnect resets the request counter and
 * finishes a connected game with the "dc" key.
 */
using System;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.Lobby;
using Assets.Scripts.Game.Data.Tutorials;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Lobby;
using Assets.Scripts.Game.SocketControllers;
using Assets.Scripts.Log;
using Connector = Assets.Scripts.ClientServerInteraction.Connector;


namespace Assets.Scripts.Game
{
	public class GameSocketsController : ISubscribable, IGameSocketsController
	{
		/// <summary>
		/// Reason key that OnDisconnect passes to GameFinished.
		/// </summary>
		public const string DC_KEY = "dc";

		#region variables
		/// <summary>
		/// Replaced with a fresh counter on each disconnect.
		/// </summary>
		ObjectsCounter _requestsInProgress = new ObjectsCounter();
		private bool _isRaid = false;
		#endregion

		/// <summary>
		/// Set by ConnectGame from the raid request's ids.
		/// </summary>
		public bool IsRaid { get; set; }

		public void SendEmote(string id)
		{
			var p_message = new JSONObject();
			p_message.AddField("type", "in.heromessage");
			p_message.AddField("message_id", id);

			SendGameRequest(p_message);
		}

		/// <summary>
		/// Always returns true.
		/// </summary>
		public bool InteractionEnabled()
		{
			return true;
		}

		#region subscribe
		private void OnMessageReceived(object sender, ConnectorMessage message)
		{
			var messageType = (string)null;
			// If the field cannot be read, the failure callback sets messageType to null, and the
			// message goes to the unknown-type branch.
			message.Content.GetField(ref messageType, "type", (s) => { messageType = null; });

			ScLogger.P(message.Content, ScLogger.ModuleType.GameSocket);

			// Requests maps a message type to an object whose Create builds a response from the
			// message content.
			if (messageType != null && SimpleSingleton<GlobalManager>.Instance.Requests.ContainsKey(messageType))
			{
                var response = SimpleSingleton<GlobalManager>.Instance.Requests[messageType].Create(message.Content);

				// The stored entry is replaced with the newest response for every type except
				// "boardstate", so other readers of Requests see the latest data.
				if (messageType != "boardstate")
				{
					SimpleSingleton<GlobalManager>.Instance.Requests[messageType] = response;
				}

				// Messages and Variants run at once. Every other response queues on GameManager,
				// or is not handled at all when no GameManager exists.
				if (response is Data.Messages || response is Data.Variants)
				{
					response.Perfom();
				}
				else if (NoSingleton<GameManager>.HasInstance())
				{
					NoSingleton<GameManager>.Instance.EnqueueMessage(response);
				}
			}
			else
			{
				ScLogger.W("Unknown response type: " + messageType, ScLogger.ModuleType.GameSocket);
			}

			// Every incoming message is recorded for replay, including ones of unknown type.
			UnitySingleton<ReplayController>.Instance.LogResponse(DateTime.Now.Ticks, message.Content);
		}

		/// <summary>
		/// Unlike the overload taking a connector, this one also starts replay logging.
		/// </summary>
		public void Subscribe()
		{
			SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.GAME_SOCKET_URL).MessageReceived += OnMessageReceived;
			SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.GAME_SOCKET_URL).Disconnect += OnDisconnect;

			UnitySingleton<ReplayController>.Instance.StartGame();
		}

		public void Subscribe(Connector connector)
		{
			connector.MessageReceived += OnMessageReceived;
			connector.Disconnect += OnDisconnect;
		}

		/// <summary>
		/// Both steps are guarded, so this can run after the replay controller or the connector is
		/// already gone.
		/// </summary>
		public void Unsubscribe()
		{
			if (UnitySingleton<ReplayController>.HasInstance()) 
			{
				UnitySingleton<ReplayController>.Instance.EndGame();
			}

			if (SimpleSingleton<ConnectorStorage>.Instance.HasConnector(ClientServerConst.GAME_SOCKET_URL))
			{
				SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.GAME_SOCKET_URL).MessageReceived -= OnMessageReceived;
				SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.GAME_SOCKET_URL).Disconnect -= OnDisconnect;
			}
		}

		/// <summary>
		/// Handles the connector's Disconnect event. The game is finished only when GameManager
		/// exists and reports itself connected.
		/// </summary>
		public void OnDisconnect(object sender)
		{
			_requestsInProgress = new ObjectsCounter();

			if (NoSingleton<GameManager>.HasInstance() && NoSingleton<GameManager>.Instance.IsConnected)
			{
				NoSingleton<GameManager>.Instance.GameFinished(DC_KEY, true);
			}

			if (UnitySingleton<GUIPopups>.HasInstance())
			{
				UnitySingleton<GUIPopups>.Instance.WasDisconnect = true;
			}
			ScLogger.I("Game Disconnect!", ScLogger.ModuleType.GameSocket);
		}
		#endregion

		// Send request
		private void SendGameRequest(JSONObject message)
		{
			// For card, next-step and action messages, a tutorial step waiting for an event is
			// treated as done once it is also the current message. Its timer is flushed and the
			// step cleared before posting. These types assume a GameManager exists.
			if (message["type"].str == "in.putcard" || message["type"].str == "in.nextstep" || message["type"].str == "in.makeaction")
			{
				if (NoSingleton<GameManager>.Instance.TutorialStep != null &&
					NoSingleton<GameManager>.Instance.TutorialStep.CurrentExpectAction == TutorialStep.ExpectAction.Event &&
					NoSingleton<GameManager>.Instance.TutorialStep == NoSingleton<GameManager>.Instance.CurrentMessage)
				{
					NoSingleton<GameManager>.Instance.FlushActionTimer();
					NoSingleton<GameManager>.Instance.ClearTutorialStep();
				}
			}
			SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.GAME_SOCKET_URL).PostMessage(new ConnectorMessage(message));
		}
		
		public void ConnectGame()
		{
			var p_jsonObject = new JSONObject();
			// Both keys must already be in Requests, and the casts must match, or this throws
			// before anything is sent.
			var p_raidRequest = (RaidBattle)SimpleSingleton<GlobalManager>.Instance.Requests["raidbattle"];
			var p_lobbyRequest = (PrepareRoom)SimpleSingleton<GlobalManager>.Instance.Requests["out.preparelobbyroom"];
			// A raid only when both the last user id and room id equal those of the stored raid
			// request.
			var p_isRaid = UnitySingleton<MainMenuManager>.Instance.LastUserId == p_raidRequest.UsedId &&
			              UnitySingleton<MainMenuManager>.Instance.LastRoomId == p_raidRequest.RoomId;
			IsRaid = p_isRaid;
            UnityEngine.Debug.LogError("auth");
		    {
                p_jsonObject.AddField("type", "in.roomauthorization");
                p_jsonObject.AddField("user_id", UnitySingleton<MainMenuManager>.Instance.LastUserId);
                p_jsonObject.AddField("room_id", UnitySingleton<MainMenuManager>.Instance.LastRoomId);
                p_jsonObject.AddField("signature", UnitySingleton<MainMenuManager>.Instance.LastRoomId);
                p_jsonObject.AddField("platform", UnityEngine.Application.platform.ToString());
            }
		    
            // The reconnect flag is cleared once consumed; the same authorization message is sent
            // in either case.
            if (UnitySingleton<MainMenuManager>.Instance.IsReconnect)
            {
                UnitySingleton<MainMenuManager>.Instance.IsReconnect = false;
                SendGameRequest(p_jsonObject);
            }
            else
            {
                SendGameRequest(p_jsonObject);
            }
        }

		public void StartGame()
		{
			var message = new JSONObject();
			message.AddField("type", "in.ready");
			SendGameRequest(message);
		}
		
		public void StopSearch(){}
		
		public void Surrender()
		{
			var message = new JSONObject();
			message.AddField("type", "in.surrender");
			SendGameRequest(message);
		}

		/// <summary>
		/// The "cards" field is added only when StartHandIndexList has entries. For example, [0, 2]
		/// sends "cards": [0, 2], while an empty list sends the type alone.
		/// </summary>
		public void SelectStartHand()
		{
			var request = new JSONObject();

			request.AddField("type", "in.changemycardsandstart");

			var tarray = new JSONObject();
			foreach (var c in NoSingleton<GameManager>.Instance.StartHandIndexList)
			{
				tarray.Add(c);
			}

			if (NoSingleton<GameManager>.Instance.StartHandIndexList.Count > 0)
			{
				request.AddField("cards", tarray);
			}

			SendGameRequest(request);
		}

		public void NextTurn()
		{
			// The pending flag is set before the request goes out.
			NoSingleton<GameManager>.Instance.NextTurnPending = true;

			var request = new JSONObject();
			request.AddField("type", "in.nextstep");
			request.AddField("signature", 0);

			SendGameRequest(request);
		}

		/// <summary>
		/// Sends position 0, and unlike the string overloads it does not block card activity.
		/// </summary>
		public void PutCard(int index)
		{
			NoSingleton<GameManager>.Instance.NewActionsPending = true;

			var request = new JSONObject();
			request.AddField("type", "in.putcard");
			request.AddField("card", index);
			request.AddField("position", 0);
			SendGameRequest(request);
		}

		/// <summary>
		/// This overload and the other string ones mark new actions as pending, then block card
		/// activity after sending.
		/// </summary>
		public void PutCard(string cardId, int placePosition)
		{
			NoSingleton<GameManager>.Instance.NewActionsPending = true;

			var request = new JSONObject();
			request.AddField("type", "in.putcard");
			request.AddField("card", cardId);
			request.AddField("position", placePosition);
			request.AddField("target", JSONObject.nullJO);
			request.AddField("choice", JSONObject.nullJO);
			request.AddField("signature", cardId);
			SendGameRequest(request);
			NoSingleton<GameManager>.Instance.BlockCardsActivity(true);
		}

		public void PutCard(string cardId, int placePosition, int choice)
		{
			NoSingleton<GameManager>.Instance.NewActionsPending = true;

			var request = new JSONObject();
			request.AddField("type", "in.putcard");
			request.AddField("card", cardId);
			request.AddField("position", placePosition);
			request.AddField("target", JSONObject.nullJO);
			request.AddField("choice", choice);
			request.AddField("signature", cardId);
			SendGameRequest(request);
			NoSingleton<GameManager>.Instance.BlockCardsActivity(true);
		}

		/// <summary>
		/// Here the signature is realId instead of the card id.
		/// </summary>
		public void PutCard(string cardId, int placePosition, int choice, string target, string realId)
		{
			NoSingleton<GameManager>.Instance.NewActionsPending = true;

			var request = new JSONObject();
			request.AddField("type", "in.putcard");
			request.AddField("card", cardId);
			request.AddField("position", placePosition);
			request.AddField("choice", choice);
			request.AddField("target", target);
			request.AddField("signature", realId);
			SendGameRequest(request);
			NoSingleton<GameManager>.Instance.BlockCardsActivity(true);
		}

		/// <summary>
		/// Sends a target but no choice field.
		/// </summary>
		public void PutCard(string cardId, int placePosition, string abilityTarget)
		{
			NoSingleton<GameManager>.Instance.NewActionsPending = true;

			var request = new JSONObject();
			request.AddField("type", "in.putcard");
			request.AddField("card", cardId);
			request.AddField("position", placePosition);
			request.AddField("target", abilityTarget);
			request.AddField("signature", cardId);
			SendGameRequest(request);
			NoSingleton<GameManager>.Instance.BlockCardsActivity(true);
		}

		public void MakeAction(string from)
		{
			var request = new JSONObject();
			request.AddField("type", "in.makeaction");
			request.AddField("_from", from);
			request.AddField("signature", from);
			SendGameRequest(request);
		}

		/// <summary>
		/// The "signature" field is filled from action.TargetFrom.
		/// </summary>
		public void MakeAction(AvailableAction action, string signature = null)
		{
			var request = new JSONObject();
			request.AddField("type", "in.makeaction");
			request.AddField("_from", action.TargetFrom);
			request.AddField("_to", action.TargetTo);
			request.AddField("signature", action.TargetFrom);
			SendGameRequest(request);
		}

		public void Ping()
		{
			var message = new JSONObject();
			message.AddField("type", "in.ping");
			SendGameRequest(message);
		}

		public void DisconnectSocket()
		{
		}

		/// <summary>
		/// Once the connector is removed, Unsubscribe's HasConnector check skips detaching the
		/// handlers.
		/// </summary>
		public void CloseGameConnection()
		{
			SimpleSingleton<ConnectorStorage>.Instance.RemoveConnector(ClientServerConst.GAME_SOCKET_URL);
		}

		public void Update()
		{
		}

		/// <summary>
		/// Wraps the single id in a one-element "object_ids" array.
		/// </summary>
		public void SelectCard(string id)
		{
			var message = new JSONObject();
			message.AddField("type", "in.select");
			var array = new JSONObject();
			array.Add(id);
			message.AddField("object_ids", array);
			SendGameRequest(message);
		}

		public void SendJson(JSONObject jsonObject)
		{
			SendGameRequest(jsonObject);
		}
		
		#region tactic
		/// <summary>
		/// The message is built in every case but not sent in tutorial games.
		/// </summary>
		public void SentEnemyTacticTargetEvent(string from, string to)
		{
			var message = new JSONObject();
			message.AddField("type", "in.tacticactivity");
			message.AddField("_from", from);
			message.AddField("_to", to);
			if (!NoSingleton<GameManager>.Instance.IsTutorialGame)
			{
				SendGameRequest(message);
			}
		}
		#endregion

		#region unit
		/// <summary>
		/// Like the tactic event, it is not sent in tutorial games.
		/// </summary>
		public void SentEnemyUnitTargetEvent(string from, string to)
		{
			var message = new JSONObject();
			message.AddField("type", "in.unitactivity");
			message.AddField("_from", from);
			message.AddField("_to", to);
			if (!NoSingleton<GameManager>.Instance.IsTutorialGame)
			{
				SendGameRequest(message);
			}
		}
		#endregion
	}
}
