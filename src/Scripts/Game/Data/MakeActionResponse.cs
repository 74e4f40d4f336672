/*
 * Handles the server's answer to a player's action on a game unit. The "signature" field names the
 * target object, and rc tells whether the action was accepted. For an accepted, non-enemy ability,
 * Perfom counts which hero ability slot was used. It then marks the unit busy or free to match the
 * result.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Raid;
using UnityEngine;

namespace Assets.Scripts.Game.Data
{
	public class MakeActionResponse : BaseResponse
	{
		private int _rc;

		private string _signature;

		/// <summary>
		/// Builds a response with a preset result code, without any JSON.
		/// </summary>
		public MakeActionResponse(int rc)
		{
			this._rc = rc;
		}

		public MakeActionResponse()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref this._rc, "rc", delegate
			{
				this._rc = 0;
			});
			json.GetField(ref this._type, TYPE_KEY_TYPE, delegate
			{
				this._type = null;
			});
			json.GetField(ref this._signature, "signature", delegate
			{
				this._signature = null;
			});

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new MakeActionResponse();
		}

		public override void Perfom()
		{
			// Without a target id there is nothing to update, so the response is ignored.
			if (this._signature == null)
			{
				return;
			}

			var obj = NoSingleton<GameManager>.Instance.GetGameObjectByTargetID(this._signature);

			if (obj == null)
			{
				return;
			}

			var component = obj.GetComponent<BaseGameUnit>();

			// Statistics are counted only for accepted (rc 0) activations of the player's own
			// abilities.
			if (component != null && this._rc == 0 && component is GameAbility && !((component as GameAbility).IsEnemyAbility))
			{
				var selectedCollection = NoSingleton<GameManager>.Instance.RaidFlag
					? SimpleSingleton<RaidManager>.Instance.GetCollection()
					: NoSingleton<GameManager>.Instance.GetCollection();

				for (var i = 0; i < NoSingleton<GameManager>.Instance.HeroesList.Count; ++i)
				{
					// The break leaves only the inner loop. Every hero is still checked, and each
					// hero whose ability matches adds one count.
					for (var j = 0; j < NoSingleton<GameManager>.Instance.HeroesList[i].Ability.Length; ++j)
					{
						if (NoSingleton<GameManager>.Instance.HeroesList[i].Ability[j].Id == (component as GameAbility).Skill.StringId)
						{
							// The slot passed is 1-based: a match at j = 0 counts as slot 1.
							SimpleSingleton<MatchStatistics>.Instance.IncreaseHeroActivatedCounter(j + 1);
							break;
						}
					}
				}
			}

			if (component != null)
			{
				// Accepted (rc 0) marks the unit Busy with an attack in progress. Any other code
				// frees it and clears the attack flag.
				component.SetBusyState(this._rc != 0 ? BaseGameUnit.PositionState.Free : BaseGameUnit.PositionState.Busy);
				component.AttackInProgress = this._rc == 0;
			}
		}
	}
}
