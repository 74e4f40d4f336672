/*
 * Unpacks a batch of game messages from the server and queues them for playback. Init builds one
 * response per entry through the prototype registered for its type. Perfom first plays a
 * "damage_chain" background effect with the total damage of the whole batch. It then links each
 * damage message to an earlier attack with the same uid and enqueues every message in its original
 * order.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Log;

namespace Assets.Scripts.Game.Data
{
	public class Messages : BaseResponse
	{
		/// <summary>
		/// Holds the parsed messages between Init and Perfom. Perfom empties it afterwards, so the
		/// batch is not played twice.
		/// </summary>
		private readonly List<IResponse> _messagesList = new List<IResponse>();

		public Messages()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			var msgs = json[TYPE_KEY_MESSAGES];

			// A message without a type gets a null key, which is logged and dropped like an unknown type.
			for (var i = 0; i < msgs.Count; ++i)
			{
				var messageType = string.Empty;

				msgs[i].GetField(ref messageType, TYPE_KEY_TYPE, delegate
				{
					messageType = null;
				});

				// Every raw message is logged, whether its type is known or not.
				ScLogger.I(string.Empty + msgs[i], ScLogger.ModuleType.GameSocket);

				if (messageType != null && SimpleSingleton<GlobalManager>.Instance.Requests.ContainsKey(messageType))
				{
					var response = SimpleSingleton<GlobalManager>.Instance.Requests[messageType];
					var json2 = msgs[i];
					var item = response.Create(json2, false);
					this._messagesList.Add(item);
				}
				else
				{
					ScLogger.E("Unknown message: " + messageType, ScLogger.ModuleType.GameSocket);
				}
			}

			json.GetField(ref this._type, TYPE_KEY_TYPE, delegate
			{
				this._type = null;
			});

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new Messages();
		}

		public override void Perfom()
		{
			var attackActionList = new List<AttackAction>();

			var sum = 0;

			// The total is computed over all messages before any are queued, so the effect
			// reflects the whole batch.
			for (var i = 0; i < this._messagesList.Count; ++i)
			{
				var response2 = this._messagesList[i];
				
				sum += response2.GetDamage();
			}

			NoSingleton<GameManager>.Instance.PlayBgEffects("damage_chain", new ParamsDictionary().AddParam("trigger_type", "damage_chain").AddParam("amount", sum));

			for (var i = 0; i < this._messagesList.Count; ++i)
			{
				var response2 = this._messagesList[i];

				if (response2 is AttackAction)
				{
					attackActionList.Add(response2 as AttackAction);
				}

				if (response2 is DamageAction)
				{
					var damageAction = response2 as DamageAction;
					// Only attacks that came earlier in the batch can take a damage message. For
					// [attack A, damage A, damage B], damage A is attached to attack A and loses
					// its own animation, while damage B stays standalone.
					foreach (var attackAction in attackActionList)
					{
						// Attacks with an empty uid are never linked, so damage messages with an
						// empty uid stay unpaired.
						if (attackAction.Uid != damageAction.Uid || string.IsNullOrEmpty(attackAction.Uid))
						{
							continue;
						}

						attackAction.Damages.Add(damageAction);
						damageAction.DoAnimation = false;

						break;
					}
				}

				// Linked damage messages are still enqueued. They only have their own animation
				// turned off.
				NoSingleton<GameManager>.Instance.EnqueueMessage(response2);
			}

			this._messagesList.Clear();
		}
	}
}
