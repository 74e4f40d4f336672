/*
 * Lets the client watch a game as a spectator over the spectator socket held in ConnectorStorage,
 * and feeds the server's messages into the game. Subscribe attaches the handlers to that connector
 * and starts ReplayController recording. OnMessageReceived reads each message's "type" and builds
 * a response from the entry registered under that key in GlobalManager.Requests. It stores the
 * response back under that key unless the type is boardstate, then either performs it at once or
 * queues it on GameManager, and finally logs the message to ReplayController. ConnectGame must run
 * after the "out.getspectatorkey" response has been stored, because it builds the connect request
 * from that response.
 */
using System;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.Lobby;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.SocketControllers;
using Assets.Scripts.Log;
using UnityEngine;

namespace Assets.Scripts.Game
{
	public class SpectateSocketController : ISubscribable, IGameSocketsController
	{
		/// <summary>
		/// Reason key passed to GameManager.GameFinished when the spectator socket drops.
		/// </summary>
		public const string DC_KEY = "dc";

		/// <summary>
		/// Replaced with a new counter in OnDisconnect, so counts never carry over a dropped
		/// connection.
		/// </summary>
		private ObjectsCounter _requestsInProgress = new ObjectsCounter();

		/// <summary>
		/// Always false: a spectator can watch the board but never act on it.
		/// </summary>
		public bool InteractionEnabled()
		{
			return false;
		}

