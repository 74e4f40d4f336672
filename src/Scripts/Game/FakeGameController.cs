/*
 * Game socket controller that replays a recorded game instead of talking to a server. Every
 * command method is empty and InteractionEnabled returns false. The constructor takes the recorded
 * message list for a key from ReplayController. Update, called from outside each frame, takes the
 * next message, builds a response from the registered prototype for its type, and either runs it
 * at once or queues it to the game manager.
 */
using System;
using Assets.Scripts.Game.Data;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.SocketControllers;
using Assets.Scripts.Game.Effects;
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Game
{
	public class FakeGameController : IGameSocketsController {

		/// <summary>
		/// The recorded game is a JSON array of message objects, indexed by _counter.
		/// </summary>
		private JSONObject _game;
		private float _nextEventTime;
		private float _timeSpent;
		private int _counter;

		public FakeGameController(string key)
		{
			_game = UnitySingleton<ReplayController>.Instance.Games[key];
		}

		public bool InteractionEnabled()
		{
			return false;
		}
		
		public void Subscribe()
		{
		}

		public void Subscribe(Connector connector)
		{
		}

		public void Unsubscribe()
		{
		}

		public void OnDisconnect(object sender)
		{
			
		}
		public void ConnectGame()
		{
		}

		public void StartGame()
		{
	
		}

		public void Surrender()
		{
		}

		public void SelectStartHand()
		{
		}

		public void StopSearch()
		{
		}

		public void NextTurn()
		{
		}

		public void PutCard(int index)
		{
		}

		public void PutCard(string cardNumber, int placePosition)
		{
		}

		public void PutCard(string cardId, int placePosition, int choice)
		{
		}

		public void PutCard(string cardId, int placePosition, int choice, string target, string realId)
		{
		}

		public void PutCard(string cardNumber, int placePosition, string abilityTarget)
		{
		}
		
		public void MakeAction(string from)
		{
		}

		public void MakeAction(AvailableAction availableAction, string signature)
		{
		}

		public void Ping()
		{

		}

		public void DisconnectSocket()
		{
		}

		public void CloseGameConnection()
		{
		}
		
		public void Update()
		{
			// Elapsed time starts accumulating only after it has been seeded from a message's
			// timesincestartup below; until then it stays 0.
			if (_timeSpent != 0)
			{
				_timeSpent += Time.deltaTime;
			}

			// _nextEventTime is reset to 0 after each message, so with non-negative times this
			// holds on every call and one recorded message is processed per Update.
			if (_timeSpent >= _nextEventTime)
			{
				// Once all messages are consumed, later calls return here without doing anything.
				if (_counter >= _game.Count)
				{
					return;
				}

				JSONObject obj = _game[_counter++];

				string type = null;
				// If the type field is missing, the callback sets type to null.
				obj.GetField(ref type, "type", (string s) => type = null);
				// Outside the editor, messages whose type is null or unregistered are skipped.
				if ((type != null && SimpleSingleton<GlobalManager>.Instance.Requests.ContainsKey(type)) || Application.isEditor)
				{
					IResponse response = SimpleSingleton<GlobalManager>.Instance.Requests[type].Create(obj, false);
					// Each created response replaces the stored entry for its type, except for
					// boardstate, whose entry keeps its prototype.
					if (type != "boardstate")
					{
						SimpleSingleton<GlobalManager>.Instance.Requests[type] = response;
					}

					// Data.Messages responses run immediately; all others go through the game
					// manager's queue.
					if (response is Data.Messages)
					{
						response.Perfom();
					}
					else
					{
						NoSingleton<GameManager>.Instance.EnqueueMessage(response);
					}
					
				}

				if (_counter < _game.Count)
				{
					if (_timeSpent == 0 && _game[_counter].HasField("timesincestartup"))
					{
						// This is read only while _timeSpent is still 0. The value is divided by
						// 10,000,000, so 25000000 gives 2.5.
						_timeSpent = long.Parse(_game[_counter].GetField("timesincestartup").str) / 10000000f;
					}

					_nextEventTime = 0;
				}
			}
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