		/// <summary>
		/// The spectator connector must already exist in ConnectorStorage. Calling this twice adds
		/// each handler twice, so every message would then be handled twice.
		/// </summary>
		public void Subscribe()
		{
			SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.SPECTATOR_SOCKET_URL).MessageReceived += OnMessageReceived;
			SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.SPECTATOR_SOCKET_URL).Disconnect += OnDisconnect;
			ScLogger.I("Subscribe socket: " + SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.SPECTATOR_SOCKET_URL).GetSocket(), ScLogger.ModuleType.GameSocket);

			UnitySingleton<ReplayController>.Instance.StartGame();
		}

		/// <summary>
		/// Attaches the same handlers to the given connector, but neither logs nor starts replay
		/// recording.
		/// </summary>
		public void Subscribe(Connector connector)
		{
			connector.MessageReceived += OnMessageReceived;
			connector.Disconnect += OnDisconnect;
		}

		/// <summary>
		/// Both steps are guarded, so this still works after the ReplayController has gone or after
		/// CloseGameConnection has removed the connector.
		/// </summary>
		public void Unsubscribe()
		{
			if (UnitySingleton<ReplayController>.HasInstance())
			{
				UnitySingleton<ReplayController>.Instance.EndGame();
			}

			if (SimpleSingleton<ConnectorStorage>.Instance.HasConnector(ClientServerConst.SPECTATOR_SOCKET_URL))
			{
				SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.SPECTATOR_SOCKET_URL).MessageReceived -= OnMessageReceived;
				SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.SPECTATOR_SOCKET_URL).Disconnect -= OnDisconnect;
			}
		}

		/// <summary>
		/// The game is finished with DC_KEY only when a GameManager exists and still reports
		/// IsConnected; otherwise a disconnect only resets the counter and logs.
		/// </summary>
		public void OnDisconnect(object sender)
		{
			_requestsInProgress = new ObjectsCounter();

			if (NoSingleton<GameManager>.HasInstance() && NoSingleton<GameManager>.Instance.IsConnected)
			{
				NoSingleton<GameManager>.Instance.GameFinished(DC_KEY, true);
			}

			ScLogger.I("Game Disconnect!", ScLogger.ModuleType.GameSocket);
		}

		private void OnMessageReceived(object sender, ConnectorMessage message)
		{
			string type = null;

			// When "type" is missing, the fallback leaves type null, and the message then falls
			// through to the unknown-type warning.
			message.Content.GetField(ref type, "type", s =>
			{
				type = null;
			});

			ScLogger.P(message.StringContent, ScLogger.ModuleType.GameSocket);

			// Requests works as a registry: each key holds the last response of that type, and its
			// Create builds the next response from the raw JSON.
			if (type != null && SimpleSingleton<GlobalManager>.Instance.Requests.ContainsKey(type))
			{
				IResponse response;

				response = SimpleSingleton<GlobalManager>.Instance.Requests[type].Create(message.Content);

				// Statefull responses
				if (type != "boardstate")
				{
					// Each type except boardstate replaces its registry entry, so later lookups
					// such as ConnectGame's read the newest data; a boardstate message leaves the
					// stored entry as it was.
					SimpleSingleton<GlobalManager>.Instance.Requests[type] = response;
				}

				// Messages responses run immediately. All other responses wait in GameManager's
				// queue and are dropped when no GameManager exists.
				if (response is Messages)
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
				ScLogger.W("Unknown response type: " + type, ScLogger.ModuleType.GameSocket);
			}

			// Every message, known or unknown, is logged with the current local time in ticks
			// (100-nanosecond units); a ReplayController instance is required here.
			UnitySingleton<ReplayController>.Instance.LogResponse(DateTime.Now.Ticks, message.Content);
		}

		private void SendGameRequest(JSONObject message)
		{
		}


		public void ConnectGame()
		{
			JSONObject request = new JSONObject();
			// The stored entry must be a SpectatorGetKey. A missing key throws
			// KeyNotFoundException, and a different type throws InvalidCastException.
			var conntectData = (SpectatorGetKey)SimpleSingleton<GlobalManager>.Instance.Requests[
				"out.getspectatorkey"];

			request.AddField("type", "in.spectatorconnect");
			request.AddField("room_id", conntectData.RoomId);
			request.AddField("user_id", conntectData.UserId);
			request.AddField("access_key", conntectData.AccessKey);
			// Sends the platform enum name, for example "Android".
			request.AddField("platform", Application.platform.ToString());

			SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.SPECTATOR_SOCKET_URL).PostMessage(new ConnectorMessage(request));
		}

		public void StartGame()
		{
			// Reads the stored lobby-room response and tells GameManager which player index this
			// view takes.
			Assets.Scripts.Game.Data.Lobby.PrepareRoom data = (Assets.Scripts.Game.Data.Lobby.PrepareRoom)SimpleSingleton<GlobalManager>.Instance.Requests[
				"out.preparelobbyroom"];

			NoSingleton<GameManager>.Instance.FoundOpponent(data.PlayerIndex);
		}

		public void Surrender()
		{
			// The connection is closed before switching to ModeSelectionScene.
			NoSingleton<GameManager>.Instance.CloseConnection();

			UnitySingleton<SceneLoader>.Instance.GoToNextScene("ModeSelectionScene");
		}

		public void SelectStartHand()
		{
			JSONObject request = new JSONObject();

			request.AddField("type", "in.changemycardsandstart");
			JSONObject cards = new JSONObject();

			foreach (int i in NoSingleton<GameManager>.Instance.StartHandIndexList)
			{
				cards.Add(i);
			}

			// The "cards" field is added only when indices were chosen. For example, [0, 2] yields
			// {"type":"in.changemycardsandstart","cards":[0,2]}, and an empty list yields only the
			// type.
			if (NoSingleton<GameManager>.Instance.StartHandIndexList.Count > 0)
			{
				request.AddField("cards", cards);
			}

			SendGameRequest(request);
		}

		public void StopSearch()
		{
		}

		public void NextTurn()
		{
			JSONObject request = new JSONObject();

			request.AddField("type", "in.nextstep");

			SendGameRequest(request);
		}

		public void PutCard(int index)
		{
			JSONObject request = new JSONObject();

			request.AddField("type", "in.putcard");
			request.AddField("card", index);
			// The index overload always uses position 0.
			request.AddField("position", 0);

			SendGameRequest(request);
		}

		public void PutCard(string card, int placePosition)
		{
			JSONObject request = new JSONObject();

			request.AddField("type", "in.putcard");
			request.AddField("card", card);
			request.AddField("position", placePosition);

			SendGameRequest(request);
		}

		public void PutCard(string cardId, int placePosition, int choice)
		{
			JSONObject request = new JSONObject();

			request.AddField("type", "in.putcard");
			request.AddField("card", cardId);
			request.AddField("position", placePosition);

			SendGameRequest(request);
		}

		public void PutCard(string cardId, int placePosition, int choice, string target, string realId)
		{
		}

	    public void PutCard(string card, int placePosition, string abilityTarget)
	    {
			JSONObject request = new JSONObject();

			request.AddField("type", "in.putcard");
			request.AddField("card", card);
			request.AddField("position", placePosition);
			request.AddField("target", abilityTarget);

			SendGameRequest(request);
		}

		public void MakeAction(string from)
		{
			JSONObject request = new JSONObject();

			request.AddField("type", "in.makeaction");
			request.AddField("_from", from);

			SendGameRequest(request);
		}

		public void MakeAction(AvailableAction action, string signature)
		{
			JSONObject request = new JSONObject();

			request.AddField("type", "in.makeaction");
			// The action's source and target go in "_from" and "_to", together with the caller's
			// signature.
			request.AddField("_from", action.TargetFrom);
			request.AddField("_to", action.TargetTo);
			request.AddField("signature", signature);

			SendGameRequest(request);
		}

		public void Ping()
		{
			JSONObject request = new JSONObject();

			request.AddField("type", "in.ping");

			// Ping posts straight to the spectator connector instead of going through
			// SendGameRequest.
			SimpleSingleton<ConnectorStorage>.Instance.GetConnector(ClientServerConst.SPECTATOR_SOCKET_URL).PostMessage(new ConnectorMessage(request));
		}

		public void DisconnectSocket()
		{
		}

		public void CloseGameConnection()
		{
			// After this, HasConnector fails, so a later Unsubscribe skips detaching the handlers.
			SimpleSingleton<ConnectorStorage>.Instance.RemoveConnector(ClientServerConst.SPECTATOR_SOCKET_URL);
		}

		public void Update()
		{
		}

		public void SendEmote(string id)
		{
		}

		public void TutorialNextStep()
		{
		}

		public void SelectCard(string id)
		{
		}

		public void SendJson(JSONObject jsonObject)
		{
		}

		public void SentEnemyTacticTargetEvent(string p1, string p2)
		{
		}

		public void SentEnemyUnitTargetEvent(string p1, string p2)
		{
		}
	}
}
